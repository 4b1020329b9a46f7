using System.Collections.Generic;

namespace OBTETEC
{
/// <summary>What one move set off: a link for each wave of blocks it removed.</summary>
public class TriggerContext
{
	public List<TriggerChainLink> chainLinks = new List<TriggerChainLink>();
}
}
