/// <summary>
/// Items that will be registered as unique item.
/// </summary>
public enum eUniqueItem
{
	/// <summary>
	/// Back items take the values 1 to 8.
	/// </summary>
	ExtraWheel_1_Back = 1,
	EasterEgg_Back,
	FighterTail_Back,
	Propeller_Back,
	Spoiler_1_Back,
	SpoilerExtreme_Back,
	SpoilerMedium_Back,
	StrikeTail_Back,

	/// <summary>
	/// This is 9, one past the last back item.
	/// </summary>
	Back_Count_DONT_USE_THIS,

	/// <summary>
	/// Hood items restart at 200, leaving a gap after the back group.
	/// </summary>
	AirIntake_1_Hood = 200,
    BullHorn_1_Hood,
    EasterNose_Hood,
    HalogenLamps_Hood,
    Exhaust_1_Hood,
    Exhaust_2_Hood,
	
	/// <summary>
	/// This is 206.
	/// </summary>
	Hood_COUNT_DONT_USE_THIS,

	/// <summary>
	/// Top items run from 400 to 407, so Max is 408.
	/// </summary>
	Antenna_Top = 400,
    Axe_Top,
    EasterEars_Top,
    JetEngine_Top, 
	PoliceLights_Top, 
	SharkFin_1_Top, 
	Surfboard_1_Top, 
	YellowFlashingLight_Top, 

	Max,
}
