/*
 * A coloured catnip block with only the Block base behaviour.
 */
namespace OBTETEC
{
public class ColorCatnip : Block
{
}
}
