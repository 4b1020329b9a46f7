/*
 * A cannister block that adds nothing to TieredBlock.
 */
namespace OBTETEC
{
public class Cannister : TieredBlock
{
}
}
