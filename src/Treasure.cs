/*
 * Caches treasure rewards per index, loading them from "DB - Treasure" row i or from the blank
 * constants on first request. The first lookup of any id also seeds the blank entry, and item and
 * equip resolve their stored ids through Item.ID and Equip.ID on each access.
 */
using UnityEngine;
using System.Collections.Generic;

public class Treasure {
	
	/// <summary>
	/// 생성자
	/// </summary>
	public Treasure() {}
	
	/// <summary>
	/// 싱글톤
	/// </summary>
	private static Dictionary<int, Treasure> __instance = new Dictionary<int, Treasure>();
	public static Treasure ID(int i)
	{
		// Seeding happens only while the cache is empty, so a first request for the blank id is
		// answered by the seeded entry.
		if(__instance.Count == 0)
		{
			__instance.Add(Const.TREASURE_BLANK_ID, new Treasure());
		    __instance[Const.TREASURE_BLANK_ID].loading(Const.TREASURE_BLANK_ID);
		}
		if(!__instance.ContainsKey(i))
		{
			__instance.Add(i, new Treasure());
			// loading assigns through __instance[i], so the entry has to exist before this call.
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}
	
	/// <summary>
	/// 데이터 테이블로 인벤토리에 넣어줌
	/// </summary>
	public void loading(int i)
	{
		// The blank treasure has every id and count at 0.
		if(i == Const.TREASURE_BLANK_ID)
        {
			__instance[i]._id = Const.TREASURE_BLANK_ID;
			__instance[i]._type = 0;
			__instance[i]._name = Const.TREASURE_BLANK_NAME;
            __instance[i]._caption = string.Empty;
            __instance[i]._itemId = 0;
            __instance[i]._equipId = 0;
            __instance[i]._num = 0;
            __instance[i]._rate = 0;
        }
        else
        {
			DBcsvData dBcsvData =  CSVManager.instance.GetDBcsvData("DB - Treasure");
			
			// With no table or too few rows the fields keep their defaults, so name and caption
			// stay null.
			if(dBcsvData!=null && dBcsvData.ColumnSize > i)
			{
				__instance[i]._id = dBcsvData.GetData2Int("id",i);
				__instance[i]._type = dBcsvData.GetData2Int("type",i);
				__instance[i]._name = dBcsvData.GetData("name",i);
				__instance[i]._caption = dBcsvData.GetData("caption",i);
                __instance[i]._itemId = dBcsvData.GetData2Int("item_id", i);
                __instance[i]._equipId = dBcsvData.GetData2Int("equip_id", i);
                __instance[i]._num = dBcsvData.GetData2Int("num", i);
                __instance[i]._rate = dBcsvData.GetData2Int("rate", i);				
            }
		}
	}
	
	/// <summary>
	/// 프로퍼티
	/// </summary>
	private int _id;
	private int _type;
	private string _name;
	private string _caption;
    private int _itemId;
    private int _equipId;
    private int _num;
    private int _rate;
	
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
	
    public Item item
    {
        // Looks up Item.ID with the stored id each time, including 0 for a blank treasure.
        get{return Item.ID(_itemId);}
    }
    public int itemId
    {
        get{return _itemId;}
    }
    public Equip equip
    {
        get{return Equip.ID(_equipId);}
    }
    public int equipId
    {
        get{return _equipId;}
    }
    
    public int num
    {
        get{return _num;}
    }
    public int rate
    {
        get{return _rate;}
    }
}
