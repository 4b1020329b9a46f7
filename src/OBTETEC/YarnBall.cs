/*
 * An empty Block subclass with no members of its own.
 */
namespace OBTETEC
{
public class YarnBall : Block
{
}
}
