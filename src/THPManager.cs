/*
 * Boot object that persists across scenes and sets a 60 fps target. A second after starting, it
 * initializes ads and purchases, then loads the car select scene when the user has no vehicle, or
 * the menu scene otherwise.
 */
using UnityEngine;
using System.Collections;

public class THPManager : MonoBehaviour
{
	private static THPManager _inst = null;
	
	public static THPManager Instance {
		get {
			return _inst;
		}
	}

	private const float eWaitingTime = 1.0f;
	
	#region MonoBehaviour
	void Awake()
	{
		_inst = this;
		
		Object.DontDestroyOnLoad(gameObject);
		
		Application.targetFrameRate = 60;
	}
	
	void Start()
	{
		StartCoroutine(changeToMenu());
	}
	#endregion
	
	IEnumerator changeToMenu()
	{
		AdManager.Instance.init(false);
		IAPManager.Instance.init(false);
		
		yield return new WaitForSeconds(eWaitingTime);

		AdManager.Instance.resetFullScreenAdTimer();
		
		// These empty ifs only evaluate the two Instance getters before User is used below.
		if(MissionManager.Instance == null) {}
		if(User.Instance == null) {}
		
		if(User.Instance.getVehicle() == -1)
			UnityEngine.SceneManagement.SceneManager.LoadScene((int)Constants.eSceneIndex.eSI_CarSelectScene);
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene((int)Constants.eSceneIndex.eSI_MenuScene);

		GameServicesManager.Instance.init(false);
	}
}
