/*
 * A Block kind that adds nothing; all of its behaviour is Block's.
 */
namespace OBTETEC
{
public class NormalBlock : Block
{
}
}
