// A featured offer: first in the shop outside play, left out in play; its purchase is routed by product id.
public class SpecialOfferTileData : ShopTileData
{
}
