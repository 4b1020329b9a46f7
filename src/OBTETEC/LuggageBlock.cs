/*
 * An empty Block subclass: every member comes from Block unchanged.
 */
namespace OBTETEC
{
public class LuggageBlock : Block
{
}
}
