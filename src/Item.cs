/*
 * Keeps one cached Item per id, built on first request from the "DB - Item" CSV table. ID(i) seeds
 * the cache with the blank item the first time it runs, then creates and fills the entry for i if
 * it is missing, so each CSV row is read at most once per id. loading must run after the new
 * object is stored under key i, because it writes through __instance[i] rather than this. The
 * read-only properties expose the loaded values.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item {

    private int		_id;
    private	int		_type;
    private	string	_name;
    private	string	_caption;
    private int		_hp;
    private	int		_atk;
    private	int		_def;
    private	int		_fire;
    private	int		_ice;
    private	int		_light;
    private	int		_dark;
    private	int		_weight;
    private	int		_pick;
    private	int		_infect;
    private int		_rarity;
    private int		_price;

    //----------------
    //初期化
    private Item(){}

    /// <summary>
    /// Maps an id, which is also the CSV row index, to its loaded Item; it is public and static, so
    /// an entry added here is what every later lookup of that id returns.
    /// </summary>
    public static	Dictionary<int, Item>	__instance = new Dictionary<int,Item>();

    /// <summary>
    /// Example: a first call ID(3) on an empty cache adds the blank id, then id 3, and returns the
    /// entry for 3; ID(3) again returns that same object without reading the CSV. A request for the
    /// blank id itself is served by the seeding step.
    /// </summary>
    public static Item ID(int i){
        if(__instance.Count == 0){
            __instance.Add(Const.ITEM_BLANK_ID,	new Item());
            __instance[Const.ITEM_BLANK_ID].loading(Const.ITEM_BLANK_ID);
        }
        if(!__instance.ContainsKey(i)){
            __instance.Add(i,	new Item());
            __instance[i].loading(i);
            return __instance[i];
        }else{
            return __instance[i];
        }
    }

    //----------------
    //各値
    public	int		id		{ get { return _id; } }
    public	int		type	{ get { return _type; } }
    public	string	name	{ get { return _name; } }
    public	string	caption	{ get { return _caption; } }
    public	int		rarity	{ get { return _rarity; } }
    public	int		hp		{ get { return _hp; } }
    public	int		atk		{ get { return _atk; } }
    public	int		def		{ get { return _def; } }
    public	int		fire	{ get { return _fire; } }
    public	int		ice		{ get { return _ice; } }
    public	int		light	{ get { return _light; } }
    public	int		dark	{ get { return _dark; } }
    public	int		weight	{ get { return _weight; } }
    public	int		pick	{ get { return _pick; } }
    public	int		infect	{ get { return _infect; } }
    public	int		price	{ get { return _price; } }

    //----------------
    //設定
    public	void	loading (int i) {
        // The blank item needs no CSV access; _price is not assigned here and keeps its default 0.
        if (i == Const.ITEM_BLANK_ID) {
            __instance[i]._id		= Const.ITEM_BLANK_ID;
            __instance[i]._type		= 0;
            __instance[i]._name		= Const.ITEM_BLANK_NAME;
            __instance[i]._caption	= string.Empty;
            __instance[i]._rarity	= 0;
            __instance[i]._hp		= 0;
            __instance[i]._atk		= 0;
            __instance[i]._def		= 0;
            __instance[i]._fire		= 0;
            __instance[i]._ice		= 0;
            __instance[i]._light	= 0;
            __instance[i]._dark		= 0;
            __instance[i]._weight	= 0;
            __instance[i]._pick		= 0;
            __instance[i]._infect	= 0;
        } else {
            // The id doubles as the row index. When the table is missing or has no row i, nothing
            // is assigned and the cached entry keeps default values: zeros and a null name and
            // caption.
            DBcsvData data = CSVManager.instance.GetDBcsvData("DB - Item");

            if (data != null && data.ColumnSize > i) {
                __instance[i]._id		= data.GetData2Int("id", i);
                __instance[i]._type		= data.GetData2Int("type", i);
                __instance[i]._name		= data.GetData("name", i);
                __instance[i]._caption	= data.GetData("caption", i);
                __instance[i]._rarity	= data.GetData2Int("rarity", i);
                __instance[i]._hp		= data.GetData2Int("hp", i);
                __instance[i]._atk		= data.GetData2Int("atk", i);
                __instance[i]._def		= data.GetData2Int("def", i);
                __instance[i]._fire		= data.GetData2Int("fire", i);
                __instance[i]._ice		= data.GetData2Int("ice", i);
                __instance[i]._light	= data.GetData2Int("light", i);
                __instance[i]._dark		= data.GetData2Int("dark", i);
                __instance[i]._weight	= data.GetData2Int("weight", i);
                __instance[i]._pick		= data.GetData2Int("pick", i);
                __instance[i]._infect	= data.GetData2Int("infect", i);
                __instance[i]._price	= data.GetData2Int("price", i);
            }
        }
    }

}
