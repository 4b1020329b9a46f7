/*
 * A balloon block with no behaviour beyond the Block base.
 */
namespace OBTETEC
{
public class AirBalloon : Block
{
}
}
