/*
 * Caches material skills loaded from the "DB - MaterialSkill" CSV table and chooses which skill a
 * set of research levels unlocks. ID and loading form a lazy per-id cache in which the key doubles
 * as the CSV row index, and loading writes through __instance[i], so the entry must be stored
 * first. getEnableSkill forces every row into that cache, filters by skill type and five
 * per-material level thresholds, and returns either the best unlocked skill or the one after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSkill {

    private int		_id;
    private int 	_type;
    private string	_name;
    private string	_caption;
    private int		_sp;
    private int		_pow;
    private int 	_metal;
    private int 	_plant;
    private int 	_water;
    private int 	_jewel;
    private int 	_virus;

    //----------------
    //初期化
    private MaterialSkill(){}

    public static	Dictionary<int, MaterialSkill>	__instance = new Dictionary<int,MaterialSkill>();

    public static MaterialSkill ID(int i){
        if(__instance.Count == 0){
            __instance.Add(Const.MATERIAL_SKILL_BLANK_ID,	new MaterialSkill());
            __instance[Const.MATERIAL_SKILL_BLANK_ID].loading(Const.MATERIAL_SKILL_BLANK_ID);
        }
        if(!__instance.ContainsKey(i)){
            __instance.Add(i,	new MaterialSkill());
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
    public	int		sp		{ get { return _sp; } }
    public	int		pow		{ get { return _pow; } }
    public	int		metal	{ get { return _metal; } }
    public	int		plant	{ get { return _plant; } }
    public	int		water	{ get { return _water; } }
    public	int		jewel	{ get { return _jewel; } }
    public	int		virus	{ get { return _virus; } }

    /// <summary>
    /// Uses caption as a composite format string with pow as argument {0}; for example a caption
    /// "Power +{0}" with pow 12 gives "Power +12". A caption with unmatched braces makes
    /// string.Format throw FormatException.
    /// </summary>
    public string captionOnPow {
        get { return string.Format(caption, pow); }
    }

    //----------------
    //設定
    public	void	loading (int i) {
        if(i == Const.MATERIAL_SKILL_BLANK_ID){
            __instance[i]._id		= Const.MATERIAL_SKILL_BLANK_ID;
            // Type -1 keeps the blank entry out of getEnableSkill's type filter unless -1 is the
            // requested type.
            __instance[i]._type		= -1;
            __instance[i]._name		= string.Empty;
            __instance[i]._caption	= string.Empty;
            __instance[i]._sp		= 0;
            __instance[i]._pow		= 0;
            __instance[i]._metal	= 0;
            __instance[i]._plant	= 0;
            __instance[i]._water	= 0;
            __instance[i]._jewel	= 0;
            __instance[i]._virus	= 0;
        }else{
            DBcsvData data = CSVManager.instance.GetDBcsvData("DB - MaterialSkill");

            // A missing table or row leaves the cached entry with default zeros and null strings.
            if (data != null && data.ColumnSize > i) {
                __instance[i]._id		= data.GetData2Int("id", i);
                __instance[i]._type		= data.GetData2Int("type", i);
                __instance[i]._name		= data.GetData("name", i);
                __instance[i]._caption	= data.GetData("caption", i);
                __instance[i]._sp		= data.GetData2Int("sp", i);
                __instance[i]._pow		= data.GetData2Int("pow", i);
                __instance[i]._metal	= data.GetData2Int("metal", i);
                __instance[i]._plant	= data.GetData2Int("plant", i);
                __instance[i]._water	= data.GetData2Int("water", i);
                __instance[i]._jewel	= data.GetData2Int("jewel", i);
                __instance[i]._virus	= data.GetData2Int("virus", i);
            }
        }
    }

    /// <summary>
    /// Thresholds are inclusive: a skill matches when each research level in level, read through
    /// the ITEM_TYPE_* constants, is at least the skill's value for that material. Example: metal
    /// level 3, others 0, and type-2 skills with ids 4, 5, 6 needing metal 1, 3, 5: ids 4 and 5
    /// match, so next = false returns 5, and next = true returns 6 when row 6 exists and has type
    /// 2.
    /// </summary>
    public static MaterialSkill getEnableSkill(int type, int[] level, bool next = false)
    {
        int ret_id = Const.MATERIAL_SKILL_BLANK_ID;

        // Loading every row up front lets the filter below see all skills, not only those already
        // requested.
        int skill_max = CSVManager.instance.GetDBcsvData("DB - MaterialSkill").ColumnSize;
        for (int idx = 0; idx < skill_max; ++idx) {
            if (!MaterialSkill.__instance.ContainsKey(idx)) {
                MaterialSkill.__instance.Add(idx, new MaterialSkill());
                MaterialSkill.__instance[idx].loading(idx);
            }
        }

        List<MaterialSkill>	skill_list = new List<MaterialSkill>(MaterialSkill.__instance.Values);
        // The cache holds rows in the order they were first fetched; the last match below must be
        // the highest id.
        skill_list.Sort((a, b) => a.id - b.id);

        List<MaterialSkill>	enableList = skill_list.FindAll(x => {
            return
                x.type == type &&
                level[Const.ITEM_TYPE_METAL] >= x.metal &&
                level[Const.ITEM_TYPE_PLANT] >= x.plant &&
                level[Const.ITEM_TYPE_WATER] >= x.water &&
                level[Const.ITEM_TYPE_JEWEL] >= x.jewel &&
                level[Const.ITEM_TYPE_VIRUS] >= x.virus;
        });

        if (next) {
            if (enableList.Count > 0) {
                // The successor is fetched by key id + 1, which treats the id column as the row
                // index; it is returned only when that row exists and has the same type, otherwise
                // the blank skill is returned.
                ret_id = (enableList[enableList.Count - 1].id + 1) < skill_max && enableList[enableList.Count - 1].type == MaterialSkill.ID(enableList[enableList.Count - 1].id + 1).type ? enableList[enableList.Count - 1].id + 1 : Const.MATERIAL_SKILL_BLANK_ID;
            } else {
                // With nothing unlocked yet, the lowest-id skill of the type is returned; at least
                // one row of that type must exist, since commonList[0] throws on an empty list.
                List<MaterialSkill>	commonList = skill_list.FindAll(x => {
                    return x.type == type;
                });
                commonList.Sort((a, b) => a.id - b.id);
                ret_id = commonList[0].id;
            }
        } else {
            // Without next, the highest-id match wins; with no match the blank skill is returned.
            if (enableList.Count > 0) {
                ret_id = enableList[enableList.Count - 1].id;
            }
        }

        return MaterialSkill.ID(ret_id);
    }
}
