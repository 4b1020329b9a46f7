/*
 * Overlays a block can carry, turned into sprites and goals by name.
 */
namespace OBTETEC
{
public enum BlockEffect { None, Bubble, Pumpkin1, Cage }
}
