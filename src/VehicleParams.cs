/*
 * Holds the static vehicle catalogue and lookups over it. Constructors take stats, gear limits and
 * prices from per-class tables, and vehicleParamss builds the player car list from them, indexed
 * by the vehicle id that the bonus and price helpers receive. menuVhcOrder groups vehicle ids into
 * one row per category, and the category and index lookups search it. The bonus helpers read
 * GameBalance perk tables and return percents that result code adds up; getVehicleCoinPrice
 * applies the special-offer discount.
 */
using System;
using UnityEngine;
//
// VehicleParams class
//
//
public class VehicleParams
{		
	/// <summary>
	/// These match menuVhcOrder: 5 category rows of 4 vehicles each.
	/// </summary>
	public const int				eMaxCarCategory				= 5;
	public const int				eMaxCarPerCategory			= 4;
	const float						AIBraking 					= 1f;
		
	public enum eCarCategories
	{
		Muscle,
		Race,
		City,
		Sport,
		OldTimer
	}
	
	/// <summary>
	/// Bonus kinds passed as targetPerk to getVehilceBonusVal and getVehilceClassBonusVal, numbered
	/// like ePerks: 0 coins, 1 score, 2 parts.
	/// </summary>
	public enum eVehBonusType
	{
		NextPartTime = (int)ePerks.PartBonus_1
	}
	
	/// <summary>
	/// Compared with (int)vehicleClass: the fourth class holds the premium cars.
	/// </summary>
	public enum eVehicleClass
	{
		PREMIUM = (int)eCarClass.Fourth
	}
	
	public int partsRequired;
	public int price;
	/// <summary>
	/// Row index into vehicleBasicParams, gearLimits and GameBalance.vehiclePrices;
	/// getVehilceBonusVal gives a perk value only when it equals PREMIUM.
	/// </summary>
	public eCarClass vehicleClass;
	public float TopSpeed = 100f;
	public float Acceleration = 0.1f;			// per update diff
	public float Braking = 1f;
	public float Steering = 10f;
	public ePerks perk = ePerks.Nothing;
	public string Name = "CAR";
	public Vector3 VehicleSize = new Vector3(1,1.5f,3.5f);
	
	/// <summary>
	/// Pair of speeds set by the AI constructor; the player-car constructors keep this default.
	/// </summary>
	public float[] SpeedLimits = new float[]{10,20};
	/// <summary>
	/// The default has 6 entries; the class constructors replace it with an 8-entry gearLimits row.
	/// </summary>
	public float[] GearLimits = new float[]{10,10,10,10,10,10};
	
	/// <summary>
	/// Used for AI vehicles: it sets only acceleration, steering, braking and speed limits, so
	/// TopSpeed stays 100 and vehicleClass keeps the enum default.
	/// </summary>
	public VehicleParams(float acc, float str, float br, float[] spLimit)
	{
		Acceleration 	= acc;
		Steering 		= str;
		Braking 		= br;
		SpeedLimits 	= spLimit;
	}
	
	/// <summary>
	/// Builds a perk vehicle unlocked by parts, with stats from row (int)vh of vehicleBasicParams
	/// in the order TopSpeed, Acceleration, Steering, Braking; row 3 gives 45, 8, 21 and 0.9. price
	/// stays 0.
	/// </summary>
	public VehicleParams(string cName, eCarClass vh, ePerks perk, int parts)
	{
		TopSpeed 		= VehicleParams.vehicleBasicParams[(int)vh][0];
		Acceleration 	= VehicleParams.vehicleBasicParams[(int)vh][1];
		Steering 		= VehicleParams.vehicleBasicParams[(int)vh][2];
		Braking 		= VehicleParams.vehicleBasicParams[(int)vh][3];
        
		partsRequired = parts;
		Name = cName;
		vehicleClass = vh;
		this.perk = perk;
        // Assigns the shared gearLimits row, so all vehicles of one class hold the same array.
        GearLimits = gearLimits[(int)vh];
	}
    
