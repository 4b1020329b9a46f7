/*
 * Buyable shop tile that adds no behaviour of its own.
 */
using UnityEngine;

public class ShopRegularTile : ShopBuyableTile
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
