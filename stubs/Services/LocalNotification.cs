// Stand-in for the device's local notifications (the platform plugin is not part of this project).
// It accepts the call; no notification is shown.
using UnityEngine;

public class LocalNotification {

	public enum NotificationExecuteMode {
		Inexact
	}

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode) {
	}
}
