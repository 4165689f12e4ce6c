/// <summary>
/// The enum names as CarElement class names and also used as Unlocking criterias.
/// </summary>
public enum eCarClass
{
    /// <summary>
    /// Values follow declaration order from 0, so inserting a member shifts later ones.
    /// </summary>
    First,
    Second,
    Third,
    Fourth
}
