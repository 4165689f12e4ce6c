/// <summary>
/// Count is 2, the number of offers; Invalid sits at -1.
/// </summary>
public enum eSpecialOffer
{
	Invalid = -1,
	SmallOffer,
	LargeOffer,
	Count,
};
