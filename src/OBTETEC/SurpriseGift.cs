/*
 * An empty Block subclass; nothing here changes what Block does.
 */
namespace OBTETEC
{
public class SurpriseGift : Block
{
}
}
