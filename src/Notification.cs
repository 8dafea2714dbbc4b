/// <summary>
/// Messages posted through NotificationCenter: type picks the listeners, and BoolNotification
/// carries one flag besides.
/// </summary>
public class Notification {

	public NotificationType type;

	public Notification (NotificationType type) {
		this.type = type;
	}
}

public class BoolNotification : Notification {

	public bool varBool;

	public BoolNotification (NotificationType type, bool varBool) : base (type) {
		this.varBool = varBool;
	}
}
