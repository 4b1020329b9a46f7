/*
 * Pays the invite-friends coin reward through InitScript, and Awake publishes the static instance.
 */
using UnityEngine;

public class InviteFriendsGift : MonoBehaviour
{
	public static InviteFriendsGift Instance;

	[SerializeField] private int m_Coins = 50;

	private void Awake()
	{
		Instance = this;
	}

	public void OnRewardSuccess()
	{
		InitScript.Instance.AddCoins(ItemSource.inviteFriendsReward, m_Coins);
	}
}
