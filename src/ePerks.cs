/// <summary>
/// The default value 0 is CashBonus_1, not Nothing, which is -1.
/// </summary>
public enum ePerks
{
    Nothing = -1,
    
    CashBonus_1,
    ScoreBonus_1,
    PartBonus_1,
    ExtraLife_1
};
