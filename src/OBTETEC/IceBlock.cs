/*
 * Adds no members to Block; only the subclass type itself differs.
 */
namespace OBTETEC
{
public class IceBlock : Block
{
}
}
