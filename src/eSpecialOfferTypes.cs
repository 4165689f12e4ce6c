/// <summary>
/// Seven offer kinds valued 0 to 6, with Cars as the default value.
/// </summary>
public enum eSpecialOfferTypes
{
	Cars,
	Maps,
	PaintJobs,
	Rims,
	CustomItems,
	PremiumCarPack_1,
	HalfPrices,
}
