/*
 * Describes a generated level as two image URLs plus, for each answer item, a list of positions.
 * Parse reads one level and ParseList a whole list from the same JSON shape (imgUrl1, imgUrl2 and
 * ext[].pos as [x, y] pairs); ConvertToJson writes that shape back, and GenerateAnswers turns one
 * position per item into PictureAnswers.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class LevelResConfig
{
	public string LevelId { get; set; }

	public List<string> Pictures { get;  set; }
	public List<LevelItemPos> ItemsPos { get;  set; }
	public Texture[] Textures { get; set; }

	public LevelResConfig ()
	{
		// Two slots; the object initializers in Parse and ParseList also run this constructor,
		// then replace Pictures and ItemsPos.
		Textures=new Texture[2];
		Pictures = new List<string> ();
		ItemsPos = new List<LevelItemPos> ();

	}

	public static LevelResConfig Parse (JSONNode node)
	{
		var urls = new List<string> ();
		urls.Add ((string)node ["imgUrl1"]);
		urls.Add ((string)node ["imgUrl2"]);
		JSONArray lists = node ["ext"].AsArray;
		// A level without an ext array yields null instead of a level with no items.
		if (lists == null) {
			return null;
		}
		var posList = new List<LevelItemPos> ();
		for (var i = 0; i < lists.Count; i++) {
			JSONArray posLists = lists [i] ["pos"].AsArray;
			Vector2[] pos = new Vector2[posLists.Count];
			for (var j = 0; j < posLists.Count; j++) {
				JSONArray p = posLists [j].AsArray;
				float x = p [0].AsFloat;
				float y = p [1].AsFloat;
				var v = new Vector2 (x, y);
				pos [j] = v;
			}
			var posItem = new LevelItemPos () { Pos = pos };
			posList.Add (posItem);
		}
		return new LevelResConfig{ Pictures=urls, ItemsPos = posList };
	}

	public static List<LevelResConfig> ParseList (JSONNode nodeList)
	{
		var configList = new List<LevelResConfig> ();
		JSONArray list = nodeList ["lists"].AsArray;
		for (var i = 0; i < list.Count; i++) {
			JSONNode node = list [i];
			string levelId = (string)node ["id"];
			var urls = new List<string> ();
			urls.Add ((string)node ["imgUrl1"]);
			urls.Add ((string)node ["imgUrl2"]);
			JSONArray lists = node ["ext"].AsArray;
			// One level without ext makes the whole list null, dropping levels already parsed.
			if (lists == null) {
				return null;
			}
			var posList = new List<LevelItemPos> ();
			for (var m = 0; m < lists.Count; m++) {
				JSONArray posLists = lists [m] ["pos"].AsArray;
				Vector2[] pos = new Vector2[posLists.Count];
				for (var j = 0; j < posLists.Count; j++) {
					JSONArray p = posLists [j].AsArray;
					float x = p [0].AsFloat;
					float y = p [1].AsFloat;
					var v = new Vector2 (x, y);
					pos [j] = v;
				}
				var posItem = new LevelItemPos () { Pos = pos };
				posList.Add (posItem);
			}
			var result = new LevelResConfig{ LevelId = levelId,Pictures = urls, ItemsPos = posList };
			configList.Add (result);
		}
		return configList;
	}

	public static JSONNode ConvertToJson (LevelResConfig levelResConfig)
	{
		JSONNode data = new JSONObject ();
		// Pictures needs at least two entries.
		data.Add ("imgUrl1", levelResConfig.Pictures [0]);
		data.Add ("imgUrl2", levelResConfig.Pictures [1]);
		if (levelResConfig.ItemsPos != null) {
			var ext = new JSONArray ();
			foreach (LevelItemPos item in levelResConfig.ItemsPos) {
				if (item == null)
					continue;
				JSONNode ext1 = new JSONObject ();
				var posArray = new JSONArray ();
				foreach (Vector2 pos in item.Pos) {
					// Coordinates are stored as strings with two decimals, e.g. 12.5 becomes
					// "12.50"; AsFloat in Parse reads them back.
					JSONArray jp = new JSONArray () { pos.x.ToString ("f2"), pos.y.ToString ("f2") };
					posArray.Add (jp);
				}
				ext1.Add ("pos", posArray);
				ext.Add (ext1);
			}
			data.Add ("ext", ext);
		}
		return data;
	}

	public PictureAnswer[] GenerateAnswers(int type)
	{
		var answers = new PictureAnswer[ItemsPos.Count];
		for (var i = 0; i < ItemsPos.Count; i++) {
			// type picks the same slot from every item: with type 1, answer i is built from
			// ItemsPos[i].Pos[1] and index i, so every item's Pos must have that slot.
			var pos = ItemsPos [i].Pos [type];
			answers [i] = new PictureAnswer (pos, i);
		}
		return answers;
	}

}
