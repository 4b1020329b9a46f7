/*
 * Lists the friends in InviteFriendsManager as rows and sends invitations to the checked ones.
 * Each row's active Check child is its only selection state. Rows map to friends by index, so
 * Update and Invite find each row's data through InvitableFriendIndex. Update runs every frame and
 * sets each row's picture.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsWindow : Menu
{
	[SerializeField] private Transform m_Content;
	[SerializeField] private GameObject m_Row;
	[SerializeField] private Sprite m_Silhouette;
	[SerializeField] private Button m_InviteButton;

	private readonly List<InvitableItem> m_Items = new List<InvitableItem>();

	protected override void Awake()
	{
		base.Awake();
		m_InviteButton.onClick.AddListener(Invite);
	}

	// One row a friend; a tap on a row selects or deselects it.
	public void Init()
	{
		// The old rows are destroyed before rebuilding, so a repeated Init does not leave
		// duplicate rows or stale indices.
		foreach (InvitableItem item in m_Items)
		{
			Destroy(item.cellContainer);
		}
		m_Items.Clear();
		List<InvitableFriendData> friends = InviteFriendsManager.Instance.invitableFriendsData;
		for (int i = 0; i < friends.Count; i++)
		{
			GameObject row = Instantiate(m_Row, m_Content);
			row.name = "Friend" + i;
			row.SetActive(true);
			row.transform.Find("Name").GetComponent<Text>().text = friends[i].name;
			GameObject check = row.transform.Find("Check").gameObject;
			check.SetActive(false);
			row.GetComponent<Button>().onClick.AddListener(() => check.SetActive(!check.activeSelf));
			m_Items.Add(new InvitableItem { InvitableFriendIndex = i, cellContainer = row });
		}
		// Called directly so that pictures already loaded show at once, without waiting a frame.
		Update();
	}

	// Pictures still loading after Init show up as they arrive.
	private void Update()
	{
		List<InvitableFriendData> friends = InviteFriendsManager.Instance.invitableFriendsData;
		// The index bound skips rows whose friend is no longer in a list that shrank after Init. A
		// missing or silhouette picture falls back to m_Silhouette.
		foreach (InvitableItem item in m_Items.Where(it => it.InvitableFriendIndex < friends.Count))
		{
			InvitableFriendData friend = friends[item.InvitableFriendIndex];
			item.cellContainer.transform.Find("Picture").GetComponent<Image>().sprite =
				friend.isPictureSilhouette || friend.sprite == null ? m_Silhouette : friend.sprite;
		}
	}

	private void Invite()
	{
		List<InvitableFriendData> friends = InviteFriendsManager.Instance.invitableFriendsData;
		// Only checked rows whose index is still inside the friend list send their invite token.
		InviteFriendsManager.Instance.SendInvitations(m_Items
			.Where(it => it.cellContainer.transform.Find("Check").gameObject.activeSelf && it.InvitableFriendIndex < friends.Count)
			.Select(it => friends[it.InvitableFriendIndex].inviteTokenID).ToList());
	}
}
