/*
 * Shows a friend's name and level and loads the picture, downloading again only when the URL
 * differs from the one last set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendAvatar : MonoBehaviour
{
	[SerializeField] private Image m_Picture;
	[SerializeField] private Text m_Name;
	[SerializeField] private Text m_Level;

	private string m_PictureURL;

	public FriendData FriendData
	{
		set
		{
			gameObject.name = "FriendAvatar " + value.userID;
			m_Name.text = value.name;
			m_Level.text = value.level.ToString();
			// A null URL on the first set equals the starting null, so no download starts.
			if (value.pictureURL != m_PictureURL)
			{
				m_PictureURL = value.pictureURL;
				StartCoroutine(FacebookManager.LoadPicture(m_PictureURL, sprite => m_Picture.sprite = sprite));
			}
		}
	}
}
