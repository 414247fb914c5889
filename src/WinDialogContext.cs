/*
 * Data handed to the win dialog. Chapter and Level are fixed once constructed. The other members
 * are settable: the float video ad, the first-pass and chapter-end flags, the large in-house image
 * ad, the collected clues and the level recorder. The constructor fills every member except
 * LevelRecorder, which stays null until assigned.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class WinDialogContext : DialogContext
{
     public int Chapter { get; private set; }
     public int Level { get; private set; }
     public FloatVideoAd FloatVideoAd { get; set; }
     public bool IsFirstPass { get; set; }
     public bool IsChapterEnd { get; set; }
     public InHouseAdLargeImg InHouseAdLargeImg { get; set; }

     public List<Clue> CollectClues { get; set; }
	public LevelRecorder LevelRecorder { get; set; }

	public WinDialogContext(int chapter, int level, FloatVideoAd floatVideoAd, bool isFirstPass,bool isChapterEnd, InHouseAdLargeImg inHouseAdLargeImg,List<Clue> collectClues) : base(null)
	{
		this.Chapter = chapter;
		this.Level = level;
		this.FloatVideoAd = floatVideoAd;
		this.IsFirstPass = isFirstPass;
		this.IsChapterEnd = isChapterEnd;
		this.InHouseAdLargeImg = inHouseAdLargeImg;
		this.CollectClues = collectClues;
	}
}
