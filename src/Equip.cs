/*
 * Loads one equipment record per id from the "DB - Equip" table on first request and keeps it in a
 * static cache. EquipInv reads its base stats, rarity, price and type from here on every access.
 * The blank id is built in code with zero stats and no material slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// "DB - Equip" の1行分(装備のカタログ)。IDごとにキャッシュする。
/// </summary>
public class Equip {

	/// <summary>
	/// 싱글톤
	/// </summary>
	private static Dictionary<int, Equip> __instance = new Dictionary<int, Equip>();
	/// <summary>
	/// The entry is added before loading because loading writes through __instance[i]. An id with
	/// no row stays cached with default fields, and materials stays null.
	/// </summary>
	public static Equip ID(int i)
	{
		if(!__instance.ContainsKey(i))
		{
			__instance.Add(i, new Equip());
			__instance[i].loading(i);
			return __instance[i];
		}
		else
			return __instance[i];
	}

	private Equip() {}

	/// <summary>
	/// データ読み込み
	/// </summary>
	public void loading(int i)
	{
		// 装備なし
		if(i == Const.EQUIP_BLANK_ID)
		{
			__instance[i]._id		= Const.EQUIP_BLANK_ID;
			__instance[i]._type		= 0;
			__instance[i]._name		= Const.EQUIP_BLANK_NAME;
			__instance[i]._rarity	= 0;
			__instance[i]._hp		= 0;
			__instance[i]._atk		= 0;
			__instance[i]._def		= 0;
			__instance[i]._fire		= 0;
			__instance[i]._ice		= 0;
			__instance[i]._light	= 0;
			__instance[i]._dark		= 0;
			__instance[i]._price	= 0;
			// An empty array means the blank equipment has zero material slots rather than a null
			// list.
			__instance[i]._materials	= new int[0];
		}
		else
		{
			DBcsvData data = CSVManager.instance.GetDBcsvData("DB - Equip");

			// The row must exist for id i. Each '+'-separated part of its materials column must
			// parse as an int, or int.Parse throws while the record loads.
			if(data != null && data.ColumnSize > i)
			{
				__instance[i]._id		= data.GetData2Int("id", i);
				__instance[i]._type		= data.GetData2Int("type", i);
				__instance[i]._name		= data.GetData("name", i);
				__instance[i]._rarity	= data.GetData2Int("rarity", i);
				__instance[i]._hp		= data.GetData2Int("hp", i);
				__instance[i]._atk		= data.GetData2Int("atk", i);
				__instance[i]._def		= data.GetData2Int("def", i);
				__instance[i]._fire		= data.GetData2Int("fire", i);
				__instance[i]._ice		= data.GetData2Int("ice", i);
				__instance[i]._light	= data.GetData2Int("light", i);
				__instance[i]._dark		= data.GetData2Int("dark", i);
				__instance[i]._price	= data.GetData2Int("price", i);
				// 素材枠ごとのアイテム種類(Const.ITEM_TYPE_*)を'+'でつなぐ。例: "0+1" は金属と植物
				__instance[i]._materials	= Array.ConvertAll<string, int>(data.GetData("materials", i).Split('+'), (value) => {return int.Parse(value);});
			}
		}
	}

	private int		_id;
	private int		_type;
	private string	_name;
	private int		_rarity;
	private int		_hp;
	private int		_atk;
	private int		_def;
	private int		_fire;
	private int		_ice;
	private int		_light;
	private int		_dark;
	private int		_price;
	private int[]	_materials;

	public	int		id		{ get { return _id; } }
	public	int		type	{ get { return _type; } }
	public	string	name	{ get { return _name; } }
	public	int		rarity	{ get { return _rarity; } }
	public	int		hp		{ get { return _hp; } }
	public	int		atk		{ get { return _atk; } }
	public	int		def		{ get { return _def; } }
	public	int		fire	{ get { return _fire; } }
	public	int		ice		{ get { return _ice; } }
	public	int		light	{ get { return _light; } }
	public	int		dark	{ get { return _dark; } }
	/// <summary>
	/// EquipInv.price returns this value unchanged.
	/// </summary>
	public	int		price	{ get { return _price; } }
	/// <summary>
	/// 素材枠の数と各枠のアイテム種類
	/// </summary>
	public	int[]	materials	{ get { return _materials; } }
}
