// Stand-in for the phone's native dialog: Create records it and keeps it as last; Answer stands
// for the player's tap and raises OnComplete.
using System;

namespace AlleTro {
	public class Dialog {
		public static Dialog last;
		public event Action<bool> OnComplete;

		public static Dialog Create (string title, string message, string yes, string no) {
			Bridge.Record ("Dialog.Create", title, message, yes, no);
			last = new Dialog ();
			return last;
		}

		public void Answer (bool yes) {
			if (OnComplete != null) OnComplete (yes);
		}
	}
}
