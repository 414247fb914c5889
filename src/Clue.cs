/*
 * Describes one clue of a level, parsed from JSON, and picks which text and image to show. In
 * mini-game mode it switches to the answer text and image once ClueRecodeManager reports the clue
 * as analysed. Parsing a clue whose puzzleDialog is "None" marks it as analysed and saves it at
 * once.
 */
using UnityEngine;
using SimpleJSON;
///<summary>
/// 线索
///</summary>
public class Clue
{
	/// <summary>
	/// 关卡Id
	/// </summary>
	/// <value><see>LevelId</see></value>
	public int LevelId { get; private set; }
	/// <summary>
	/// 第多少个线索
	/// </summary>
	/// <value><see>Order</see></value>
	public int Order { get; private set; }

	/// <summary>
	/// 线索的图片
	/// </summary>
	/// <value>图片名称 Clues/{key}.png</value>
	public string Key { get; private set; }

	/// <summary>
	/// 解谜后图片
	/// </summary>
	public string KeyAnswer { get; private set; }

	/// <summary>
	/// 线索的文本
	/// </summary>
	public string Text { get; private set; }

	/// <summary>
	/// 解谜后达成
	/// </summary>
	public string TextAnswer { get; private set; }
	/// <summary>
	/// 当时是否有分析过
	/// </summary>
	public bool IsAnalysed { get; private set; }

	/// <summary>
	/// 玩这一关的前置剧情
	/// </summary>
	public string PuzzleDialog { get; private set; }

	/// <summary>
	/// 游戏引导
	/// </summary>
	public string GameGuide { get; private set; }
	
	public bool IsAnswer { get; private set; }

	public static Clue ParseClue(int levelId, JSONNode node)
	{
		var c = new Clue()
		{
			LevelId = levelId,
			Order = node["order"].AsInt,
			Key = node["key"],
			KeyAnswer = node["key_answer"],
			Text = node["text"],
			TextAnswer = node["text_answer"],
			PuzzleDialog = node["puzzleDialog"],
			GameGuide = node["game_guide"]			
		};

		// answer is true only for the number 1; an absent, non-numeric or any other value gives
		// false.
		bool answer = false;
		if(node["answer"] && node["answer"].IsNumber) {
			answer = node["answer"].AsInt == 1;
		}
		c.IsAnswer = answer;

		// A clue whose dialog is "None" is recorded as analysed while parsing; the record check
		// keeps it from being saved again on later parses.
		if ("None".Equals(c.PuzzleDialog) && !ClueRecodeManager.IsClueAnalysed(c))
		{
			c.SetAnalyse(true);
			ClueRecodeManager.Instance.SaveClueRecode(c);
		}
		return c;
	}
	public string GetText()
	{
		// Order of choice: the answer text in mini-game mode once the clue is analysed, then Text,
		// then the fixed placeholder.
		if (TestHelper.ShouldMiniGameMode() && !string.IsNullOrEmpty(TextAnswer) && ClueRecodeManager.IsClueAnalysed(this))
		{
			return TextAnswer;
		}
		if (!string.IsNullOrEmpty(Text))
		{
			return Text;
		}
		return "Emmm...";
	}

	public Sprite GetSprite(bool forceChecked = false)
	{
		// forceChecked shows the answer image in mini-game mode even before the clue is recorded
		// as analysed; with no KeyAnswer the Key image is used.
		if (TestHelper.ShouldMiniGameMode() && !string.IsNullOrEmpty(KeyAnswer) )
        {
            if(forceChecked || ClueRecodeManager.IsClueAnalysed(this))
            {
                return UnityUtil.LoadTexture2DToSprite($"Clues/{KeyAnswer}");
            }
        }
		return UnityUtil.LoadTexture2DToSprite($"Clues/{Key}");
	}

	public static Sprite GetSprite(string key)
	{
		return UnityUtil.LoadTexture2DToSprite($"Clues/{key}");
	}

	public void SetAnalyse(bool isAnalysed)
	{
		this.IsAnalysed = isAnalysed;
	}
}
