/*
 * Another empty Block subclass, with no fields, methods or overrides.
 */
namespace OBTETEC
{
public class SlotMachine : Block
{
}
}
