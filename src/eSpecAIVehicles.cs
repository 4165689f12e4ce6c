/// <summary>
/// Three special AI vehicle kinds valued 0 to 2, with CrossCars as the default.
/// </summary>
public enum eSpecAIVehicles
{
    CrossCars,
    Train,
    OfficialCars,
};
