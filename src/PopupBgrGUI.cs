/*
 * Background behind a popup that passes its close action to whatever handlers are on backDelegate,
 * and does nothing when there are none.
 */
using UnityEngine;

public class PopupBgrGUI : MonoBehaviour {

	public delegate void BackDelegate ();

	public BackDelegate backDelegate;

	public static int InstanceCounter = 0;

	public void onClose () {
		if (backDelegate != null) {
			backDelegate();
		}
	}
}
