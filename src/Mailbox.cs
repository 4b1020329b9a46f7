using System.Collections;
using UnityEngine;

/// <summary>The mailbox: after the claim, deals its rewards one card at a time.</summary>
public class Mailbox : Rewarder
{
	protected override IEnumerator PreClaimAnimation()
	{
		yield return null;
	}

	protected override IEnumerator PostClaimAnimation()
	{
		for (int i = 0; i < GetRewardsLength(); i++)
		{
			SpawnReward(i);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
