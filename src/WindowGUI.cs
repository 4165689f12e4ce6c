/*
 * Widens the attached RectTransform to the root canvas width on screens wider than 4:3, and leaves
 * it unchanged otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowGUI : MonoBehaviour {
	public void setScaleX(){
		float aspectRatio=(float)Screen.width/(float)Screen.height;
		if (aspectRatio > 4.0f / 3.0f) {
			RectTransform rTransform = this.GetComponent<RectTransform>();
			rTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,GUI2D.Instance.getRootCanvasWidth());
		}	
	}
}
