/*
 * A shop tile with a main button; ShopBuyableTile builds on it.
 */
using UnityEngine.UI;

public class ShopInteractableTile : ShopTile
{
	public Button MainActionButton;
}
