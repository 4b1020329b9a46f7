/*
 * A Block subclass that inherits everything and declares nothing new.
 */
namespace OBTETEC
{
public class Tin : Block
{
}
}
