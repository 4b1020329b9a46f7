/*
 * A catnip block with no behaviour beyond the Block base.
 */
namespace OBTETEC
{
public class Catnip : Block
{
}
}
