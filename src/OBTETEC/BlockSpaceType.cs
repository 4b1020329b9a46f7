/*
 * Kinds of board cell; Board refill fills only Normal ones.
 */
namespace OBTETEC
{
public enum BlockSpaceType { Normal, Ghost, Blocking }
}
