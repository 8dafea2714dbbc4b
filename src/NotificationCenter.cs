/*
 * Routes each notification to the handlers added for its type, mostly through the one shared
 * defaultCenter. A type's handler list is made on its first add. A handler added twice is called
 * twice, and one removeListener call takes out only its first entry. Posting a type that has no
 * handlers does nothing.
 */
using System;
using System.Collections.Generic;

public enum NotificationType {OnVideoShown, OnBadgeUpdate, OnScoreLoaded, OnTouchedScreenAccel, OnPlayerDestroyed, OnPressedPlayAgain};

/// <summary>
/// Posting a notification calls the handlers added for its type, in the order they were added.
/// </summary>
public class NotificationCenter {

	public static readonly NotificationCenter defaultCenter = new NotificationCenter ();

	private readonly Dictionary<NotificationType, List<Action<Notification>>> listeners = new Dictionary<NotificationType, List<Action<Notification>>> ();

	public void addListener (Action<Notification> handler, NotificationType type) {
		if (!listeners.ContainsKey (type)) {
			listeners [type] = new List<Action<Notification>> ();
		}
		listeners [type].Add (handler);
	}

	public void removeListener (Action<Notification> handler, NotificationType type) {
		if (listeners.ContainsKey (type)) {
			listeners [type].Remove (handler);
		}
	}

	public void postNotification (Notification note) {
		if (listeners.ContainsKey (note.type)) {
			// The copy lets a handler add or remove listeners while being called; those changes
			// only affect the next post.
			foreach (Action<Notification> handler in listeners [note.type].ToArray ()) {
				handler (note);
			}
		}
	}
}
