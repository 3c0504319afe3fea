using UnityEngine;

/// <summary>
/// ダンジョン画面(探索・戦闘)の定数
/// </summary>
public class DungeonConst
{
	// 戦闘演出の時間(秒)
	public const float BATTLE_ATTACK_MOVE_TIME = 0.2f;		// 攻撃時の踏み込み
	public const float BATTLE_BLINK_TIME = 0.4f;			// 被ダメージの点滅
	public const float BATTLE_SKILL_NAME_WAIT_TIME = 0.8f;	// スキル名の表示待ち

	/// <summary>
	/// Equipment skills checked in battle. Each id is the Const.EQUIP_EX_STATE_* or
	/// Const.EQUIP_EX_ELEMENT_* value whose power it reads.
	/// </summary>
	public static readonly int SKILL_DOUBLE_ATTACK_STATE = Const.EQUIP_EX_STATE_ATK;			// Multi-strike
	public static readonly int SKILL_DEFENSER_STATE = Const.EQUIP_EX_STATE_DEF;				// Defense
	public static readonly int SKILL_PLUS_DAMAGE_ELEMENT = Const.EQUIP_EX_ELEMENT_FIRE;		// Hunt
	public static readonly int SKILL_COUNTER_ATTACK_ELEMENT = Const.EQUIP_EX_ELEMENT_ICE;	// Strike back
	public static readonly int SKILL_PLUS_SKILL_RATE_ELEMENT = Const.EQUIP_EX_ELEMENT_LIGHT;	// All power-up
	public static readonly int SKILL_DRAIN_ATTACK_ELEMENT = Const.EQUIP_EX_ELEMENT_DARK;	// Life absorb

	/// <summary>
	/// NGUI colour tag put before a damage number: 0 normal, 1-4 fire/ice/light/dark, 5 heal.
	/// </summary>
	public static readonly string[] DAMAGE_ELEMENT_COLOR = new string[]
		{
			"[ffffff]",	// 通常
			"[c86400]",	// 火
			"[00c8fa]",	// 氷
			"[fff08c]",	// 光
			"[9632ff]",	// 闇
			"[00ff64]",	// 回復
		};

	/// <summary>
	/// Shadow angle in degrees for stages 1 to 7 (quest id - 1).
	/// </summary>
	public static readonly float[] STAGE_SHADOW_ANGLE = new float[] { -45f, -45f, -45f, -45f, -45f, -45f, -45f };

	/// <summary>
	/// {0} area, {1} floor in the area.
	/// </summary>
	public const string FLOOR_INFO_FORMAT = "{0}-{1}";

	/// <summary>
	/// Per quest id 0..7: text, caption, title. An empty text skips it.
	/// </summary>
	public static readonly string[,] QUEST_PROLOGUE = new string[,]
		{
			{ "The party sets out\nfor the first exploration.", "Prologue", "Tutorial" },
			{ "The party sets out\nfor the 1st dungeon.", "Prologue", "Stage 1" },
			{ "The party sets out\nfor the 2nd dungeon.", "Prologue", "Stage 2" },
			{ "The party sets out\nfor the 3rd dungeon.", "Prologue", "Stage 3" },
			{ "The party sets out\nfor the 4th dungeon.", "Prologue", "Stage 4" },
			{ "The party sets out\nfor the 5th dungeon.", "Prologue", "Stage 5" },
			{ "The party sets out\nfor the 6th dungeon.", "Prologue", "Stage 6" },
			{ "The party sets out\nfor the last dungeon.", "Prologue", "Stage 7" },
		};
	public static readonly string[,] QUEST_EPILOGUE = new string[,]
		{
			{ "", "", "" },
			{ "The 1st dungeon\nhas been explored to the end.", "Epilogue", "Stage 1 Clear" },
			{ "The 2nd dungeon\nhas been explored to the end.", "Epilogue", "Stage 2 Clear" },
			{ "The 3rd dungeon\nhas been explored to the end.", "Epilogue", "Stage 3 Clear" },
			{ "The 4th dungeon\nhas been explored to the end.", "Epilogue", "Stage 4 Clear" },
			{ "The 5th dungeon\nhas been explored to the end.", "Epilogue", "Stage 5 Clear" },
			{ "The 6th dungeon\nhas been explored to the end.", "Epilogue", "Stage 6 Clear" },
			{ "The last dungeon\nhas been explored to the end.", "Epilogue", "Stage 7 Clear" },
		};

	/// <summary>
	/// Continue prompt (Yes/No): need is the crystal cost, have the crystals held.
	/// </summary>
	public static string CONTINUE_TEXT1(int need, int have)
	{
		return string.Format("Use {0} Crystal(s)\n to revive the party\n and continue?\n\n(Crystals: {1})", need, have);
	}
	public const string CONTINUE_CANCEL = "Give up the exploration\n and retire?";

	// スタッフロール
	public static readonly string[] STAFF_ROLL_TEXT = new string[]
		{
			"STAFF",
			"Planning",
			"Program",
			"Graphics",
			"Sound",
			"Thank you for playing!",
		};
	public static readonly string[] STAFF_ROLL_IMAGE = new string[]
		{
			"Ending1", "Ending2", "Ending3", "Ending4", "Ending5", "Ending6",
		};
	public const float STAFF_ROLL_CHANGE_IMAGE_TIME = 6.0f;		// 画像の切り替え間隔
	public const float STAFF_ROLL_CHANGE_TEXT_TIME = 6.0f;		// テキストの切り替え間隔
	public const float STAFF_ROLL_CLICKABLE_TIME = 3.0f;		// タップで終われるまで
}
