/*
 * One weighted block type in a BlockGroup; its parameter comes from JSON "param".
 */
namespace OBTETEC
{
public class BlockGroupElement
{
	public BlockType Type { get; set; }
	public int Weight { get; set; }
	public int RealTimeWeight { get; set; }
	[Newtonsoft.Json.JsonProperty("param")] public int BlockIntParameter { get; set; }
}
}
