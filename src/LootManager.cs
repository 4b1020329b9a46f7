/*
 * Builds chest contents from three injected rarity pools and a charm list. GetRewardsFromPool
 * rolls all slots but the last from a rarity chosen at random, skipping names already in the
 * chest. The last slot goes to RollForDuplicate, which prefers an unlocked charm that isn't at max
 * level and falls back to a normal roll. GetDupesReward fills every slot that way, with the count
 * forced to one.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LootManager
{
    [Inject(Id = Rarity.Common)]
    private readonly Loot[] _commonPool;
    [Inject(Id = Rarity.Rare)]
    private readonly Loot[] _rarePool;
    [Inject(Id = Rarity.Epic)]
    private readonly Loot[] _epicPool;

    [Inject]
    private readonly List<OBTETEC.Charms.Charm> _charmPool;

    public void TestDuplicates()
    {
        for(int i = 0; i < 10000; i++)
        {
            // Rolls a chest 10000 times, and pauses and logs the iteration whenever two loots
            // share a name.
            Loot[] loots = GetRewardsFromPool(3);
            string[] distinctArray = loots.Select(x => x.GetName()).Distinct().ToArray();

            if(loots.Length != distinctArray.Length)
            {
                Debug.Break();
                Debug.LogError(i);
            }
        }
        Debug.Log("complete");
    }

    public Loot[] GetRewardsFromPool(int count)
    {
        Loot[] loots = new Loot[count];

        // Stops one short because the last slot is filled separately below. A count of 1 therefore
        // skips this loop and yields only the duplicate roll.
        for(int i = 0; i < count - 1; i++)
        {
            loots[i] = Roll(loots);
        }

        if(count > 0)
        {
            loots[count - 1] = RollForDuplicate(loots);
        }

        return loots;
    }

    public Loot[] GetDupesReward(int count)
    {
        Loot[] loots = new Loot[count];
        for(int i = 0; i < count; i++)
        {
            // The Roll fallback returns a pool instance, so Copy keeps the Count change below from
            // touching the shared pool entry.
            loots[i] = RollForDuplicate(loots).Copy();
            // Overrides the count of the copy so each duplicate reward grants exactly one.
            loots[i].Count = 1;
        }
        return loots;
    }

    private Loot Roll(Loot[] previous)
    {
        float roll = UnityEngine.Random.value;
        // Thresholds give 10% epic (0.9 and up), 25% rare (0.65 to 0.9) and 65% common. For
        // example, 0.7 picks the rare pool.
        Loot[] pool = roll >= 0.9f ? _epicPool : (roll >= 0.65f ? _rarePool : _commonPool);

        HashSet<string> alreadyReceivedInThisChest = new HashSet<string>(previous.Where(x => x != null).Select(x => x.GetName()));
        // Names already rolled into this chest are excluded, which keeps a chest's normal rolls
        // distinct by name.
        Loot[] underPickingProbabilityPool = pool.Where(x => x.IsEligible() && !alreadyReceivedInThisChest.Contains(x.GetName())).ToArray();

        return underPickingProbabilityPool.ElementAt(UnityEngine.Random.Range(0, underPickingProbabilityPool.Length));
    }

    private Loot RollForDuplicate(Loot[] previous)
    {
        float[] tresholds = new[] { 0.65f, 0.9f, Mathf.Infinity };
        int[] count = new[] { 1, 2, 2 };

        float r = UnityEngine.Random.value;
        // FindIndex picks the first threshold at or above r. For example, r = 0.5 gives index 0
        // and one duplicate, and r = 0.95 reaches Infinity and gives two.
        int matchingIndex = Array.FindIndex(tresholds, x => x >= r);
        int dupesCount = count[matchingIndex];

        int lastLevel = GameData.GetLastUnlockedLevelClamped();
        // A charm qualifies only if it is unlocked at the player's last unlocked level and can
        // still gain levels.
        var eligibleCharmsFromPool = _charmPool.Where(x => x.IsUnlockedIfPlayerReached(lastLevel) && !x.IsMaxLevel()).ToList();
        if (eligibleCharmsFromPool.Count > 0)
        {
            int charmIndex = UnityEngine.Random.Range(0, eligibleCharmsFromPool.Count);

            OBTETEC.Charms.Charm charm = eligibleCharmsFromPool[charmIndex];
            return new CharmLoot()
            {
                InnerCharm = charm,
                Count = dupesCount
            };
        }
        else
        {
            return Roll(previous);
        }
    }

    private string TsvToJson(string tsv)
    {
        // The first line holds the column headers. Every later line becomes a JSON object mapping
        // each header to the field in the same column.
        string[] lines = tsv.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        string[] headers = lines[0].Split('\t');

        JSONObject array = new JSONObject(JSONObject.Type.ARRAY);
        for(int i = 1; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split('\t');
            JSONObject data = new JSONObject();
            for(int j = 0; j < headers.Length; j++)
            {
                data.AddField(headers[j], fields[j]);
            }
            array.Add(data);
        }

        return array.ToString();
    }
}
