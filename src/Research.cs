/*
 * Caches one Research per index, filled from "DB - Research" row i or from blank constants on
 * first request. ResearchInv reads it for coin values and bonus items, turning the -1 from
 * getBonusItemId into a null Item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Research {
	/// <summary>
	/// 싱글톤
	/// </summary>
	public static Dictionary<int, Research> __instance = new Dictionary<int, Research>();
	public static Research ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			__instance.Add(i, new Research());
			// Added first since loading writes through __instance[i].
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}
	
	/// <summary>
	/// 인벤토리 생성자
	/// </summary>
	private Research() {}
	
	/// <summary>
	/// 데이터 테이블로 인벤토리에 넣어줌
	/// </summary>
	public void loading(int i)
	{
		
		if(i == Const.RESEARCH_BLANK_ID)
		{
			__instance[i]._id = Const.RESEARCH_BLANK_ID;
			__instance[i]._type = 0;
			__instance[i]._name = string.Empty;
			__instance[i]._caption = string.Empty;
			// The blank entry still has a base coin of 3, and an empty bonus list.
			__instance[i]._baseCoin = 3;
			__instance[i]._levelCoin = 0;
			__instance[i]._bonusItemIds = new int[0];
		}
		else	
		{
			DBcsvData dBcsvData =  CSVManager.instance.GetDBcsvData("DB - Research");
			
			if(dBcsvData!=null && dBcsvData.ColumnSize > i)
			{
				__instance[i]._id = dBcsvData.GetData2Int("id",i);
				__instance[i]._type = dBcsvData.GetData2Int("type",i);
				__instance[i]._name = dBcsvData.GetData("name",i);
				__instance[i]._caption = dBcsvData.GetData("caption",i);
				__instance[i]._baseCoin = dBcsvData.GetData2Int("base_coin",i);
				__instance[i]._levelCoin = dBcsvData.GetData2Int("level_coin",i);
				
				// bonus_item is '+'-separated, one id per position of Const.RESEARCH_COMBO_BONUS.
				__instance[i]._bonusItemIds = Array.ConvertAll<string, int>(dBcsvData.GetData("bonus_item",i).Split('+'), (value) => {return int.Parse(value);}) ;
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
	private int _baseCoin;
	private int _levelCoin;
	private int[] _bonusItemIds;
	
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
	public int baseCoin
	{
		get{return _baseCoin;}
	}
	public int levelCoin
	{
		get{return _levelCoin;}
	}
	
	public int getBonusItemId(int combo)
	{
		// The combo's position in the bonus table selects the id at the same position: if the
		// table were {3, 5, 10} and the cell "11+12+13", combo 5 gives 12; an unlisted combo gives
		// -1.
		int idx = Array.IndexOf(Const.RESEARCH_COMBO_BONUS, combo);
		return (idx != -1) ? _bonusItemIds[idx] : -1;
	}
}
