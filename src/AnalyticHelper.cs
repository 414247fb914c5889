/*
 * Builds and sends level analytics. A failed level sends two real-time events: the wrong and
 * hint-ad counts, then the list of unmatched answers. A finished level sends a real-time event and
 * a Firebase JSON event. At levels 10 and 30 it also sends a copy of the JSON under its own name.
 */
using System.Text;
using UnityEngine;

public class AnalyticHelper
{
	public static void LogDiffLeft(LevelInfo levelInfo, PictureAnswer[] pictureAnswers, int wrongCount, int watchHintAdCount)
	{
		// The payload is wrongCount@watchHintAdCount, so 3 wrong answers and 1 ad give "3@1".
		var str = string.Format("{0}@{1}", wrongCount, watchHintAdCount.ToString());
		var levelOrder = LevelManager.Instance.GetDisplayLevel();
		// Pads both numbers to three digits: display level 7 with id 42 gives "L007_042". Values
		// over 999 print all their digits.
		PlatformUtils.ReportRealTimeEvent("level_fail", string.Format("L{0:000}_{1:000}", levelOrder, levelInfo.Id), str);
		
		var sb = new StringBuilder();
		// Joins the 1-based indexes of unmatched answers with underscores. If answers 2 and 4 of
		// five remain, the value is "2_4". When every answer is matched, an empty string is sent.
		for (var index = 0; index < pictureAnswers.Length; ++index)
		{
			if (!pictureAnswers[index].Matched)
			{
				if (sb.Length > 0)
				{
					sb.Append("_");
				}
			
				sb.Append(index + 1);
			}
		}
		
		PlatformUtils.ReportRealTimeEvent("diff_left", string.Format("L{0:000}_{1:000}", levelOrder, levelInfo.Id), sb.ToString());
	}
	
	public static void LogLevelFinish(int levelOrder, int watchHintAdCount, int wrongCount, int totalTimeUsed, int id)
	{

		var str = string.Format("{0}@{1}@{2}", wrongCount, watchHintAdCount.ToString(), totalTimeUsed);
		PlatformUtils.ReportRealTimeEvent("level_finish", string.Format("L{0:000}_{1:000}", levelOrder, id), str);

		var jsonObject = new SimpleJSON.JSONObject();
		jsonObject.Add("wrong_count", wrongCount);
		jsonObject.Add("watch_video_count", watchHintAdCount);
		jsonObject.Add("total_time_used", totalTimeUsed);
		jsonObject.Add("retention_mode", PlatformUtils.GetRetentionTestMode());
		jsonObject.Add("level_info", string.Format("L{0:000}_{1:000}", levelOrder, id)); 
		FirebaseAnalyticsUtil.SendEvent("level_finish", jsonObject.ToString());

		// Only levels 10 and 30 send the extra copy. For any other levelOrder the key stays empty
		// and the send is skipped.
		var specLevelKey = "";
		if (levelOrder == 10)
		{
			specLevelKey = "level_finish_10";
		}
		else if (levelOrder == 30)
		{
			specLevelKey = "level_finish_30";
		}

		if (!string.IsNullOrEmpty(specLevelKey))
		{
			FirebaseAnalyticsUtil.SendEvent(specLevelKey, jsonObject.ToString());	
		}
	}
}
