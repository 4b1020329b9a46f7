/// <summary>
/// Player log-in: silently or with a Facebook token, plus renaming and checking whether a PlayFab
/// id is the player's.
/// </summary>
public interface ILoginManager
{
	void SilentLogin(string titleId);
	void LoginWithFB(string accessToken, string titleId);
	void UpdateName(string userName);
	bool IsYou(string playFabId);
}
