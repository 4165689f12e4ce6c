/*
 * Tutorial step popup whose OK button runs the optional callback, then closes itself through
 * GUI2D.
 */
using UnityEngine;

public class TutorialPart : Popup
{
	public delegate void OnOkDelegate();
	public OnOkDelegate onOkDelegate;
	
	public override void onClosePopup ()
	{

	}
	
	public void onOk()
	{
		GUI2D.playTapSound();
		
		if(onOkDelegate != null)
			onOkDelegate();
		close();
		GUI2D.Instance.CloseTutorialPart ();
	}
}
