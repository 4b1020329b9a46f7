/*
 * A dynamite block with no behaviour beyond the Block base.
 */
namespace OBTETEC
{
public class Dynamite : Block
{
}
}
