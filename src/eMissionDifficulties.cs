/// <summary>
/// Three difficulty levels valued 0 to 2, with Easy as the default value.
/// </summary>
public enum eMissionDifficulties
{
	Easy,
	Medium,
	Hard
};
