/// <summary>
/// Screens valued 0 to 7, with Splash as the default; Invalid is -1.
/// </summary>
public enum eGameState
{
	Invalid = -1,
    Splash = 0,
	MainMenu = 1,
	Garage = 2,
	Customization = 3,
	SpecialOffer = 4,
	GameModeSelection = 5,
	MapSelection = 6,
	Ingame = 7,
}
