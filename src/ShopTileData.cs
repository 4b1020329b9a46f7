/*
 * One catalogue tile as read from the shop JSON. Its Conditions may hold any ShopCondition
 * subtype, bound by ShopHelper through "$type".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ShopTileData
{
	public int Id;
	public string ProductId;
	public string Prefab;
	public int Priority;
	public List<RewardStack> Items = new List<RewardStack>();
	[DropdownSubtypesOf(typeof(ShopCondition))]
	public List<ShopCondition> Conditions = new List<ShopCondition>();
	public string AlternativeProductIdUsedForPricing;

	/// <summary>
	/// These fields are ignored by the JSON reader and are set after loading.
	/// </summary>
	[JsonIgnore] public string LocalizedPrice;
	[JsonIgnore] public float Price;
	[JsonIgnore] public string AlternativeProductLocalizedPrice;
	[JsonIgnore] public bool ShownInMenu { get; set; }
}
