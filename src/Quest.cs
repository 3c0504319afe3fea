/*
 * Caches one Quest per index, filled on first request from the blank constants or from row i of
 * the "DB - Quest" table. QuestInv multiplies time by the floor count for a run's end time and
 * calls getFloorId once per floor index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Quest
{
	/// <summary>
	/// 싱글톤
	/// </summary>
	public static Dictionary<int, Quest> __instance = new Dictionary<int, Quest>();
	public static Quest ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			// The entry has to exist before loading runs, because loading writes through
			// __instance[i] rather than this.
			__instance.Add(i, new Quest());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}
	
	/// <summary>
	/// 인벤토리 생성자
	/// </summary>
	private Quest() {}
	
	/// <summary>
	/// 데이터 테이블로 인벤토리에 넣어줌
	/// </summary>
	public void loading(int i)
	{
		
		// The blank quest maps floor index n to the single id n + 1, so getFloorId(2) returns 3.
		if(i == Const.QUEST_BLANK_ID)
		{
			__instance[i]._id = Const.QUEST_BLANK_ID;
			__instance[i]._type = 0;
			__instance[i]._name = Const.QUEST_BLANK_NAME;
			__instance[i]._caption = string.Empty;
			__instance[i]._maxFloor = Const.QUEST_BLANK_FLOOR_NUM;
			__instance[i]._time = 0;
			
			for( int ii = 0; ii < Const.QUEST_FLOOR_MAX; ii++)
				__instance[i]._questFloorIds.Add(ii, new int[]{ii+1});
		}
		else	
		{
			DBcsvData dBcsvData =  CSVManager.instance.GetDBcsvData("DB - Quest");
			
			// With no table or too few rows the fields keep their defaults and no floor ids are
			// stored.
			if(dBcsvData!=null && dBcsvData.ColumnSize > i)
			{
				__instance[i]._id = dBcsvData.GetData2Int("id",i);
				__instance[i]._type = dBcsvData.GetData2Int("type",i);
				__instance[i]._name = dBcsvData.GetData("name",i);
				__instance[i]._caption = dBcsvData.GetData("caption",i);
				__instance[i]._maxFloor = dBcsvData.GetData2Int("max_floor",i);
				__instance[i]._time = dBcsvData.GetData2Int("time",i);
				
				for( int ii = 0; ii < Const.QUEST_FLOOR_MAX; ii++)
				{
					string dKey = "f" + ii.ToString() ;
					// A cell such as "4+9+12" becomes {4, 9, 12}; int.Parse throws on any part
					// that is not a number.
					int[] floors = Array.ConvertAll<string, int>(dBcsvData.GetData(dKey, i).Split('+'), (value) => {return int.Parse(value);});
					__instance[i]._questFloorIds.Add(ii, floors);
				}	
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
	private int _maxFloor;
	private int _time;
	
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
	public int maxFloor
	{
		get{return _maxFloor;}
	}
	public int time
	{
		get{return _time;}
	}
	
	/// <summary>
	/// 세부 층수 관련
	/// </summary>
	private Dictionary<int, int[]> _questFloorIds = new Dictionary<int, int[]>();
	
	public int getFloorId(int num)
	{
		if(_questFloorIds.Count == 0) return 0;
		// Ordering by fresh Guids shuffles the ids, so the first is a random pick from that
		// floor's list; num must be a stored floor index, and an unloaded quest returns 0.
		int[] rIdxes = _questFloorIds[num].OrderBy(i => System.Guid.NewGuid()).ToArray();
		return rIdxes[0];
	}
}
