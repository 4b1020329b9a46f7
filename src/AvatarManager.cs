/*
 * Places an avatar for each friend that NetworkManager reports on the map, except the local user,
 * while this component is enabled. Each avatar is kept in FriendData.avatar and parented under
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarManager : MonoBehaviour
{
	public List<GameObject> avatars = new List<GameObject>();

	void OnEnable()
	{
		NetworkManager.OnFriendOnMapLoaded += CreateAvatar;
	}

	void OnDisable()
	{
		NetworkManager.OnFriendOnMapLoaded -= CreateAvatar;
	}

	void CreateAvatar(FriendData friendData)
	{
		if(friendData.userID == NetworkManager.UserID)
		{
			return;
		}
		GameObject avatar = friendData.avatar;
		// A friend whose data already holds an avatar is not given a new one; only its data is
		// refreshed.
		if (avatar == null)
		{
			avatar = Instantiate(Resources.Load("Prefabs/FriendAvatar")) as GameObject;
			avatars.Add(avatar);
			friendData.avatar = avatar;
			avatar.transform.SetParent(transform);
		}
		avatar.GetComponent<FriendAvatar>().FriendData = friendData;
	}
}
