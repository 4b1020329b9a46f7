/*
 * Interactable tile type used for the rewarded video ad offer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopVideoAdTile : ShopInteractableTile
{
}
