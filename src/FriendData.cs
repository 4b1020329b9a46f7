/*
 * A friend for the map: id, name, level, picture URL and avatar object.
 */
using UnityEngine;

public class FriendData
{
	public string userID;
	public string name;
	public int level;
	public string pictureURL;

	public GameObject avatar { get; set; }
}