	/// <summary>
	/// Builds a buyable vehicle with the same class stats plus a price from
	/// GameBalance.vehiclePrices; perk stays Nothing and partsRequired 0.
	/// </summary>
	public VehicleParams(string cName, eCarClass vh)
	{
		TopSpeed 		= VehicleParams.vehicleBasicParams[(int)vh][0];
		Acceleration 	= VehicleParams.vehicleBasicParams[(int)vh][1];
		Steering 		= VehicleParams.vehicleBasicParams[(int)vh][2];
		Braking 		= VehicleParams.vehicleBasicParams[(int)vh][3];
        price           = GameBalance.vehiclePrices[(int)vh];
        GearLimits      = gearLimits[(int)vh];
		
		Name 			= cName;
		vehicleClass 	= vh;
	}
	
	/// <summary>
	/// Copies stats, price, name, class and both limit arrays by reference; perk, partsRequired and
	/// VehicleSize keep their defaults.
	/// </summary>
	public VehicleParams(VehicleParams vp)
	{
		TopSpeed 		= vp.TopSpeed;
		Acceleration 	= vp.Acceleration;
		Steering 		= vp.Steering;
		Braking			= vp.Braking;
        price           = vp.price;
		
		Name 			= vp.Name;
		vehicleClass 	= vp.vehicleClass;
		SpeedLimits 	= vp.SpeedLimits;
        GearLimits      = vp.GearLimits;
	}
	
	
	// Per Category cars definition
    
    
	public static PlayerVehicle.eVehicle [][] menuVhcOrder = new PlayerVehicle.eVehicle[][]
	{
		new PlayerVehicle.eVehicle[]
		{   
			PlayerVehicle.eVehicle.PickUp,      
			PlayerVehicle.eVehicle.HotRoad,     
			PlayerVehicle.eVehicle.Corvette,    
			PlayerVehicle.eVehicle.Charger     
		},

		new PlayerVehicle.eVehicle[]
		{      
			PlayerVehicle.eVehicle.Rally,       
			PlayerVehicle.eVehicle.Nascar,      
			PlayerVehicle.eVehicle.RacingCamion,
			PlayerVehicle.eVehicle.F1           
		},

		new PlayerVehicle.eVehicle[]
		{       
			PlayerVehicle.eVehicle.Taxi,        
			PlayerVehicle.eVehicle.SchoolBus,   
			PlayerVehicle.eVehicle.Ambulance,   
			PlayerVehicle.eVehicle.FireTruck    
		},

		new PlayerVehicle.eVehicle[]
		{      
			PlayerVehicle.eVehicle.Ferrari,     
			PlayerVehicle.eVehicle.Porsche,     
			PlayerVehicle.eVehicle.Lambo,       
			PlayerVehicle.eVehicle.Pagani       
		},
		
		new PlayerVehicle.eVehicle[]
		{
			PlayerVehicle.eVehicle.FordT,       
			PlayerVehicle.eVehicle.Belair,      
			PlayerVehicle.eVehicle.RollsRoyce,  			
			PlayerVehicle.eVehicle.BT57
	    }
	};

    /// <summary>
    /// One vehicle per category, in a different order from menuVhcOrder's rows;
    /// getStarterVehicleIdx returns a position here.
    /// </summary>
    public static PlayerVehicle.eVehicle[] starterVhcOrder = new PlayerVehicle.eVehicle[]{       
        PlayerVehicle.eVehicle.PickUp,      
        PlayerVehicle.eVehicle.Rally,
        PlayerVehicle.eVehicle.Ferrari,
        PlayerVehicle.eVehicle.Taxi,        
        PlayerVehicle.eVehicle.FordT      
    };

	/// <summary>
	/// Lists the category numbers in another order; getCarCategoryIndex turns a category number
	/// into its position here, so City (2) is at position 1.
	/// </summary>
	public static int [] categories = 
	{
		(int)eCarCategories.OldTimer,(int)eCarCategories.City,(int)eCarCategories.Muscle,
		(int)eCarCategories.Race,(int)eCarCategories.Sport
	};
	
