/*
 * Declares an empty Block subclass; Block supplies all of its members.
 */
namespace OBTETEC
{
public class ToyBlock : Block
{
}
}
