/// <summary>The star chest's info popup, shown while the star bar is not full.</summary>
public class StarChestPopupView : Menu
{
}