	//BASE:
	private static float [][] vehicleBasicParams = new float[][]
    { 
        new float[]{30,14,15,0.3f}, //1st
        new float[]{35,12,17,0.5f}, //2nd
        new float[]{40,10,19,0.7f}, //3rd
        new float[]{45,8,21,0.9f} //4th
    };

    /// <summary>
    /// Eight gear speed limits per class row, with each row's last entries repeating its top value.
    /// </summary>
    public static float [][] gearLimits = new float[][]
    {
        new float[]{10, 15, 20, 25, 35, 35, 35, 35}, // 1st
        new float[]{10, 15, 20, 30, 40, 40, 40, 40}, // 2nd
        new float[]{10, 15, 20, 28, 36, 45, 45, 45}, // 3rd
        new float[]{10, 15, 20, 28, 36, 43, 50, 50} // 4rth
    };
    
	public static int[][] vehicleKamuParams = new int[][]
    {
        new int[]{3,3,3}, //1st 
        new int[]{4,4,3}, //2nd
        new int[]{4,5,4}, //3rd
        new int[]{5,5,5}  //4th
    };
	
	//CarClasses:	
	public static string[]	carClassNames	= new string[]{"MUSCLE", "RACE", "CITY", "SPORT","OLDTIMER"};
	
	public static int ChangeLaneChance = 20;
	
	/// <summary>
	/// Indexed directly by vehicle id in getVehilceBonusVal and getVehicleCoinPrice; every
	/// fourth-class entry uses the perk constructor with 100 parts and no price.
	/// </summary>
	public static VehicleParams[] vehicleParamss =  new VehicleParams[]
	{
		new    VehicleParams("RAMMER",   eCarClass.Fourth,   ePerks.CashBonus_1,  100),
		new    VehicleParams("PICKUP",   eCarClass.First										),
		new    VehicleParams("HOT ROD",  eCarClass.Second                                    ),
		new    VehicleParams("BULLET",   eCarClass.Third                                     ),
		
		new    VehicleParams("RALLY",    eCarClass.First										),
		new    VehicleParams("STOCK CAR",eCarClass.Second                                    ),
		new    VehicleParams("RACETRUCK",eCarClass.Third                                     ),
		new    VehicleParams("RACECAR",  eCarClass.Fourth,   ePerks.PartBonus_1,    100     ),
		
		new    VehicleParams("SCHOOLBUS",eCarClass.Second                                    ),
		new    VehicleParams("TAXI",     eCarClass.First                                     ),
		new    VehicleParams("AMBULANCE",eCarClass.Third                                     ),
		new    VehicleParams("FIRETRUCK",eCarClass.Fourth,   ePerks.ExtraLife_1,   100       ),
		
		new    VehicleParams("STALLION", eCarClass.First                                 ),
		new    VehicleParams("STRIKER",  eCarClass.Second                                ),
		new    VehicleParams("MAMBA",    eCarClass.Third                                 ),
		new    VehicleParams("BLUR",     eCarClass.Fourth, ePerks.PartBonus_1,   100     ),

		new    VehicleParams("RUSTY",    eCarClass.First                                 ),
		new    VehicleParams("ANGELO",   eCarClass.Second                                ),		
		new    VehicleParams("IMPERIAL", eCarClass.Third                                 ),
		new    VehicleParams("HERMES",   eCarClass.Fourth, ePerks.ExtraLife_1,   100     )
	};
	
