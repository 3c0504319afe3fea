/*
 * Central store of the game's numbers, tables and display text, with no game logic beyond two
 * string helpers and two property getters. Other code reads the tables by indexing them with the
 * int IDs declared alongside them, such as a level, an EQUIP_EX_STATE_* row or a
 * CRYSTAL_LABEL_ITEM_* column, so parallel tables must keep their order and length in step.
 * Members marked const are compiled into each caller, while plain static fields are shared mutable
 * values read at run time. The nested TUTORIAL_TEXT type holds the lines of the tutorial script,
 * whose positions line up with the TUTORIAL_TEXT_ID enum.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 定数クラス
/// </summary>
public class Const
{
	//-----CommonConst-----
	public const	int		APP_FPS					= 60;
	public const	bool	DB_COLUMN_INDEX_TO_ID	= true;	//CSVの１行目が１に対応
	//---------------------

	//-----CharacterConst-----
	public const	int	CHARA_ID_MAX	= 3;
	/// <summary>
	/// Narrator entries in the tutorial set use this -1 id, so it must stay outside the 0 to
	/// CHARA_ID_MAX - 1 range used by real characters.
	/// </summary>
	public const	int CHARA_NONE_ID	= -1;

	/// <summary>
	/// IDs 0, 1 and 2 are the positions of each character's row in CLASS_SKILL_INFO, and
	/// QUEST_CHARA_INDEX_* uses the same numbers for the party slots.
	/// </summary>
	public const	int CHARA_NOMAN_ID	= 0;	//ノーマン
	public const	int CHARA_CELIS_ID	= 1;	//セリス
	public const	int CHARA_LILY_ID	= 2;		//リリィ

	/// <summary>
	/// Cumulative EXP per level, with 51 entries for indexes 0 through CHARA_LEVEL_MAX; indexes 0
	/// and 1 both hold 0, and, for example, index 3 holds 150.
	/// </summary>
	public static int[] CHARA_EXP_TABLE = new int[]
		{
			0, 0, 50, 150, 450, 930, 1580, 2460, 3750, 4910, 6290, 7740, 9320, 11910, 14980, 19030, 23490, 28920, 34720, 41290, 48130, 56570, 65210, 75230, 86430, 98110, 113230, 129690, 147100, 165310, 184300, 207320, 232110, 258100, 285080, 314350, 345190, 376910, 408280, 443230, 478420, 518800, 562100, 613210, 670200, 742370, 826100, 928360, 1057200, 1258220, 1480000
		};

	/// <summary>
	/// Per-level stat tables for each character, indexed like CHARA_EXP_TABLE with a 0 at index 0;
	/// this one has 51 entries and runs from 25 at index 1 to 250 at index 50.
	/// </summary>
	public static int[] CHARA_NOMAN_HP_TABLE = new int[]
		{
			0, 25, 29, 32, 35, 39, 42, 45, 49, 52, 57, 60, 64, 68, 71, 75, 78, 83, 86, 90, 94, 99, 103, 106, 110, 114, 118, 123, 129, 133, 138, 142, 146, 151, 156, 160, 166, 171, 176, 182, 190, 195, 201, 207, 212, 218, 223, 229, 234, 241, 250
		};
	/// <summary>
	/// Also 51 entries, from 10 at index 1 to 100 at index 50.
	/// </summary>
	public static int[] CHARA_NOMAN_ATK_TABLE = new int[]
		{
			0, 10, 11, 12, 14, 15, 16, 17, 19, 20, 22, 23, 25, 26, 27, 28, 30, 31, 32, 33, 36, 37, 38, 39, 41, 43, 46, 47, 49, 51, 52, 54, 56, 58, 60, 63, 65, 67, 70, 73, 76, 78, 81, 84, 86, 89, 91, 93, 95, 97, 100
		};
	public static int[] CHARA_NOMAN_DEF_TABLE = new int[]
		{
			0, 10, 11, 12, 14, 15, 16, 17, 18, 20, 21, 23, 25, 26, 27, 28, 29, 31, 32, 33, 35, 37, 38, 39, 41, 43, 45, 47, 49, 51, 52, 54, 56, 58, 60, 63, 65, 67, 70, 73, 75, 78, 81, 84, 86, 89, 91, 93, 95, 98, 100
		};

	public static int[] CHARA_CELIS_HP_TABLE = new int[]
		{
			0, 24, 28, 31, 34, 38, 41, 43, 47, 50, 55, 58, 62, 65, 68, 72, 75, 80, 83, 86, 90, 94, 97, 101, 105, 109, 113, 118, 123, 127, 132, 136, 140, 145, 150, 154, 159, 164, 168, 175, 182, 187, 193, 198, 203, 209, 216, 221, 226, 232, 240
		};
	public static int[] CHARA_CELIS_ATK_TABLE = new int[]
		{
			0, 12, 13, 15, 16, 17, 19, 20, 21, 22, 24, 26, 27, 29, 31, 32, 34, 35, 37, 39, 40, 42, 43, 44, 46, 48, 50, 53, 55, 56, 58, 60, 62, 64, 67, 70, 72, 75, 78, 81, 85, 88, 91, 95, 99, 103, 107, 110, 113, 116, 120
		};
	public static int[] CHARA_CELIS_DEF_TABLE = new int[]
		{
			0, 8, 9, 10, 11, 12, 13, 15, 16, 17, 18, 19, 20, 22, 23, 24, 25, 26, 27, 29, 30, 31, 32, 33, 35, 36, 38, 39, 41, 42, 44, 45, 46, 48, 50, 51, 53, 55, 57, 58, 60, 62, 64, 66, 68, 70, 72, 74, 76, 78, 80
		};

	public static int[] CHARA_LILY_HP_TABLE = new int[]
		{
			0, 22, 24, 26, 28, 31, 33, 35, 45, 48, 51, 53, 55, 58, 60, 63, 66, 70, 74, 78, 82, 85, 88, 91, 94, 97, 100, 104, 109, 114, 120, 124, 129, 135, 140, 144, 147, 152, 156, 161, 166, 195, 201, 207, 212, 218, 223, 229, 234, 241, 250
		};
	public static int[] CHARA_LILY_ATK_TABLE = new int[]
		{
			0, 9, 10, 11, 13, 14, 15, 16, 17, 19, 20, 21, 23, 24, 25, 26, 27, 28, 29, 30, 32, 33, 34, 35, 36, 38, 40, 42, 43, 45, 46, 48, 50, 52, 54, 56, 57, 60, 63, 65, 68, 70, 73, 75, 77, 79, 81, 83, 85, 87, 90
		};
	public static int[] CHARA_LILY_DEF_TABLE = new int[]
		{
			0, 12, 13, 15, 16, 17, 19, 20, 21, 22, 24, 26, 27, 29, 30, 32, 34, 35, 37, 39, 40, 42, 43, 45, 46, 48, 50, 53, 55, 56, 58, 60, 62, 64, 67, 70, 72, 75, 78, 81, 84, 87, 90, 93, 96, 99, 103, 108, 112, 116, 120
		};

	/// <summary>
	/// Matches the last index of the 51-entry character tables shown above, so raising it needs
	/// more entries in each of them or reads past the end will throw.
	/// </summary>
	public const	int		CHARA_LEVEL_MAX			= 50;
	public const	int		ENEMY_TYPE_NORMAL		= 0;
	public const	int		ENEMY_TYPE_BOSS			= 1;

	/// <summary>
	/// Enemy action element and type codes follow; the element numbers 1 to 4 run in the same fire,
	/// ice, light, dark order as EQUIP_EX_ELEMENT_*.
	/// </summary>
	public const	int		ENEMY_ACTION_BLANK_ID	= 0;
	public const	int		ENEMY_TIMEUP_ACTION_ID	= 31;

	public const	int		ENEMY_ACTION_ELEMENT_NONE	= 0;
	public const	int		ENEMY_ACTION_ELEMENT_FIRE	= 1;
	public const	int		ENEMY_ACTION_ELEMENT_ICE	= 2;
	public const	int		ENEMY_ACTION_ELEMENT_LIGHT	= 3;
	public const	int		ENEMY_ACTION_ELEMENT_DARK	= 4;

	public const	int		ENEMY_ACTION_TYPE_ATTACK	= 0;
	public const	int		ENEMY_ACTION_TYPE_HEAL		= 1;
	public const	int		ENEMY_ACTION_TYPE_DRAIN		= 2;
	public const	int		ENEMY_ACTION_TYPE_PERCENT	= 3;
	public const	int		ENEMY_ACTION_TYPE_DEATH		= 4;
	
	/// <summary>
	/// Both maxima equal the last index of their 31-entry tables (COMPO_EXP_TABLE,
	/// RESEARCH_EXP_TABLE, RESEARCH_POINT_CAPACITY, COMPO_EX_RANK, the COMPO_EXBONUS_* arrays and
	/// COMPO_LEVELUP_CAPTION), so a change here needs a matching change in each table.
	/// </summary>
	public const	int		COMPO_LEVEL_MAX				= 30;	//クラフトレベル最大値
	public const	int		RESEARCH_LEVEL_MAX			= 30;	//研究レベル最大値
	//------------------------

	public const	string	CSV_FOLDER_PATH		= "Assets/Resources/";

	/* キャラクター顔固定用敵ステップ */
	private	const	bool	TALK_RIGHT			= true;
	/// <summary>
	/// TALK_LEFT and TALK_NON are both false, so bTalkRight can't tell a left-side speaker from the
	/// narrator. In the set, the narrator lines are the ones with character id -1, the value of
	/// CHARA_NONE_ID.
	/// </summary>
	private	const	bool	TALK_LEFT			= false;
	/// <summary>
	/// In the set, every entry with character id 0 uses TALK_LEFT and every entry with id -1 uses
	/// TALK_NON.
	/// </summary>
	private	const	bool	TALK_NON			= false;

	private	const	int		FACE_NON			= 0;
	/// <summary>
	/// Face numbers are zero-based, so FACE_1 is face index 0 and FACE_5 is index 4; every entry in
	/// the tutorial set passes 0.
	/// </summary>
	private	const	int		FACE_1				= 0;
	private	const	int		FACE_2				= 1;
	private	const	int		FACE_3				= 2;
	private	const	int		FACE_4				= 3;
	private	const	int		FACE_5				= 4;

	//-----アイテム・装備用定数-----

	public	static	int		ITEM_BLANK_ID		= 0;
	/// <summary>
	/// From here on, many values are static fields rather than const, so any code can reassign them
	/// at run time, and C# does not allow them as switch case labels.
	/// </summary>
	public static int ITEM_NOT_USED				= 0;	//アイテム未使用
	public static int ITEM_USED					= 1;	//アイテム使用中

	//ID番号の条件はCSV上での位置に対応するので、変更する場合は、それに伴いグラフィック等も変更しなければならないので注意要！
	public static int ITEM_TYPE_METAL			= 0;		//金属
	/// <summary>
	/// ITEM_TYPE_MAX is the count of types 0 to 4 and works as an exclusive loop bound;
	/// ITEM_LIST_TYPES uses the same order, so index ITEM_TYPE_JEWEL (3) gives "Gem".
	/// </summary>
	public static int ITEM_TYPE_PLANT			= 1;		//植物
	public static int ITEM_TYPE_WATER			= 2;		//液体
	public static int ITEM_TYPE_JEWEL			= 3;		//宝石
	public static int ITEM_TYPE_VIRUS			= 4;//感染者のかけら
	public static int ITEM_TYPE_MAX				= 5;
	/// <summary>
	/// Rarity runs from 0 (C) to 4 (UR) as whole steps, so a comparison such as greater than or
	/// equal to ITEM_REALITY_R picks R, SR and UR.
	/// </summary>
	public const int ITEM_REALITY_C				= 0;	//レア度 (アイコン枠)
	public const int ITEM_REALITY_UC			= 1;
	public const int ITEM_REALITY_R				= 2;
	public const int ITEM_REALITY_SR			= 3;
	public const int ITEM_REALITY_UR			= 4;

	//----------

	public static int EQUIP_BLANK_ID			= 0;

	public static int EQUIP_NOT_CREATED			= 0;	//装備未作成
	public static int EQUIP_CREATED				= 1;	//装備作成完了

	//ID番号の条件はCSV上での位置に対応するので、変更する場合は、それに伴いグラフィック等も変更しなければならないので注意要！
	public static int EQUIP_TYPE_ALL			= -1;	//すべて
	/// <summary>
	/// EQUIP_TYPE_ALL (-1) lies outside the real types 0 and 1, so it can mark "both kinds" without
	/// clashing with either.
	/// </summary>
	public static int EQUIP_TYPE_WEAPON			= 0;	//武器
	public static int EQUIP_TYPE_ACCE			= 1;	//アクセサリ

	/// <summary>
	/// EQUIP_EX_STATE_MAX (4) counts the codes 0 to 3 and equals the row count of
	/// EQUIP_EX_STATE_POW, EQUIP_EX_STATE_COLOR and the other state tables; NONE (0) is the empty
	/// first row of each.
	/// </summary>
	public static int EQUIP_EX_STATE_NONE		= 0;	//ステータス効果
	public static int EQUIP_EX_STATE_HP			= 1;
	public static int EQUIP_EX_STATE_ATK		= 2;
	public static int EQUIP_EX_STATE_DEF		= 3;
	public static int EQUIP_EX_STATE_MAX		= 4;

	/// <summary>
	/// EQUIP_EX_ELEMENT_MAX (5) counts the codes 0 to 4 and matches the row count of every
	/// EQUIP_EX_ELEMENT_* table.
	/// </summary>
	public static int EQUIP_EX_ELEMENT_NONE		= 0;	//属性効果
	public static int EQUIP_EX_ELEMENT_FIRE		= 1;
	public static int EQUIP_EX_ELEMENT_ICE		= 2;
	public static int EQUIP_EX_ELEMENT_LIGHT	= 3;
	public static int EQUIP_EX_ELEMENT_DARK		= 4;
	public static int EQUIP_EX_ELEMENT_MAX		= 5;
	/// <summary>
	/// Enum ordinals equal the int codes above, so casting (int)STATE_TYPE.DEF gives 3, the same
	/// value as EQUIP_EX_STATE_DEF.
	/// </summary>
	public enum STATE_TYPE { NONE, HP, ATK, DEF }				// EQUIP_EX_STATE_*
	public enum ELEMENT_TYPE { NONE, FIRE, ICE, LIGHT, DARK }	// EQUIP_EX_ELEMENT_*

	/// <summary>
	/// Power steps select the column in the POW and NAME tables, which have 5 columns, indexes 0 to
	/// 4.
	/// </summary>
	public static int EQUIP_EX_POW_MIN			= 0;	//特殊効果最小値
	public static int EQUIP_EX_POW_MAX			= 5;	//特殊効果最大値

	/// <summary>
	/// Row is an EQUIP_EX_STATE_* code and column is a power step, so [EQUIP_EX_STATE_HP, 4] gives
	/// 150 and [EQUIP_EX_STATE_ATK, 2] gives 30.
	/// </summary>
	public static int[,] EQUIP_EX_STATE_POW		= new int[,]
		{
			{    0,    0,    0,    0,    0,},//中身なし
			{   20,   40,   60,  100,  150,},//ステータス効果(ＨＰ)
			{   10,   20,   30,   45,   60,},//ステータス効果(ＡＴＫ)
			{   10,   20,   30,   45,   60,},//ステータス効果(ＤＥＦ)
		};
	
	/// <summary>
	/// Same layout by element code: for example, [EQUIP_EX_ELEMENT_DARK, 2] gives 6 and
	/// [EQUIP_EX_ELEMENT_LIGHT, 4] gives 40.
	/// </summary>
	public static int[,] EQUIP_EX_ELEMENT_POW	= new int[,]
		{
			{    0,    0,    0,    0,    0,},//中身なし
			{   10,   20,   30,   45,   60,},//属性効果(炎)
			{   10,   20,   30,   45,   60,},//属性効果(氷)
			{    5,   10,   15,   25,   40,},//属性効果(光)
			{    2,    4,    6,    8,   10,},//属性効果(闇)
		};

	/// <summary>
	/// Inline color tags in the same bracketed hex form as the tutorial text, where "[-]" ends a
	/// colored span; row 0 holds only "[-]", so the no-effect case adds no color.
	/// </summary>
	public static string[]	EQUIP_EX_STATE_COLOR	= new string[]
		{
			"[-]",		//特殊効果なし
			"[8c8c00]",	//ステータス効果(ＨＰ)
			"[c80000]",	//ステータス効果(ＡＴＫ)
			"[0028c8]",	//	ステータス効果(ＤＥＦ)
		};

	public static string[]	EQUIP_EX_ELEMENT_COLOR	= new string[]
		{
			"[-]",		//特殊効果なし
			"[c86400]",	//	属性効果(火)
			"[00c8fa]",	//	属性効果(氷)
			"[fff08c]",	//	属性効果(光)
			"[9632ff]",	//	属性効果(闇)
		};
	//---------------------------

	//-----クラフトスキル用定数-----

	public static int[] COMPO_LEVELUP_TUTORIAL	= new int[51];		// クラフトスキル研究演出用定数
	/// <summary>
	/// Float fields set from integer literals, so they hold 2.0 and 4.0.
	/// </summary>
	public static float	COMPO_ADD_SPECIAL_LOW		= 2;			// スキル発現確率
	public static float	COMPO_ADD_SPECIAL_HIGH	= 4;			// 特殊効果発現確率

	/// <summary>
	/// 31 rows, one per craft level from 0 to COMPO_LEVEL_MAX; row 0 is all zero, and each other
	/// row has the five column values from the header comment, which sum to 120.
	/// </summary>
	public static int[,] COMPO_EX_RANK			= new int[,]
		{
			// 特殊効果(攻撃)		、特殊効果(防御)	、特殊スキル(ステータス)	、特殊スキル(属性)	、特殊スキル(攻撃)
			{    0,    0,    0,    0,    0,},//0(空きスロット)
			{   25,   50,   25,   15,    5,},//1
			{   25,   50,   25,   15,    5,},//2
			{   25,   50,   25,   15,    5,},//3
			{   25,   50,   25,   15,    5,},//4
			{   25,   50,   25,   15,    5,},//5
			{   25,   50,   25,   15,    5,},//6
			{   25,   50,   25,   15,    5,},//7
			{   25,   50,   25,   15,    5,},//8
			{   25,   50,   25,   15,    5,},//9
			{   25,   50,   25,   15,    5,},//10
			{   25,   50,   25,   15,    5,},//11
			{   25,   50,   25,   15,    5,},//12
			{   25,   50,   25,   15,    5,},//13
			{   25,   50,   25,   15,    5,},//14
			{   25,   50,   25,   15,    5,},//15
			{   25,   50,   25,   15,    5,},//16
			{   25,   50,   25,   15,    5,},//17
			{   25,   50,   25,   15,    5,},//18
			{   25,   50,   25,   15,    5,},//19
			{   25,   50,   25,   15,    5,},//20
			{   25,   50,   25,   15,    5,},//21
			{   25,   50,   25,   15,    5,},//22
			{   25,   50,   25,   15,    5,},//23
			{   25,   50,   25,   15,    5,},//24
			{   25,   50,   25,   15,    5,},//25
			{   25,   50,   25,   15,    5,},//26
			{   25,   50,   25,   15,    5,},//27
			{   25,   50,   25,   15,    5,},//28
			{   25,   50,   25,   15,    5,},//29
			{   25,   50,   25,   15,    5,},//30
		};
	//------------------------------------------------
	public static int[] COMPO_EXBONUS_COUNT		= new int[]
		{
			0,		//0
			2,2,2,2,2,2,2,2,2,2,		//1~10
			3,3,3,3,3,3,3,3,		//11~18
			4,4,4,4,4,4,4,4,4,4,4,4,	//19~30
		};

	/// <summary>
	/// COMPO_EXBONUS_COUNT just above and this table both have 31 entries indexed by craft level;
	/// for example, level 10 gives count 2 and param 6, level 11 gives 3 and 6, level 19 gives 4
	/// and 8, and level 30 gives 4 and 15.
	/// </summary>
	public static int[] COMPO_EXBONUS_PARAM		= new int[]
		{
			0,		//0
			 2, 2, 4, 4, 4, 4, 4, 6, 6,		//1~9
			 6, 6, 6, 6, 6, 8, 8, 8, 8,		//10~18
			 8, 8, 8, 8, 8, 10, 10, 10, 10, 10, 10,	//19~29
			15,
		};

	/// <summary>
	/// Cumulative craft EXP, indexes 0 to 30; as in the character table, levels 0 and 1 both need
	/// 0, and level 2 needs 100.
	/// </summary>
	public static int[] COMPO_EXP_TABLE	= new int[]
		{
			0,0,100, 400,1200,2500,4500, 7000,10000,14000,19000,24500,30000,38000,48000,59000,70000,83000,96000,119000,140000,182000,235000,294000,362000,443000,531000,613000,723400,843000,990000
		};
	//-----------------------------

	//-----研究用定数-----

	public static int RESEARCH_BLANK_ID				= 0;	// 未確認アイテムID

	// 研究ポイント上限値テーブル（先頭は0Lvのため0を格納）
	public static int[] RESEARCH_POINT_CAPACITY		= new int[]
		{
			0,2,3,3,4,4,4,5,5,5,5,6,6,6,6,7,7,7,7,7,8,8,8,8,8,9,9,9,9,9,10
		};



	// 研究コンボ報酬テーブル
	public static int[]		RESEARCH_COMBO_BONUS	= new int[]
		{
			10, 20, 30, 40, 50
		};

	/// <summary>
	/// The capacity table above and this EXP table each hold 31 entries for research levels 0 to
	/// RESEARCH_LEVEL_MAX; for example, level 10 gives capacity 5 and needs 6500 EXP, and
	/// RESEARCH_COMBO_BONUS has only 5 entries, so indexes 0 to 4.
	/// </summary>
	public static int[] RESEARCH_EXP_TABLE	= new int[]
		{
			0, 0, 20, 250, 500, 800, 1200, 2000, 3100, 4900, 6500, 8200, 10900, 13700, 18100, 23000, 29800, 37200, 46300, 57200, 68900, 80200, 93500, 108200, 125000, 149000, 182000, 245000, 312000, 391000, 480000,
		};

	public const	int		RESEARCH_PERFORMANCE_COMBO_CRYSTAL		= 5;
	public const	int		RESEARCH_PERFORMANCE_GETITEM_CRYSTAL	= 3;
	public const	int		RESEARCH_PERFORMANCE_LVUP_CRYSTAL		= 2;
	public const	int		RESEARCH_PERFORMANCE_COMBO_MAXL			= 10;
	public const	int		RESEARCH_PERFORMANCE_GETITEM_MAX		= 50;
	public const	int		RESEARCH_PERFORMANCE_LVUP_MAX			= 60;
	//--------------------

	public	static	int		MATERIAL_SKILL_BLANK_ID		= 0;

	/// <summary>
	/// Types 5 to 8 run in the same order as the element codes 1 to 4, which puts each one exactly
	/// 4 above its EQUIP_EX_ELEMENT_* value.
	/// </summary>
	public	static	int		MATERIAL_SKILL_TYPE_SECURE	= 0;
	public	static	int		MATERIAL_SKILL_TYPE_CAMP	= 1;
	public	static	int		MATERIAL_SKILL_TYPE_REVIVE	= 2;
	public	static	int		MATERIAL_SKILL_TYPE_TRAIN	= 3;
	public	static	int		MATERIAL_SKILL_TYPE_TREASURE= 4;
	public	static	int		MATERIAL_SKILL_TYPE_FIRE	= 5;
	public	static	int		MATERIAL_SKILL_TYPE_ICE		= 6;
	public	static	int		MATERIAL_SKILL_TYPE_LIGHT	= 7;
	public	static	int		MATERIAL_SKILL_TYPE_DARK	= 8;

	//----------

	public	static	int		QUEST_BLANK_ID				= 0;

	//----------

	public	static	int		QUEST_BLANK_FLOOR_NUM		= 3;
	
	/// <summary>
	/// Blank IDs and names all use 0 or an empty string, so a zero-initialized record reads as
	/// "none" with no extra setup.
	/// </summary>
	public	static	int		QUEST_FLOOR_BLANK_ID		= 0;
	public	static	string	QUEST_FLOOR_BLANK_NAME		= string.Empty;
	
	public	static	int		QUEST_FLOOR_EVENT_BLANK_ID	= 0;
	public	static	string	QUEST_FLOOR_EVENT_BLANK_NAME= string.Empty;

	public	static	int		QUEST_TIMEUP_TURN			= 99;

	//----------

	public	static	int		QUEST_START_FLOOR_NUM		= 0;		//フロア開始位置

	public	static	int		QUEST_FLOOR_MAX				= 30;		//ダンジョンの最大数

	/// <summary>
	/// Six battle slots: 0 to 2 are the party and match CHARA_*_ID, and 3 to 5 are enemies, so a
	/// slot index of 3 or more marks an enemy.
	/// </summary>
	public	static	int		QUEST_CHARA_INDEX_NOMAN		= 0;
	public	static	int		QUEST_CHARA_INDEX_CELIS		= 1;
	public	static	int		QUEST_CHARA_INDEX_LILY		= 2;
	public	static	int		QUEST_CHARA_INDEX_ENEMY1	= 3;
	public	static	int		QUEST_CHARA_INDEX_ENEMY2	= 4;
	public	static	int		QUEST_CHARA_INDEX_ENEMY3	= 5;

	//----------

	//-----宝箱用定数-----

	public	static	int		TREASURE_BLANK_ID			= 0;
	public	static	string	TREASURE_BLANK_NAME			= "Empty";

	//--------------------

	public	static	string	ITEM_BLANK_NAME				= "No Material";
	public	static	string	EQUIP_BLANK_NAME			= "No Equipment";

	/// <summary>
	/// Row is an EQUIP_EX_STATE_* code and column is a power step, so [EQUIP_EX_STATE_ATK, 2] gives
	/// "Thrust".
	/// </summary>
	public	static	string[,]
							EQUIP_EX_STATE_NAME			= new string[,]
		{
			{  string.Empty,  string.Empty,	string.Empty,	 string.Empty,  string.Empty,},//中身なし
			{        "Goblin",      "Elf",      "Holy",    "Conservation",      "Legend",},//ステータス効果(ＨＰ)
			{        "Series", "Combo",     "Thrust",    "Destroy",         "Shatter",},//ステータス効果(ＡＴＫ)
			{       "Defense",    "Protect",  "Shelter",  "Iron Defense",      "Guarding",},//ステータス効果(ＤＥＦ)
		};

	/// <summary>
	/// "{0}" is a composite-format slot for string.Format; row 0 is empty, so formatting it gives
	/// an empty string.
	/// </summary>
	public	static	string[]
							EQUIP_EX_STATE_CAPTION			= new string[]
		{
			string.Empty,		//特殊効果なし
			"Increase HP recovery by {0}%",			//ステータス効果(ＨＰ)
			"{0}% chance to activate combos while ATK",			//ステータス効果(ＡＴＫ)
			"{0}% chance to reduce damages while DEF",			//ステータス効果(ＤＥＦ)
		};

	public	static	string[,]
							EQUIP_EX_STATE_SKILL_NAME		= new string[,]
		{
			{  string.Empty,   string.Empty,	string.Empty,	 string.Empty, string.Empty,},//中身なし
			{       "Revive",        "Revive",   "Revive",        "Revive",      "Revive",},//ステータス効果(ＨＰ)
			{        "Multi-strike",     "Multi-strike","Multi-strike",        "Multi-strike",   "Multi-strike",},//ステータス効果(ＡＴＫ)
			{       "Defense",       "Defense",  "Defense",       "Defense",     "Defense",},//ステータス効果(ＤＥＦ)
		};

	public	static	string[]
							EQUIP_EX_STATE_SKILL_CAPTION			= new string[]
		{
			string.Empty,		//特殊効果なし
			"Increase HP recovery",			//ステータス効果(ＨＰ)
			"Certain chance to activate combos while ATK",			//ステータス効果(ＡＴＫ)
			"Certain chance to reduce damages while DEF",			//ステータス効果(ＤＥＦ)
		};

	/// <summary>
	/// Column 0 uses the PARAMETER_INFO_* strings declared near the end of the class, which works
	/// because they are const and resolved at compile time; a non-const static there would still be
	/// null when this initializer runs.
	/// </summary>
	public	static	string[,]
							EQUIP_EX_ELEMENT_NAME			= new string[,]
		{
			{  string.Empty, string.Empty,	string.Empty,	    string.Empty,    string.Empty,},//中身なし
			{      PARAMETER_INFO_FIRE,    "Flamed", "Raging fire",  "Searing",         "Inferno",},//属性効果(火)
			{      PARAMETER_INFO_ICE,   "Frozen",  "Crystal ice",     "Misty ice",       "Fragmented ice",},//属性効果(氷)
			{    PARAMETER_INFO_LIGHT,  "Moonlight","Glorious light", "Brilliant light", "Holy light",},//属性効果(光)
			{     PARAMETER_INFO_DARK,   "Dusk",   "Murk",          "Demonic",       "Baal",},//属性効果(闇)
		};

	public	static	string[]
							EQUIP_EX_ELEMENT_CAPTION			= new string[]
		{
			string.Empty,		//特殊効果なし
			"{0}% chance to cause additional damage while ATK",			//属性効果(火)
			"{0}% chance to activate blocking while DEF",			//属性効果(氷)
			"Chance of triggering all skills increased by {0}%",			//属性効果(光)
			"Recovering {0}% of your maximum HP while ATK",			//属性効果(闇)
		};

	public	static	string[,]
							EQUIP_EX_ELEMENT_SKILL_NAME	= new string[,]
		{
			{  string.Empty,   string.Empty,	string.Empty,	 string.Empty,  string.Empty,},//中身なし
			{       "Hunt",       "Hunt","Hunt",            "Hunt",           "Hunt",},//属性効果(火)
			{        "Strike back","Strike back","Strike back",     "Strike back", "Strike back",},//属性効果(氷)
			{         "All power-up","All power-up", "All power-up","All power-up","All power-up",},//属性効果(光)
			{  "Life absorb", "Life absorb","Life absorb","Life absorb", "Life absorb",},//属性効果(闇)
		};
	/// <summary>
	/// Ends in a space so a name can be appended straight after it.
	/// </summary>
	public	static	string	EQUIP_EX_MATERIAL_NAME		= "Material of ";

	public	static	string[]
							EQUIP_EX_ELEMENT_SKILL_CAPTION			= new string[]
		{
			string.Empty,		//特殊効果なし
			"Certain chance to cause additional damage while ATK",			//属性効果(火)
			"Certain chance to activate blocking while DEF",			//属性効果(氷)
			"Chance of triggering all Skills increased",			//属性効果(光)
			"Recovering your maximum HP while ATK",			//属性効果(闇)
		};

	/// <summary>
	/// 31 entries indexed by craft level; only levels 3, 8, 11, 15, 19, 24 and 30 have text, and
	/// every other level is empty.
	/// </summary>
	public	static	string[]
							COMPO_LEVELUP_CAPTION			= new string[]
		{
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff effect of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff effect of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff ability of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff effect of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff ability of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff effect of \n\n while Crafting.",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			"[2030C0]Increase the buff effect of \n\n while Crafting.",
		};

	public	static	string	QUEST_BLANK_NAME	= "Prologue";

	//------------------------------
	public const float NEAR_ZERO = 0.00001f;

	//------------------------------

	//-----共通文字列------
	public const string COMMON_MESS_OK = "OK";
	public const string COMMON_MESS_YES = "Yes";
	public const string COMMON_MESS_NO = "No";
	//--------------------

	static private TUTORIAL_TEXT[] _TUTORIAL_TEXT_SET = new TUTORIAL_TEXT[] 
	{
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Tip\n\n All actions in Battle Map\n will be performed by character[D02010] automatically[-].\n\n You can speed up the battles\n by simply tap anywhere\n on exploration screen."),	//チュートリアル案内文：クエスト

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Why is it has to be now? This is the worst timing for Lily's demonic disease to seizure."),	//チュートリアル導入（ノーマン）：クエスト
		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"For carry on as quick as possible, we better make some new Equipment."),	//チュートリアル導入（セリス）：クエスト

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Please select[D02010] \"Crafting\" \n\n."),

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Materials of weapons or ornaments cannot be equipped or used directly."),	//チュートリアル導入（ノーマン）：調合
		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"However, you can make Equipment by combining Consumables such as Metals or Plants."),	//導入（セリス）：調合
		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Let's try to make a weapon now."),	//チュートリアル導入（ノーマン）：調合

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"First, select\n\n Materials for the weapon."),	//チュートリアル案内文：調合素材選択

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"You can get\n\n the Materials of Wooden Sword\n by combining\n\n \"Metal\" and \"Plant\"."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Select\n\n \"Metal\" ."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Select\n\n \"Plant\" ."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Now you are ready to make a\n\n Wooden Sword. \n\n[2030C0]You can also combine Materials\n directly instead of Consumables."),	//チュートリアル案内文：武器完成報告
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"In this screen, you can foresee the result of Crafting,\n\n and confirm the abilities after its done, \n\n you may also reinforce abilities as you like."),	//チュートリアル案内文：ステータス発現率案内  マージン広さに注意
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"In this screen, you can increase the success rate\n\n to redouble your Skills\n\n by combining Crystals. \n\n[2030C0]But we aren't going to use Crystal\n this time."),	//チュートリアル案内文：発現率案内
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"So the weapon is done!"),

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Wonderful, it will be much easier as long as we got this weapon."),	//チュートリアル導入（ノーマン）
		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Now let's equip it."),	//チュートリアル導入（セリス）

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Please select[D02010] \"Character Info\" \n\n."),

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Equip me with the weapon you just made."),	//チュートリアル導入（セリス）

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Select[D02010] \"Weapon\" \n\nPlease equip me with\n Wooden Sword."),	//チュートリアル案内文：装備

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"All right, we are now ready to move on to the next area. Let's get to it."),	//チュートリアル導入（ノーマン）

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Please select[D02010] \"Exploration\" \n\n."),


		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"Crossing the next polluted street will be the city."),	//チュートリアル導入（セリス）

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Please select[D02010] \"Polluted Street\" \n\n."),

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"I'm beginning to worry about Lily. Let's use this Crystal and quickly move forward. \n"),	//チュートリアル導入（ノーマン）

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Got 3 Crystals. Select \"Return Immediately\"\n\n\n\n Please use Crystals\n\n Begin exploration."),	//チュートリアル案内文：結晶


		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"We can get some rare and magical Consumables in this city which won't get from somewhere else."),	//チュートリアル導入（ノーマン）：マップ情報へ戻る
		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,	"This also will be a good chance to use looted Consumables to perform some researches about demonize occurrence."),	//チュートリアル導入（セリス）：マップ情報へ戻る

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"\n Please select[D02010] \"Research\"\n\n."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"About Research\n\n Get the Coins which Crafting will need\n\n You will get Crystals\n\n when reaching some particular level points."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Tap screen\n\n when \"Research Result\" appears\n\n and you\n\n will get Coins."),	//チュートリアル案内文：研究案内

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Research Result\n\n will keep on increasing\n\n even when the game is not activated."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Go check it\n\n whenever you have time."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"You can get all kinds of prizes\n\n by tapping\n\n \"Research Result\"\n\n continuously."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"You can increase the prize amount of \"Research Result\"\n\n by using Consumable\n\n to upgrade \"Research Level\"."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"You can upgrade \"Research Level\"\n\n by using\n\n various Consumables\n\n which you may get from exploration."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"After upgrading \"Research Level\",\n\n not only the prize amount will be increased,\n\n but also the chances of appearing\n\n \"Research Result\"."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"Again, Tap \"Research Result\" continuously,\n\n Consumables will appear\n\n when connecting a certain number combo."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"The goal seems to have been achieved research advances in that \n\n you have connected the combo.\n\n You will get a reward in that\n\n to complete the goal."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"After upgrading \"Research Level\",\n\n not only the Coin amount\n will be increased,\n\n but also the chances of \"Research Result\" \n\n appearing more."),
		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"There is also a rare material that appears\n\n when connecting the many combo."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"In this way, \n\n try to play in a well-balanced\n\n \"Exploration\", \"Crafting\", and \"Research\",\n\n then you can proceed\n the game smoothly."),

		new TUTORIAL_TEXT(-1,	0,	TALK_NON,	"All tutorials are finished."),	//チュートリアル終了メッセージ

		new TUTORIAL_TEXT(0,	0,	TALK_LEFT,"We are almost done by now. Next we are going to \"explore\" the \"White Laboratory\"."),	//チュートリアル（ノーマン）：チュートリアル終了
	};

	/// <summary>
	/// Returns the shared array itself, not a copy, so any element a caller assigns is seen by
	/// every later reader.
	/// </summary>
	public static TUTORIAL_TEXT[] TUTORIAL_TEXT_SET
	{
		get { return _TUTORIAL_TEXT_SET; }
	}

	/// <summary>
	/// The set holds 44 entries, the same number as TUTORIAL_TEXT_ID has members, and each ordinal
	/// lines up with one position; for example, COMPO_0 is 4, the "Materials of weapons..." line,
	/// so add lines to both in the same place.
	/// </summary>
	public static int TUTORIAL_TEXT_SET_SIZE
	{
		get { return _TUTORIAL_TEXT_SET.Length; }
	}

	/// <summary>
	/// Immutable once built: all four properties have private setters and are set only in the
	/// constructor, whose argument order is id, face, side, then text.
	/// </summary>
	public class TUTORIAL_TEXT
	{
		public TUTORIAL_TEXT( int id, int face, bool right, string text )
		{
			iCharID = id;
			iFaceID = face;
			strText = text;
			bTalkRight = right;
		}

		public int iCharID
		{
			get;
			private set;
		}

		public int iFaceID
		{
			get;
			private set;
		}

		public string strText
		{
			get;
			private set;
		}

		public bool bTalkRight
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Ordinals follow the order of the tutorial array, for example MENU_6 is 21, the "Exploration"
	/// prompt, and MENU_10 is 43, the last entry.
	/// </summary>
	public enum TUTORIAL_TEXT_ID
	{
	PROLOGUE_0,

	MENU_0,
	MENU_1,
	MENU_2,

	COMPO_0,
	COMPO_1,
	COMPO_2,
	COMPO_3,
	COMPO_4,
	COMPO_5,
	COMPO_6,
	COMPO_7,
	COMPO_8,
	COMPO_9,
	COMPO_10,

	MENU_3,
	MENU_4,
	MENU_5,

	STATUS_0,
	STATUS_1,
	STATUS_2,

	MENU_6,

	QUEST_0,
	QUEST_1,
	QUEST_2,
	QUEST_3,

	MENU_7,
	MENU_8,
	MENU_9,

	LABO_0,	//研究開始時
	LABO_1,
	LABO_2,
	LABO_3,
	LABO_4,

	LABO_5,

	LABO_add1,
	LABO_add2,
	LABO_add3,
	LABO_add4,

	LABO_6,
	LABO_7,
	LABO_8,
	LABO_9,

	MENU_10,

	}

	/// <summary>
	/// Members are numbered from 0 in declaration order, so inserting one shifts every later value.
	/// </summary>
	public enum BGM_ID
	{
		TITLE,
		MENU,
		DUNGEON1,
		DUNGEON2,
		DUNGEON3,
		BOSSBATTLE,
		ENDING,
	}

	/// <summary>
	/// Same rule as BGM_ID: ordinals start at 0 and shift if a member is inserted.
	/// </summary>
	public enum SE_ID
	{
		DECISION,	//決定音
		CANCEL,		//キャンセル
		GETITEM,	//アイテム獲得音
		EQUIPED,	//装備音
		MESSAGE,	//ピコンの時のSE
		HIT_DAMAGE,	//攻撃ヒット音
		CRITICAL_DAMAGE,	//クリティカル音
		FIRE_DAMAGE,	//炎属性ダメージ音
		ICE_DAMAGE,	//氷属性ダメージ音
		LIGHT_DAMAGE,	//光属性ダメージ音
		DARK_DAMAGE,	//闇属性ダメージ音
		HEALING,	//回復音
		DUNGEON_MOVE,	//階層移動＝基本的に足音
		SKILL,	//スキル「発動」
		STAGE_CLEAR,	//ステージクリア音
		GAME_OVER,	//ゲームオーバ音
		LEVELUP,	//レベルアップ音
	}

	/// <summary>
	/// DUNGEON_ADVENT_STEP and the numbers in the trailing comments depend on these implicit
	/// ordinals, so inserting a member moves every later step and breaks them.
	/// </summary>
	public enum GAME_STEP
	{
		DUNGEON_TUTORIAL,		//本編ダンジョンチュートリアル		0
		COMPOSITION_TUTORIAL,	//クラフトチュートリアル
		STATUS_TUTORIAL,		//ステータス確認チュートリアル
		QUEST_TUTORIAL,			//クエスト選択画面チュートリアル
		DUNGEON_1ST_ADVENT,		//一番目ダンジョン出現
		DUNGEON_1ST_OPENED,		//一番目ダンジョン入場
		DUNGEON_1ST_END,		//一番目ダンジョン踏破
		DUNGEON_2ND_ADVENT,
		DUNGEON_2ND_OPENED,
		DUNGEON_2ND_1F_END,
		DUNGEON_2ND_END,
		LABO_TUTORIAL,			//研究チュートリアル
		TUTORIAL_END,			//チュートリアル終了

		/// <summary>
		/// Each dungeon has one ADVENT, one OPENED, one N-F_END per floor before the last, and one
		/// END, so the third dungeon has 3 floors and takes steps 13 to 17.
		/// </summary>
		DUNGEON_3RD_ADVENT,		//３番目ダンジョン
		DUNGEON_3RD_OPENED,
		DUNGEON_3RD_1F_END,
		DUNGEON_3RD_2F_END,
		DUNGEON_3RD_END,

		DUNGEON_4TH_ADVENT,		//４番目ダンジョン	 18
		DUNGEON_4TH_OPENED,
		DUNGEON_4TH_1F_END,
		DUNGEON_4TH_2F_END,
		DUNGEON_4TH_3F_END,
		DUNGEON_4TH_4F_END,
		DUNGEON_4TH_END,

		DUNGEON_5TH_ADVENT,		//５番目ダンジョン	 25
		DUNGEON_5TH_OPENED,
		DUNGEON_5TH_1F_END,
		DUNGEON_5TH_2F_END,
		DUNGEON_5TH_3F_END,
		DUNGEON_5TH_4F_END,
		DUNGEON_5TH_5F_END,
		DUNGEON_5TH_END,		//		 32

		DUNGEON_6TH_ADVENT,		//６番目ダンジョン	 33
		DUNGEON_6TH_OPENED,
		DUNGEON_6TH_1F_END,
		DUNGEON_6TH_2F_END,
		DUNGEON_6TH_3F_END,
		DUNGEON_6TH_4F_END,
		DUNGEON_6TH_5F_END,
		DUNGEON_6TH_6F_END,
		DUNGEON_6TH_END,		//		 41

		DUNGEON_7TH_ADVENT,		//７番目ダンジョン	 42
		DUNGEON_7TH_OPENED,
		DUNGEON_7TH_1F_END,
		DUNGEON_7TH_2F_END,
		DUNGEON_7TH_3F_END,
		DUNGEON_7TH_4F_END,
		DUNGEON_7TH_5F_END,
		DUNGEON_7TH_6F_END,
		DUNGEON_7TH_7F_END,
		DUNGEON_7TH_END,		//		 51

		/// <summary>
		/// Value 52: 42 for DUNGEON_7TH_ADVENT, plus OPENED, seven floor ends and END.
		/// </summary>
		DUNGEON_ALL_END			//エンディング　52
	}

	/// <summary>
	/// Many members share a value, for example NOMAN_COVER, CELIS_BULLYING and LILY_HIGH_TARGET are
	/// all 0, so a CLASS_TYPE value alone does not say which character it belongs to, and ToString
	/// on a shared value may return any one of its names; each character's five members follow the
	/// same order as that character's row in CLASS_SKILL_INFO.
	/// </summary>
	public enum CLASS_TYPE
	{
		ELEMENTARY_CLASS			= 00,	//初級職
		INTERMEDIATE_CLASS_TYPEA	= 10,	//中級職(A型)
		INTERMEDIATE_CLASS_TYPEB	= 20,	//中級職(B型)
		HIGH_CLASS_TYPEX			= 100,	//上級職(X型)
		HIGH_CLASS_TYPEY			= 200,	//上級職(Y型)

		/// <summary>
		/// Set from CHARA_NOMAN_ID, so it is 0 only while that ID stays 0.
		/// </summary>
		NOMAN_COVER					= CHARA_NOMAN_ID,
		NOMAN_ELEMENTATTACK_UP		= 10,
		NOMAN_ELEMENTGUARD_UP		= 20,

		NOMAN_BASEELEMENT_UP		= 100,
		NOMAN_REVIVE_ONCE			= 200,

		CELIS_BULLYING				= 00,
		CELIS_INITIATIVE			= 10,
		CELIS_BREAK_HEAL			= 20,

		CELIS_PHYSICALATTACK_UP		= 100,
		CELIS_SKILLEMIT_UP			= 200,

		LILY_HIGH_TARGET			= 00,
		LILY_HPRATE_DAMAGEUP		= 10,
		LILY_HPRATE_DAMAGEDOWN		= 20,

		LILY_DAMAGE_DOUBLE			= 100,
		LILY_DAMAGE_ZERO			= 200,
	}

	//-----クラス情報用定数-----
	public	static	int[]	DUNGEON_FLOOR_MAX	= new int[]{1,1,2,3,5,6,7,8};			//各ダンジョン最大フロア数
	/// <summary>
	/// DUNGEON_FLOOR_MAX just above and this table are indexed by dungeon, with 0 as the tutorial
	/// dungeon; each value here is the GAME_STEP ordinal of that dungeon's ADVENT step (for example
	/// 13 is DUNGEON_3RD_ADVENT), and each floor count is the number of floor-end steps plus one,
	/// so the fifth dungeon has 6.
	/// </summary>
	public	static	int[]	DUNGEON_ADVENT_STEP	= new int[]{ 0,4,7,13,18, 25, 33, 42};	//各ダンジョン出現条件　そのダンジョンの開始ステップ数にイコール

	/// <summary>
	/// The values rise by 5, and the last one equals RESEARCH_LEVEL_MAX.
	/// </summary>
	public	static	int[]	RESEARCH_PERFORMANCE_LVUP_COUNT	= new int[]{5,10,15,20,25,30};

	public static string[] ITEM_LIST_TYPES = new string[]
	{
		ITEM_LIST_TYPE_METAL,
		ITEM_LIST_TYPE_PLANT,
		ITEM_LIST_TYPE_WATER,
		ITEM_LIST_TYPE_JEWEL,
		ITEM_LIST_TYPE_VIRUS,
	};

	/// <summary>
	/// Three rank-up levels; CLASS_SKILL_INFO below is indexed [character id, skill position, 0 for
	/// the name or 1 for the description], for 3 by 5 by 2 strings.
	/// </summary>
	public static int[] CLASS_CHANGE_LEVEL				= new int[]{1,15,35};	//クラス昇格レベル
	//-------------------------

	public static string[,,] CLASS_SKILL_INFO = new string[,,]
		{
			{//ノーマン
				{"Protector","To cover dying partner who attacked by enemies.",},
				{"Researcher","Increase 10% attribute ATK to enemies.",},
				{"Guardian","Reduce 20% attribute ATK from enemies.",},
				{"Truth Seeker","Increase 10% attributes abilities.",},
				{"Messiah","May use the ability of rebirth once in each exploration.",},
			},
			{//セリス
				{"Punk","Attack enemy of lesser HP.",},
				{"Iron Bomb","Perform the ability of strike-first.",},
				{"Demon Hunter","Recover HP when strike down enemies.",},
				{"Leader of Grand Thieves","Increase 30% AD (Attack Damage) to enemies.",},
				{"Master of Regalia","Increase 20% chance for triggering Skills of entire group.",},
			},
			{//リリィ
				{"Unfortunate Girl","May easily be a target of enemies.",},
				{"Immature Demon","Increase damage to enemies.",},
				{"Gorgeous Girl","Reduce damage from enemies.",},
				{"Rouge Enchantress","20% chance for giving double damages.",},
				{"Little Princess","20% chance will not get any damage.",},
			}
		};

	// 通知記述
	public static string NOTIFICATION_QUESTFINISH_SUBJECT = "Exploration complete!";
	public static string NOTIFICATION_QUESTFINISH_SENTENCE = "You may confirm the result of exploration.";
	public static string NOTIFICATION_LABOMAX_SUBJECT = "Research complete!";
	public static string NOTIFICATION_LABOMAX_SENTENCE = "You may confirm the research result in laboratory.";

	// リソース課金記述
	public const	string	CLOSE_BUTTON_CAPTION		= "Close";
	public const	string	BACK_BUTTON_CAPTION		= "Return";
	public const	string	BACK_TO_MENU_CAPTION		= "Return to menu";
	public const	string	SELL_BUTTON_CAPTION		= "Sell";
	public const	string	LABO_BUTTON_CAPTION		= "Research";
	public const	string	COIN_PRICE_NAME		= "";
	public const	string	EXCOIN_PRICE_NAME		= "Object(s)";

	public const	string	PARAMETER_INFO_LEVEL	= "LV";
	public const	string	PARAMETER_INFO_HP		= "HP";
	public const	string	PARAMETER_INFO_ATK		= "ATK";
	public const	string	PARAMETER_INFO_DEF		= "DEF";
	public const	string	PARAMETER_INFO_FIRE	= "Fire";
	public const	string	PARAMETER_INFO_ICE		= "Ice";
	public const	string	PARAMETER_INFO_LIGHT	= "Light";
	public const	string	PARAMETER_INFO_DARK		= "Dark";

	public const	string	EXP_NAME			= "EXP";
	public const	string	COIN_NAME			= "Coin";
	public const	string	EXCOIN_NAME			= "Crystal";

	public const	string	PARTY_LV_CAPTION	= "LV";
	public const	string	COMPO_LV_CAPTION	= "";

	public	const	string PLUS_MARK	= "+";
	public	const	string MINUS_MARK	= "-";

	public const	string	GOING_QUEST_CAPTION	= "MAP";
	public const	string	GOING_AREA_CAPTION	= "Until finish";
	public const	string	NO_QUEST			= "Unexplored";

	public const	string	CLASS_CHANGE_CAPTION	= " Transform Rank!";
	public const	string	CLASS_CHANGE_NOWCLASS	= "Current Rank:";

	public const	string	ITEM_LIST_CAPTION	= "List";
	public const	string	ITEM_LIST_TYPE_WEAPON	= "Weapon";
	public const	string	ITEM_LIST_TYPE_ACCESSORY	= "Armor";
	public const	string	ITEM_LIST_TYPE_MATERIAL	= "Material";
	public const	string	ITEM_LIST_TYPE_METAL	= "Metal";
	public const	string	ITEM_LIST_TYPE_PLANT	= "Plant";
	public const	string	ITEM_LIST_TYPE_WATER	= "Liquid";
	public const	string	ITEM_LIST_TYPE_JEWEL	= "Gem";
	public const	string	ITEM_LIST_TYPE_VIRUS	= "Virus";
	public const	string	ITEM_LIST_TYPE_EQUIP	= "Equip";
	public const	string	ITEM_LIST_TYPE_FABRIC	= "Material";
	public const	string	TEXT_TAP_WAIT_CURSOR	= " ▼";

	public static string COUNT_COIN_TEXT(int i)
	{
		// Plain concatenation, so COUNT_COIN_TEXT(120) returns "Coin 120 " with a trailing space.
		return "Coin " + i + " ";
	}

	public static string COUNT_EXCOIN_TEXT(int i)
	{
		// For example, COUNT_EXCOIN_TEXT(3) returns "Crystal 3 Object(s)".
		return "Crystal " + i + " Object(s)";
	}

	public const	string	SELECT_ITEM_COUNT_FORMAT= "You have{0} \nSelect the amount of it.";
	/// <summary>
	/// For string.Format with the held count and the limit; for example, 2 and 5 give
	/// "[FF0000]2[-]/5", with only the first number colored.
	/// </summary>
	public const	string	ITEM_COUNT_NUM_FORMAT	= "[FF0000]{0}[-]/{1}";

	public const string EQUIP_OVER_TEXT_FORMAT = "The maximum quantity of your current Equipment over {0}.\n\n";
	public const string ITEM_OVER_TEXT_FORMAT = "The maximum quantity of your current Consumables over {0}.\n\n";
	public const string DONT_DEPARTURE_QUEST = "Cannot explore\n at the moment.";

	public const string DONT_BILLING_SUPPORTED_TEXT = "Cannot use purchase system. Please confirm your account.";
	public const string BUY_CRYSTAL_LIST_TITLE = "Purchase Crystal";
	public const string INSUFFICIENT_CRYSTAL_INFO = "Not enough Crystal.\n\n Purchase?";
	public const string FAILED_BUY_CRYSTAL_TEXT = "You canceled the purchase of Crystal.\n\nPlease try again if you fail to purchase.";
	public const string NOW_BUYING_CRYSTAL_TEXT = "Purchase processing.";
	public const string FINISH_BUY_CRYSTAL_TEXT = "Purchase successful.";
	/// <summary>
	/// "n0" formats with group separators and no decimals by the current culture, so 1500 becomes
	/// "1,500" under English settings.
	/// </summary>
	public const string CHECK_BUY_CRYSTAL_TEXT_FORMAT = "Use {0:n0} to purchase\n\n {1:n0}Crystals?";
	public const string CHECK_FINISH_BUY_CRYSTAL_TEXT_FORMAT = "{0:n0}Crystal(s)\n\n purchased.";
	/// <summary>
	/// The "$" is literal text in the format, so formatting 5 gives "$5".
	/// </summary>
	public const string TRANSLATION_PRICE_SIGNAGE_FORMAT = "${0:n0}";

	/// <summary>
	/// Six product IDs whose positions match the six rows of CRYSTAL_LABEL_ITEM, so reordering one
	/// table without the other mislabels purchases.
	/// </summary>
	public static string[] STORE_PRODUCT_ID = new string[]
		{
			"com.syvelia.infection.en.crystal_10",
			"com.syvelia.infection.en.crystal_60",
			"com.syvelia.infection.en.crystal_140",
			"com.syvelia.infection.en.crystal_300",
			"com.syvelia.infection.en.crystal_550",
			"com.syvelia.infection.en.crystal_850",
		};

	/// <summary>
	/// Columns are picked with CRYSTAL_LABEL_ITEM_* (0 caption, 1 info, 2 price text, 3 count); the
	/// count is stored as a string, so a caller must parse "60" to get a number.
	/// </summary>
	public static string[,] CRYSTAL_LABEL_ITEM = new string[,]
		{
			{"Crystal * 10","A set of 10 Crystals.","￥100","10"},
			{"Crystal * 60","Special set of Crystal 50 + 10","￥500","60"},
			{"Crystal * 140","Special set of Crystal 100 + 40","￥1,000","140"},
			{"Crystal * 300","Special set of Crystal 200 + 100","￥2,000","300"},
			{"Crystal * 550","Special set of Crystal 350 + 200","￥3,500","550"},
			{"Crystal * 850","Special set of Crystal 500 + 350","$5,000","850"},
		};

	public const	int		CRYSTAL_LABEL_ITEM_CAPTION	= 0;
	public const	int		CRYSTAL_LABEL_ITEM_INFO		= 1;
	public const	int		CRYSTAL_LABEL_ITEM_PRICE	= 2;
	public const	int		CRYSTAL_LABEL_ITEM_COUNT	= 3;

	/// <summary>
	/// The gift message in CHARGE_FREE_BOUNS_TEXT writes the amount 50 into its text, so changing
	/// this value also needs that text changed.
	/// </summary>
	public const	int		CHARGE_FREE_BOUNS_CRYSTAL	= 50;
	public const	string	CHARGE_FREE_BOUNS_TEXT		= "Tips\n\nInfection無料化に伴い\n日頃の感謝を込めて、\n[FF00FF]結晶50個[-]を送らせて頂きます。\n[FF0000]\n※データの削除等された場合は、\n再取得できません。";
	public const	string	CHARGE_FREE_BOUNS_SELECT	= "取得";

	public const	int		APP_VERSION_OFFSET	= 10000;
	public const	int		APP_VERSION_PAID	= 0;
	public const	int		APP_VERSION_FREE	= 1;


	public const	string	CHARA_NOMAN_NAME	= "Norman";
	public const	string	CHARA_NOMAN_CAPTION	= "He is one of the few researchers specialized in demonizing. As Lily and Celis' father, he has been traveled around the world for a way to cure Lily's disease.";
	public const	string	CHARA_CELIS_NAME	= "Celis";
	public const	string	CHARA_CELIS_CAPTION	= "A young man once had a dark past who detesting Demons while he treated everyone else as enemies besides his own blood relatives.";
	public const	string	CHARA_LILY_NAME	= "Lily";
	public const	string	CHARA_LILY_CAPTION	= "A girl contracted a demonic disease. Surprisingly reliable in her age, she is willing to sacrifice herself to defend her own family.";

	/// <summary> 認証用 の 定数 </summary>
	public const string CONSUMER_KEY = "YOUR_CONSUMER_KEY";			// Key
	public const string CONSUMER_SECRET = "YOUR_CONSUMER_SECRET";	// SecretKey

	public const string ANDROID_STORE_KEY = "YOUR_ANDROID_STORE_PUBLIC_KEY";

/// <summary>
/// Percent values; several must match text written into CLASS_SKILL_INFO by hand, for example
/// ELEMENTATTACK_UP 10 with "Increase 10%", ELEMENTGUARD_UP 20 with "Reduce 20%" and BASEELEMENT_UP
/// 10 with "Increase 10%", so a rate change leaves the description wrong unless both are edited.
/// </summary>
public const int RATE_NOMAN_COVER_HP		                   = 25;	//ノーマン：演出用（HP％）
	public const int RATE_NOMAN_COVER			                   = 100;	//ノーマン：かばう
	public const int RATE_NOMAN_ELEMENTATTACK_UP                   = 10;	//ノーマン：属性ダメージ
	public const int RATE_NOMAN_ELEMENTGUARD_UP	                   = 20;	//ノーマン：属性カット
	public const int RATE_NOMAN_BASEELEMENT_UP		               = 10;	//ノーマン：基本属性効果

public const int RATE_NOMAN_REVIVE                            = 50;	//ノーマン：復活（発動率）

	public const int RATE_CELIS_BREAK_HEAL			               = 10;	//セリス：はんごう治療

	/// <summary>
	/// Matches the 30% and 20% figures in Celis's CLASS_SKILL_INFO descriptions.
	/// </summary>
	public const int RATE_CELIS_PHYSICALATTACK_UP	               = 30;	//セリス：物理攻撃アップ

	public const int RATE_CELIS_SKILLEMIT_UP	                   = 20;	//セリス：スキル発現率アップ

	public const int RATE_LILY_HPRATE_DAMAGEUP		               = 30;	//リリィ：閾値：条件（HP30％未満の時）
	public const int RATE_LILY_HPRATE_DAMAGEDOWN	               = -30;	//リィ：閾値：条件（HP20％未満の時）

	/// <summary>
	/// Both 20 match the "20% chance" wording in Lily's CLASS_SKILL_INFO descriptions.
	/// </summary>
	public const int RATE_LILY_DAMAGE_DOUBLE		               = 20;	//リリィ：ダメージ２倍（発動率）
	public const int RATE_LILY_DAMAGE_ZERO			               = 20;	//リリィ：無傷
}
