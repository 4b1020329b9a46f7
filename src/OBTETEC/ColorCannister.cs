/*
 * A coloured cannister block that adds nothing to TieredBlock.
 */
namespace OBTETEC
{
public class ColorCannister : TieredBlock
{
}
}