	//AI
	public static float[] AIBrakingDistance = new float[]{16,20};
	public static float AIStartSpeed = 15f;
	/// <summary>
	/// Arguments are acceleration, steering, braking and a pair of speed limits.
	/// </summary>
	public static VehicleParams[] aiVehicleParamss =  new VehicleParams[]
	{
		//0
		new    VehicleParams(8,    3,     0.6f,    new float[]{10, 14}),   //TaxiVehicle
		new    VehicleParams(7,    4.5f,  0.8f,    new float[]{12, 18}),   //CarVehicle
		new    VehicleParams(6,    6,     1f,      new float[]{16, 25}),   //RaceCarVehicle 
		new    VehicleParams(1,    10f,   1f,      new float[]{9.75f,  9.75f}),  //TrainVehicle
		new    VehicleParams(1,    10f,   1f,      new float[]{70,     70}),  //SpecialVehicle
		new    VehicleParams(10,   6.5f,  1f,      new float[]{12, 15}),   //PoliceVehicle
		new    VehicleParams(1,    10f,   1f,      new float[]{80,     80}), //UFO
	};
	
	/// <summary>
	/// category must be 0 to 4, or the row lookup throws IndexOutOfRangeException.
	/// </summary>
	public static bool isVehicleInCategory(int category, PlayerVehicle.eVehicle vID)
	{
		for(int i=0;i<menuVhcOrder[category].Length;i++)
		{
			if(menuVhcOrder[category][i] == vID)
			{
				return true;
			}
		}
		return false;
	}
	
    
	/// <summary>
	/// Returns the menuVhcOrder row holding vID; an id found in no row also returns 0, the first
	/// row.
	/// </summary>
	public static int getVehicleCategory(PlayerVehicle.eVehicle vID)
	{
		for(int i=0;i<menuVhcOrder.Length;i++)
		{
			for(int j=0;j<menuVhcOrder[i].Length;j++)
			{
				if(menuVhcOrder[i][j] == vID)
				{
					return i;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Maps a vehicle to its category's position in categories: Taxi is in row 2, which sits at
	/// categories[1], so the result is 1; no match returns 0.
	/// </summary>
	public static int getCarCategoryIndex(int currVeh)
	{
		int curCat = getVehicleCategory((PlayerVehicle.eVehicle)currVeh);
		for(int i = 0; i < categories.Length;i++)
		{
			if(categories[i] == curCat)
			{
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the vehicle's column within its category row, so Lambo gives 2; an id in no row
	/// returns 0, the same as a first column.
	/// </summary>
	public static int getVehicleIdx(PlayerVehicle.eVehicle vID)
	{
		for(int i=0;i<menuVhcOrder.Length;i++)
		{
			for(int j=0;j<menuVhcOrder[i].Length;j++)
			{
				if(menuVhcOrder[i][j] == vID)
				{
					return j;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Position in starterVhcOrder; an absent id returns 0, the same as PickUp.
	/// </summary>
	public static int getStarterVehicleIdx(PlayerVehicle.eVehicle vID)
	{
		for(int j = 0; j < VehicleParams.starterVhcOrder.Length; j++)
		{
			if(VehicleParams.starterVhcOrder[j] == vID)
			{
				return j;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Only fourth-class vehicles whose own perk equals targetPerk get a value, read from the first
	/// GameBalance.vehiclePerks row whose column 0 matches; everything else gives 0.
	/// </summary>
	public static int getVehilceBonusVal(int vID, int targetPerk)
	{
		int vClass = (int)vehicleParamss[vID].vehicleClass;
		if(vClass == (int)eVehicleClass.PREMIUM)
		{
			int perk = (int)vehicleParamss[vID].perk;
			if(perk != targetPerk)
			{
				return 0;
			}
			for(int i=0;i<GameBalance.vehiclePerks.Length;i++)
			{
				int [] perkRow = GameBalance.vehiclePerks[i];
				if(perkRow[0] == perk)
				{
					return perkRow[1];
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Any unlocked count of 1 or more gives the full value of the vehicle's category row in
	/// GameBalance.carCategoryBonuses when its perk column equals targetPerk; the count does not
	/// scale it.
	/// </summary>
	public static int getVehilceClassBonusVal(int vID, int unlockedCars, int targetPerk)
	{
		if(unlockedCars < 1)
		{
			return 0;
		}
		int vCat = getVehicleCategory((PlayerVehicle.eVehicle)vID);
		
		if(GameBalance.carCategoryBonuses[vCat][0] == targetPerk)
		{
			return GameBalance.carCategoryBonuses[vCat][1];
		}
		return 0;
	}
	
	/// <summary>
	/// Value of the first vehiclePerks row for this perk, or 0 if there is none; getClassPerkVal
	/// does the same over carCategoryBonuses.
	/// </summary>
	public static int getVehiclePerkVal(ePerks perk)
	{
		for(int i=0;i<GameBalance.vehiclePerks.Length;i++)
		{
			if(GameBalance.vehiclePerks[i][0] == (int)perk)
			{
				return GameBalance.vehiclePerks[i][1];
			}
		}
		return 0;
	}
	
	public static int getClassPerkVal(ePerks perk)
	{
		for(int i=0;i<GameBalance.carCategoryBonuses.Length;i++)
		{
			if(GameBalance.carCategoryBonuses[i][0] == (int)perk)
			{
				return GameBalance.carCategoryBonuses[i][1];
			}
		}
		return 0;
	}
	
	/// <summary>
	/// CashBonus_1 with 15 gives "+15% COIN"; ExtraLife_1 shows no percent, and any other perk
	/// gives an empty string.
	/// </summary>
	public static string getPerkStr(ePerks perk, int pVal)
	{
		switch(perk)
		{
			case ePerks.CashBonus_1:		return "+" + pVal + "% COIN";
			case ePerks.ScoreBonus_1:		return "+" + pVal + "% SCORE";
			case ePerks.PartBonus_1:		return "+" + pVal + "% PART CHANCE";
			case ePerks.ExtraLife_1:		return "+" + pVal + " REVIVE";
			default:	return string.Empty;
		}
	}
	
	/// <summary>
	/// The discount is a percent from SpecialOfferManager: price 1000 with 15 gives round(1000 *
	/// 0.85) = 850, and ItemPrice gets the full price, the discounted price and the percent.
	/// </summary>
	public static ItemPrice getVehicleCoinPrice(int vID)
	{
		int p = vehicleParamss[vID].price;
		int disc = SpecialOfferManager.Instance.getPriceBonus(eSpecialOfferTypes.Cars);
		int final = (int)System.Math.Round(p*(1-(float)disc*0.01f));
		ItemPrice iP = new ItemPrice(p,final,disc);
		return iP;
	}
	
	/// <summary>
	/// Returns a default rim number per vehicle; vehicles not listed get 5.
	/// </summary>
	public static int getVehicleDefaultRims(int vID)
	{
		switch((PlayerVehicle.eVehicle)vID)
		{
		case PlayerVehicle.eVehicle.F1:
			return 6;
		case PlayerVehicle.eVehicle.RacingCamion:
		case PlayerVehicle.eVehicle.SchoolBus:
		case PlayerVehicle.eVehicle.FireTruck:
			return 9;
		case PlayerVehicle.eVehicle.FordT:
		case PlayerVehicle.eVehicle.Belair:
		case PlayerVehicle.eVehicle.RollsRoyce:
		case PlayerVehicle.eVehicle.BT57:
			return 12;
		default:
			return 5;
		}
	}
	
	/// <summary>
	/// Returns 0 for the three large vehicles listed and 1 for all others.
	/// </summary>
	public static int getVehicleSizeForCamera(int vID)
	{
		PlayerVehicle.eVehicle[] bigCars = new PlayerVehicle.eVehicle[]{PlayerVehicle.eVehicle.FireTruck,PlayerVehicle.eVehicle.SchoolBus,PlayerVehicle.eVehicle.RacingCamion};
		for(int i=0;i<bigCars.Length;i++)
		{
			if((int)bigCars[i]==vID)return 0;
		}
		return 1;
	}
    
}
