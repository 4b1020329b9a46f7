/*
 * Declares a Block subclass with an empty body and no overrides.
 */
namespace OBTETEC
{
public class Mouse : Block
{
}
}
