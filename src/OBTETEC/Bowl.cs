/*
 * A bowl block that adds nothing to TieredBlock.
 */
namespace OBTETEC
{
public class Bowl : TieredBlock
{
}
}
