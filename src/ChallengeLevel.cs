/// <summary>
/// Both values are fixed in the constructor.
/// </summary>
public class ChallengeLevel
{
	public readonly int DisplayedIndex;
	public readonly int LevelsToGo;

	public ChallengeLevel(int displayedIndex, int levelsToGo)
	{
		DisplayedIndex = displayedIndex;
		LevelsToGo = levelsToGo;
	}
}
