/*
 * Holds an integer index, -1 until assigned, beside a cell GameObject.
 */
using UnityEngine;

public class InvitableItem
{
	public int InvitableFriendIndex = -1;
	public GameObject cellContainer;
}
