/*
 * Three final actions: Collect, PopBubbleAndCollect and Destroy.
 */
namespace OBTETEC
{
public enum EFinalAction { Collect, PopBubbleAndCollect, Destroy }
}
