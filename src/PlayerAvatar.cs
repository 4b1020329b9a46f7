/*
 * Shows the player's profile picture from InitScript.profilePic in an Image, refreshing it when
 * NetworkManager reports that the picture has loaded. On logout it clears the stored picture but
 * leaves the shown sprite.
 */
using UnityEngine.UI;

public class PlayerAvatar : UnityEngine.MonoBehaviour, IAvatarLoader
{
	public Image image;

	void OnEnable()
	{
		NetworkManager.OnPlayerPictureLoaded += ShowPicture;
		NetworkManager.OnFBLogoutEvent += Logout;
		if (InitScript.profilePic != null && image.sprite != InitScript.profilePic)
		{
			image.sprite = InitScript.profilePic;
		}
	}

	void OnDisable()
	{
		NetworkManager.OnPlayerPictureLoaded -= ShowPicture;
		NetworkManager.OnFBLogoutEvent -= Logout;
	}

	public void ShowPicture()
	{
		image.sprite = InitScript.profilePic;
	}

	private void Logout()
	{
		InitScript.profilePic = null;
	}
}
