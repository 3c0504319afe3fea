/*
 * Caches dialogue events per index, loaded from "DB - QuestFloorEvent" or the blank constants.
 * Talks are kept as '+'-separated pieces, each read back by getTalk as an integer and a text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestFloorEvent {

	/// <summary>
	/// 싱글톤
	/// </summary>
	public static Dictionary<int, QuestFloorEvent> __instance = new Dictionary<int, QuestFloorEvent>();
	public static QuestFloorEvent ID(int i)
	{
		
		// The very first lookup seeds the blank entry, so asking for the blank id first returns
		// that seeded entry without loading it twice.
		if(__instance.Count == 0)
		{
			__instance.Add(Const.QUEST_FLOOR_EVENT_BLANK_ID, new QuestFloorEvent());
		    __instance[Const.QUEST_FLOOR_EVENT_BLANK_ID].loading(Const.QUEST_FLOOR_EVENT_BLANK_ID);
		}
		
		if(!__instance.ContainsKey(i))
		{
			__instance.Add(i, new QuestFloorEvent());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}
	
	/// <summary>
	/// 인벤토리 생성자
	/// </summary>
	public QuestFloorEvent() {}
	
	/// <summary>
	/// 데이터 테이블로 인벤토리에 넣어줌
	/// </summary>
	public void loading(int i)
	{
		if(i == Const.QUEST_FLOOR_EVENT_BLANK_ID)
		{
			__instance[i]._id = Const.QUEST_FLOOR_EVENT_BLANK_ID;
			__instance[i]._type = 0;
			__instance[i]._name = Const.QUEST_FLOOR_EVENT_BLANK_NAME;
			__instance[i]._caption = string.Empty;
		}
		else
		{
			DBcsvData dBcsvData =  CSVManager.instance.GetDBcsvData("DB - QuestFloorEvent");
			
			if(dBcsvData!=null && dBcsvData.ColumnSize > i)
			{
				__instance[i]._id = dBcsvData.GetData2Int("id",i);
				__instance[i]._type = dBcsvData.GetData2Int("type",i);
				__instance[i]._name = dBcsvData.GetData("name",i);
				__instance[i]._caption = dBcsvData.GetData("caption",i);
				// The blank event sets no talks, leaving _talks null so talkLength reports 0.
				__instance[i]._talks = dBcsvData.GetData("talks",i).Split('+');
			}
		}
	}
	
	/// <summary>
	/// 인벤토리 프로퍼티
	/// </summary>
	private int _id;
	private int _type;
	private string _name;
	private string _caption;
	private string[] _talks;
	
	public int id
	{
		get{return _id;}
	}
	public int type
	{
		get{return _type;}
	}
	public string name
	{
		get{return _name;}
	}
	public string caption
	{
		get{return _caption;}
	}
	public object[] getTalk(int index)
	{
		object[] rTalk = new object[2];
		
		// A talk such as "2/Hello" yields {2, "Hello"}; index must be below talkLength, and text
		// after a second '/' is dropped.
		string[] iTalk = _talks[index].Split('/');
	
		rTalk[0] = int.Parse(iTalk[0]);
		rTalk[1] = iTalk[1];
		return rTalk;
	}
	public int talkLength
	{
		get{return _talks == null ? 0 : _talks.Length;}
	}
}
