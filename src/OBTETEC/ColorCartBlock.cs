/*
 * A coloured cart block with only the Block base behaviour.
 */
namespace OBTETEC
{
public class ColorCartBlock : Block
{
}
}
