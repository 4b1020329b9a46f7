/*
 * Base for menus that describe the open level. It reads the level file from Resources and writes
 * the moves, then the colour goals and then the toy goals, into one text.
 */
using System.Linq;
using Newtonsoft.Json;
using OBTETEC;
using UnityEngine;
using UnityEngine.UI;

public class MenuObjectives : Menu
{
	public GameObject[] Stars;
	[SerializeField] private Text m_Objectives;

	// Shows the open level's moves and goals, e.g. "25 moves: 20 Red, 3 Toy1".
	protected void InitObjectives()
	{
		LevelData data = JsonConvert.DeserializeObject<LevelData>(Resources.Load<TextAsset>("Levels/Level" + GameData.GetOpenLevel()).text);
		m_Objectives.text = data.Moves + " moves: " + string.Join(", ",
			data.Goals.Select(g => g.Value + " " + g.Key).Concat(data.ToyGoals.Select(g => g.Value + " " + g.Key)));
	}
}
