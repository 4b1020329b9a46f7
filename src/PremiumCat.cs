/// <summary>
/// The premium cats; PremiumCatManager uses each member's number as its sprite index.
/// </summary>
public enum PremiumCat
{
	Halloween,
	Welcome
}
