/*
 * The parsed catalogue; ShopHelper passes it on only when tiles is non-null.
 */
using System.Collections.Generic;

public class ShopContents
{
	public List<ShopTileData> tiles;
}
