/*
 * A coloured slot machine block with only the Block base behaviour.
 */
namespace OBTETEC
{
public class ColorSlotMachine : Block
{
}
}
