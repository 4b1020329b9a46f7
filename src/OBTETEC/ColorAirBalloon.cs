/*
 * A coloured balloon block with only the Block base behaviour.
 */
namespace OBTETEC
{
public class ColorAirBalloon : Block
{
}
}
