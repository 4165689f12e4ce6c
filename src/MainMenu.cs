/*
 * Runs the main menu: it shows badges and tutorial hints based on the user's progress, and sends
 * button taps to game-state changes or popups. It also lets the player spin the selected car by
 * dragging a touch across it. dragWithTouch decides drag mode through the raycast in
 * setDragStartPos, and handleDragMove turns the finger's offset from startPos into lastDragForce.
 * Update keeps applying a fading lastDragForce after release.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : WindowGUI
{
	
	[SerializeField]
	public Button playButton;
	[SerializeField]
	public Button garageButton;
	[SerializeField]
	public Button gameServicesBtn;
	[SerializeField]
	public Button gameCenterBtn;
	
	[SerializeField]
	public Image DailyBonusBgr;
	
	[SerializeField]
	public Text DailyBonusCounter;
	
	[SerializeField]
	public Image BuyCarBadge;
	
	[SerializeField]
	public Image TutorialGarage;
	[SerializeField]
	public Image TutorialShop;
	

	private int vehID;
	private bool shopTutorialHide=false;
	private bool isInDragMode=false;
	private Vector2 lastInputPos=new Vector2(0,0);
	private Vector3 startPos;
	/// <summary>
	/// Static, so one angle value is shared by every MainMenu instance; Start and setDragStartPos
	/// reload it from Game before it is changed.
	/// </summary>
	static float vehRotY;
	float lastDragForce;
	private bool isInStationary=false;
	private float dragTimer;
	
//Called when main menu opened
    void Start()
	{
        if( User.Instance.getPurchasableCars() > 0 )
        {
            BuyCarBadge.gameObject.SetActive( true );
        }
		lastDragForce=0f;
		
		vehID=User.Instance.getVehicle();
		vehRotY=Game.Instance.getMenuCarRotationY(vehID);
			
		
		
		gameCenterBtn.gameObject.SetActive(false);
		gameServicesBtn.gameObject.SetActive(true);
			
	}

	public void init()
	{
		// The branches are ordered, so at most one prompt appears per call: the first-car coin
		// reward, else the shop hint once enough distance is driven, else the rating popup if it
		// is enabled.
		if(!User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
		{
			GUI2D.Instance.CreateRewardPopup();
			// The amount in this text is the one granted in onRewardOK.
			GUI2D.Instance.RewardPopup.setDesc("CONGRATULATIONS!\n YOU JUST RECEIVED "+Constants.COLORCODES[0]+GameBalance.StarterCoinReward+"</color>o!\nYOU CAN PURCHASE A <color=#57F140FF>NEW CAR</color> IN THE <color=#57F140FF>GARAGE!</color>");
			GUI2D.Instance.RewardPopup.onOkDelegate+=onRewardOK;
		}else if(!User.Instance.isTutorialCompleted(Constants.eTutorial.Shop)
			&& AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
		{
			TutorialShop.gameObject.SetActive(true);
		}
		else if(RatingManager.Instance.EnableRatingPopup)
		{
			RatingManager.Instance.showRatingGUI(0);
		}
	}

//Called every frame
	void Update()
	{
		dragWithTouch();
		
		// Ease-out after release runs only while no drag is active, a force remains and dragTimer
		// is under 1. dragTimer is capped at 1 and passed to Mathfx.Lerp as the blend between
		// lastDragForce and 0, so the loop ends on the frame the timer reaches 1.
		if(!isInDragMode && lastDragForce!=0f && dragTimer<1f){
			dragTimer+=Time.deltaTime;
			dragTimer=Mathf.Min(1f, dragTimer);
			float drag=Mathfx.Lerp(lastDragForce, 0f, dragTimer);
			rotateMenuCar(drag);
		}
		
		DailyBonusCounter.text=DailyBonus.getRemainingTimeStr();
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{		
			onExit();
		}
		
		if(!shopTutorialHide && User.Instance.isTutorialCompleted(Constants.eTutorial.Shop))
		{
			shopTutorialHide=true;
			TutorialShop.gameObject.SetActive(false);
		}
	}

	private void setDragStartPos()
	{
		startPos=Input.touches[0].position;
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(startPos);
		
		if(Physics.Raycast(ray, out hit, 1000))
		{
			Transform draggedObj=hit.transform;
			if(draggedObj!=null)
			{
				PlayerVehicle pVeh=draggedObj.GetComponent<PlayerVehicle>();
				// A drag starts only if the ray, cast up to 1000 units from the main camera, hits
				// a PlayerVehicle whose ID matches the selected car; any other hit or a miss
				// clears drag mode.
				if(pVeh!=null && vehID==(int)pVeh.ID)
				{
					isInDragMode=true;
					vehRotY=Game.Instance.getMenuCarRotationY(vehID);
				}else{
					isInDragMode=false;
				}
			}else{
				isInDragMode=false;
			}
		}else{
			isInDragMode=false;
		}
	}
	
	private void rotateMenuCar(float drag)
	{
		vehRotY+=drag;		
		Game.Instance.rotateMenuCar(vehID,new Vector3(0,vehRotY,0));		
	}
	
	void dragWithTouch() 
	    {
	        if (Input.touchCount > 0)
	        {
	            Touch touch=Input.touches[0];
				
				
				switch (touch.phase)
	            { 
	                case TouchPhase.Began:
	                    setDragStartPos();
	                    if (!isInDragMode)
	                    {
	                        lastDragForce = 0;
	                        return;
	                    }
	                    break;
					
					case TouchPhase.Stationary:
						if(!isInDragMode)
						{
							lastDragForce=0;
							return;
						}
						
						// The first stationary frame only restarts the ease-out timer. Later
						// stationary frames re-anchor startPos at the finger, so the offset is
						// zero, Vector2.Normalize yields zero and the car stops turning while the
						// finger rests.
						if(!isInStationary)
						{
							resetDragParams();
						}else{
							setDragStartPos();
						}
						
						handleDragMove(touch.position);
						isInDragMode=true;
						isInStationary=true;
						
						break;
						
	                case TouchPhase.Moved:
						isInStationary=false;
	                    if (!isInDragMode)
	                    {
	                        lastDragForce = 0;
	                        return;
	                    }
						
						// Called on every Moved frame with the offset from the drag's start, not
						// from the previous frame, so the turn per frame grows with how far the
						// finger is from where it started.
						handleDragMove( touch.position );
	
	                    break;
	                case TouchPhase.Ended:
	                case TouchPhase.Canceled:
						isInStationary=false;
	                    if (isInDragMode)
	                    {
	                        // On release the timer restarts, so Update eases lastDragForce out
	                        // over about one second.
	                        resetDragParams();
	                    }
	                    isInDragMode = false;
	                    break;
			
	            }
	        }
	    }
		
			
		void handleDragMove(Vector2 inputPos)
		{
			Vector3 screenPos = new Vector3(inputPos.x, inputPos.y, 0);
			
			
			Vector2 dist=new Vector2(screenPos.x-startPos.x,screenPos.y-startPos.y);
			Vector2 forceVector=dist;
			
			forceVector.Normalize();
			   
			// Only the horizontal offset sets the size, at 0.01 per pixel and capped at 30.
			// Example: an offset of (250, 0) gives forceVector (1, 0), forceScalar 2.5 and
			// lastDragForce -2.5, so vehRotY drops by 2.5 each frame; at (250, 250) forceVector.x
			// is about 0.707 and the step is about -1.77.
			float forceScalar=Mathf.Clamp(Mathf.Abs(dist.x*0.01f),0,30);
			
			lastDragForce=-(forceVector.x*forceScalar);
			if(forceVector.x<0){
				rotateMenuCar(lastDragForce);
			}
			if(forceVector.x>0){
				rotateMenuCar(lastDragForce);
			}
		}
		
	public void onExit()
	{
		GUI2D.Instance.CreateConfirmPopup();
		GUI2D.Instance.ConfirmPopUp.setTitle("EXIT");
		GUI2D.Instance.ConfirmPopUp.setDesc("ARE YOU SURE YOU WANT TO EXIT FROM THE GAME?");
		GUI2D.Instance.ConfirmPopUp.declineDelegate+=onExitRefused;
		GUI2D.Instance.ConfirmPopUp.acceptDelegate+=onExitOk;
	}
	
	public void onExitRefused()
	{
		GUI2D.Instance.ConfirmPopUp.declineDelegate-=onExitRefused;
		GUI2D.Instance.ConfirmPopUp.acceptDelegate-=onExitOk;
	}
	
	public void onExitOk()
	{
		onExitRefused();
		User.Instance.saveData();
		Application.Quit();
	}

//Buttons
    public void onPlay() {
        GUI2D.playTapSound();
        Game.Instance.changeState(eGameState.MainMenu,eGameState.GameModeSelection, -1);
	}
	
    public void onGarage() {
        GUI2D.playTapSound();
        TutorialGarage.gameObject.SetActive(false);
        Game.Instance.changeState(eGameState.MainMenu,eGameState.Garage, -1);
    }
	
    public void onOptions() {
        GUI2D.playTapSound();
        GUI2D.Instance.CreateOptionsGUI();
    }
	
	public void onGameServices()
	{
		GUI2D.playTapSound();
		GUI2D.Instance.CreateGameServicesGUI();
	}
	
	/// <summary>
	/// Pays the announced reward and marks the tutorial done before saving, so the condition in init
	/// is false afterwards.
	/// </summary>
	public void onRewardOK()
	{
		GUI2D.Instance.RewardPopup.onOkDelegate-=onRewardOK;
		TutorialGarage.gameObject.SetActive(true);
		User.Instance.completeTutorial(Constants.eTutorial.FirstCarPurchase);
		User.Instance.addCash(GameBalance.StarterCoinReward);
		User.Instance.saveData();
	}

	public void onSpecialOffer()
    {
        GUI2D.playTapSound();
        Game.Instance.changeState(eGameState.MainMenu, eGameState.SpecialOffer, -1);
    }

	void resetDragParams()
	{
		dragTimer=0f;
	}
	
}
