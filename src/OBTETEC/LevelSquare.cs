namespace OBTETEC
{
/// <summary>One cell of a level file: { "type": "Bowl3_Yellow", "effect": "Bubble", "param": 5 }.</summary>
public class LevelSquare
{
	[Newtonsoft.Json.JsonProperty("type")] public BlockType BlockType { get; set; }
	public BlockEffect Effect { get; set; }
	[Newtonsoft.Json.JsonProperty("param")] public int IntParam { get; set; }
}
}
