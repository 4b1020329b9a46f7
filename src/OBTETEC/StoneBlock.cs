/*
 * Subclasses Block without adding or overriding any member at all.
 */
namespace OBTETEC
{
public class StoneBlock : Block
{
}
}
