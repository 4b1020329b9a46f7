/*
 * A plane block with no behaviour beyond the Block base.
 */
namespace OBTETEC
{
public class AirPlane : Block
{
}
}
