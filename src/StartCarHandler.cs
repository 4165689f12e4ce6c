/*
 * Drives the move from the starter-car menu into the game. Awake subscribes to scene loads: the
 * car-select scene gets the starter-car GUI and menu music. Build index 3 gets the HUD and then
 * starts the game mode, after which the handler unsubscribes. Start spawns the menu cars at their
 * MenuCarPos markers, changeStarterCar rotates them through five slots, and play loads scene 3.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class StartCarHandler : MonoBehaviour
{
    /// <summary>
    /// Spawned menu cars indexed by vehicle ID, in a 25-slot array.
    /// </summary>
    private PlayerVehicle[] menuCars;

    /// <summary>
    /// Dont touch
    /// </summary>
    private MenuCarPos[] menuCarPos = new MenuCarPos[5];

    /// <summary>
    /// Dont tough
    /// </summary>
    [HideInInspector]
    public MenuCarPos[] actMenuCarOrder = new MenuCarPos[5];

	/// <summary>
	/// When true, Log writes to the Unity console.
	/// </summary>
	private bool debugMode = true;

	private void Awake()
	{

        Application.runInBackground = true;

		SceneManager.sceneLoaded += onSceneLoaded;
	}


    private void Start()
    {
        loadMenuVehicles();
    }

	private void Log(string msg)
	{ 
		if (debugMode)
		{
			Debug.Log("StartCarHandler - " + msg);
		}
	}


	void onSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		Log("OnSceneLoaded - " + scene.name);

		switch (scene.buildIndex)
		{
		case 3:
			Util.setShadowDistance(Constants.ShadowDistances[1]);
			// Started on GUI2D.Instance, so stopping this component's coroutines leaves it
			// running.
			GUI2D.Instance.StartCoroutine(_changeToIngame());
			break;

		case (int)Constants.eSceneIndex.eSI_CarSelectScene:

			Util.setShadowDistance(Constants.ShadowDistances[0]);
			StartCoroutine(_changeToStarterCarGUI());

                break;
		}
	}


    private IEnumerator _changeToStarterCarGUI()
	{
		GUI2D.Instance.ShowStarterCarGUI();
		GUI2D.Instance.StarterCarGUI.CarHandler = this;

	    GUI2D.Instance.CreateLoading(false);

		yield return new WaitForSeconds(1.0F);

		SoundManager.Instance.PlayMusic(SoundManager.eSoundClip2D.fx_Menu, SoundManager.MusicVolume, -1, 1.0f);
		GUI2D.Instance.DestroyLoading(true);

        yield return new WaitForSeconds(0.3f);

		gameObject.AddComponent<FPSCounter>();
	}

    public void play()
	{
		GUI2D.Instance.CloseStarterCarGUI();
		GUI2D.Instance.CreateLoading();
		SceneManager.LoadScene(3);

	}

    private IEnumerator _changeToIngame()
    {
        GUI2D.Instance.CreateHUD();
		GUI2D.Instance.CreateLoading();
        yield return new WaitForSeconds(1.0F);
		GUI2D.Instance.DestroyLoading(true);

        Gamelogic.Instance.startGameMode();
		// From here on, later scene loads no longer reach this handler.
		SceneManager.sceneLoaded -= onSceneLoaded;
	}

    /// <summary>
    /// Needs a StarterCars object in the scene and does nothing without one. Each marker's vehicle
    /// ID must be below 25. getStarterVehicleIdx maps it to one of five slots, where the marker and
    /// its pose are stored in both slot arrays.
    /// </summary>
    public void loadMenuVehicles()
    {
        GameObject vParent = GameObject.Find("StarterCars");
        if (vParent == null) { return; }

        MenuCarPos[] menuCarPositions = vParent.GetComponentsInChildren<MenuCarPos>();
        menuCars = new PlayerVehicle[25];

        for (int i = 0; i < menuCarPositions.Length; i++)
        {
            int vehID = (int)menuCarPositions[i].vehicleID;
            PlayerVehicle prefab = Storage.Instance.getVehiclePrefab(vehID);
            menuCars[vehID] = GameObject.Instantiate(prefab);
            menuCars[vehID].transform.parent = vParent.transform;
            menuCars[vehID].transform.position = menuCarPositions[i].transform.position;
            menuCars[vehID].transform.localEulerAngles = menuCarPositions[i].transform.localEulerAngles;

            int idx = VehicleParams.getStarterVehicleIdx((PlayerVehicle.eVehicle)vehID);
            actMenuCarOrder[idx] = menuCarPositions[i];
            actMenuCarOrder[idx].vehicleID = (PlayerVehicle.eVehicle)vehID;
            actMenuCarOrder[idx].vehPos = menuCarPositions[i].transform.position;
            actMenuCarOrder[idx].vehRotation = menuCarPositions[i].transform.localEulerAngles;
            menuCarPos[idx] = menuCarPositions[i];
            menuCarPos[idx].vehPos = menuCarPositions[i].transform.position;
            menuCarPos[idx].vehRotation = menuCarPositions[i].transform.localEulerAngles;

            menuCars[vehID].setPhysicsEnabled(false);
        }
    }

	/// <summary>
	/// Moves every car one slot forward when dir is 1, otherwise back, wrapping over five slots.
	/// Starting at from, each step moves the current slot's car to the next slot's fixed pose in
	/// menuCarPos, then continues from that slot. Example: from 2 with dir 1 moves slot 2 to 3, 3
	/// to 4, 4 to 0, 0 to 1 and 1 to 2. All five slots must be filled.
	/// </summary>
	public void changeStarterCar(int from, int dir)
	{
		int i = 0;
		MenuCarPos[] updMenuCarOrder = new MenuCarPos[5];

		for (; i < 5;i++)
        {
            int fromVehID = (int)this.actMenuCarOrder[from].vehicleID;
            int to = 0;
			if (dir == 1)
			{
                to = from == 4 ? 0 : from + 1;
			}
			else
			{
                to = from == 0 ? 4 : from - 1;
			}
            
			int toVehID = (int) actMenuCarOrder[to].vehicleID;
			PlayerVehicle fromCar = menuCars[fromVehID];
			PlayerVehicle toCar = menuCars[toVehID];

			Vector3 pos = menuCarPos[to].vehPos;
			Vector3 rot = menuCarPos[to].vehRotation;

			fromCar.transform.position = pos;
			fromCar.transform.localEulerAngles = rot;

			updMenuCarOrder[to] = actMenuCarOrder[from];
			from = to;
		}
		actMenuCarOrder = updMenuCarOrder;
	}

    public void exitFromGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Stops coroutines on GUI2D, Gamelogic and this object, then calls deInit on the IAP, ad and
    /// game-service managers.
    /// </summary>
    void OnApplicationQuit()
    {
        Log("Application ending after " + Time.time + " seconds");

        if(GUI2D.Instance != null)
        {
            GUI2D.Instance.StopAllCoroutines();
        }
        
		if(Gamelogic.Instance != null)
        {
            Gamelogic.Instance.StopAllCoroutines();
        }

        StopAllCoroutines();

        IAPManager.Instance.deInit();
        AdManager.Instance.deInit();
        GameServicesManager.Instance.deInit();
    }
}
