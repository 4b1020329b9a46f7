/*
 * A coloured bowl block that adds nothing to TieredBlock.
 */
namespace OBTETEC
{
public class ColorBowl : TieredBlock
{
}
}
