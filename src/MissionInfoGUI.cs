/*
 * Popup that hosts a MissionGUI at missionGUIPos with mission replacement enabled, and closes when
 * that MissionGUI raises missionInfoClosed, detaching its handler first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionInfoGUI : Popup {

    public RectTransform missionGUIPos;
	
	public eGameState prevState;
	
	
    public override void create() {

        base.create();

        _create();
    }


    private void _create() {
        GUI2D.Instance.CreateMissionGUI(transform, missionGUIPos.position);
		// Must run before that MissionGUI's Start.
		GUI2D.Instance.getMissionGUI().EnableGenNewMissions();
		GUI2D.Instance.getMissionGUI().missionInfoClosed+=closeMissionInfoGUI;
    }

	
	public void closeMissionInfoGUI()
	{
		GUI2D.Instance.getMissionGUI().missionInfoClosed-=closeMissionInfoGUI;
		GUI2D.Instance.CloseMissionInfoGUI();

	}
	public override void onClosePopup () {
	}
}
