/*
 * A cart block with no behaviour beyond the Block base.
 */
namespace OBTETEC
{
public class CartBlock : Block
{
}
}
