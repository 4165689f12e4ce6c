/*
 * Starter car selection window. Start shows stats for vehicle 1, the arrow buttons rotate
 * StartCarHandler's car order and show the stats of the car now first, and Play asks for
 * confirmation before granting that car. Accepting adds and selects the car, sets the Time
 * Challenge mode and Earth map, saves, and starts play. CarHandler must be assigned before any
 * button or Escape is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarterCarGUI : WindowGUI
{
	public Text[] carStatsLbl;
	
	public Button[] carChangeArrows;
	public Button playBtn;
	public Button exitBtn;
	
	private StartCarHandler carHandler;
	
	private int lastSelectedVehicle = -1;
	
	public StartCarHandler CarHandler
	{
		get {return carHandler;} 
		set {carHandler = value;}
	}
	
	void Start()
	{
		setCarStats(1);
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			back();
		}
	}
	
	/// <summary>
	/// Shows name, category name and the category's first perk text; the category is looked up from
	/// the vehicle id, and its first bonus entry gives both the perk and its multiplier.
	/// </summary>
	public void setCarStats(int vID)
	{
		carStatsLbl[0].text = VehicleParams.vehicleParamss[vID].Name;
		int carClass = (int)VehicleParams.vehicleParamss[vID].vehicleClass;
		int catID = VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle) vID);
		int perkMultiplier = VehicleParams.getClassPerkVal((ePerks)GameBalance.carCategoryBonuses[catID][0]);
		
		carStatsLbl[1].text = VehicleParams.carClassNames[catID];
		carStatsLbl[2].text = VehicleParams.getPerkStr((ePerks)(GameBalance.carCategoryBonuses[catID][0]), perkMultiplier);
	}
	
	/// <summary>
	/// Left moves the order by +1 and right by -1; the stats then follow whichever car is at
	/// position 0.
	/// </summary>
	public void changeCarLeft()
	{
		GUI2D.playTapSound();
		changeCar(0, 1);
	}
	
	public void changeCarRight()
	{
		GUI2D.playTapSound();
		changeCar(0, -1);
	}
	
	void changeCar(int from, int dir)
	{
		carHandler.changeStarterCar(from, dir);
		
		// Read after the change so the label shows the newly front car.
		setCarStats((int)carHandler.actMenuCarOrder[from].vehicleID);
	}
	
	public void back()
	{
		GUI2D.playTapSound();
		carHandler.exitFromGame();
	}
	
	/// <summary>
	/// Subscribes both handlers to the shared confirm popup; each handler removes both again, so
	/// this window does not react to later popups.
	/// </summary>
	public void onPlay()
	{
		GUI2D.playTapSound();
		
		int carID = (int) carHandler.actMenuCarOrder[0].vehicleID;
		
		GUI2D.Instance.CreateConfirmPopup();
		GUI2D.Instance.ConfirmPopUp.setTitle("SELECT");
		string vehName = VehicleParams.vehicleParamss[carID].Name;
		
		GUI2D.Instance.ConfirmPopUp.setDesc("ARE YOU SURE YOU WANT TO CHOOSE " + Constants.COLORCODES[0] + vehName + "</color>?");
		GUI2D.Instance.ConfirmPopUp.declineDelegate += onCarRefused;
		GUI2D.Instance.ConfirmPopUp.acceptDelegate += onCarSelected;
	}
	
	void closeConfirmedPopup()
	{
		GUI2D.Instance.ConfirmPopUp.declineDelegate -= onCarRefused;
		GUI2D.Instance.ConfirmPopUp.acceptDelegate -= onCarSelected;
	}
	
	public void onCarRefused()
	{
		closeConfirmedPopup();
	}
	
	/// <summary>
	/// The car at position 0 is read again here, so it is the car shown when accepting.
	/// </summary>
	public void onCarSelected()
	{
		closeConfirmedPopup();
		
		int carID = (int) carHandler.actMenuCarOrder[0].vehicleID;
		
		User.Instance.addVehicle(carID);
		User.Instance.setVehicle(carID);
		User.Instance.setGameMode((int)Constants.eGameModeType.TimeChallenge); 
		User.Instance.setMap((int)Constants.eThemes.Earth);
		
		User.Instance.saveData ();
		
		carHandler.play();
	}
}
