/*
 * Base for modal popups: on Start each one gets a background object from GUI2D and then runs the
 * subclass's create. A static stack shared by all popups holds their background images so that
 * only the newest one is visible. A tap on the background calls onClosePopup, which closes the
 * popup unless a subclass overrides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

	[HideInInspector]
	public PopupBgrGUI bgr;

	/// <summary>
	/// Shared by every popup; the top entry is the background currently shown.
	/// </summary>
	static private Stack<Image> backGrounds = new Stack<Image>();
	private void Start() {
		createBgr();
		create();
	}

	private void createBgr () {
		bgr = GUI2D.Instance.CreatePopupBgrGUI(transform);
		bgr.backDelegate += onClosePopup;

        int popUpCounter = PopupBgrGUI.InstanceCounter;

		Image img = bgr.GetComponentInChildren<Image>();
		// The background beneath is made fully transparent so only the newest one shows.
		Image prevImg = backGrounds.Count > 0 ? backGrounds.Peek() : null;
		if (prevImg != null) {
			prevImg.color = new Color(0, 0, 0, 0);
		}

		backGrounds.Push(img);
	}

	public virtual void create() {
	}

	public void destroyPopup () {
		if (bgr != null) {
			// Removes the top entry, then restores the one now on top to opaque white; e.g. with A
			// open under B, closing B makes A's background visible again.
			Image img = backGrounds.Count > 0 ? backGrounds.Pop() : null;
			img = backGrounds.Count > 0 ? backGrounds.Peek() : null;
			if (img != null) {
				img.color = new Color (1, 1, 1, 1);
			}
			bgr.backDelegate -= onClosePopup;
			Destroy(bgr.gameObject);
		}
		bgr = null;
	}

	public virtual void close () {
		destroyPopup();
		Destroy(gameObject);
	}

	public virtual void onClosePopup () {
		close();
	}

	public void setScaleX () {
        float ratio = (float)Screen.width / (float)Screen.height;
        // Stretches the popup to the root canvas width only on screens wider than 4:3, e.g.
        // 1920x1080 gives 1.78, which is above 1.33.
        if (ratio > 1024f / 768f)
        {
		RectTransform r = GetComponent<RectTransform>();
		r.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUI2D.Instance.getRootCanvasWidth());
	}
}
}
