/*
 * Adds no members to Block; the class body is empty.
 */
namespace OBTETEC
{
public class TikkiMask : Block
{
}
}
