/*
 * Holds the fixed values and player-facing text for the crafting screen: its scene identity,
 * crystal costs, and message templates that other code fills with string.Format-style placeholders
 * such as {0} and {1}.
 */
using UnityEngine;

public class CompoConst
{
	// 定数
	public const int SCENE_ID = 5;
	public const string SCENE_NAME = "Compo";
	public const string SCENE_TITLE = "合成";
	public const int COMPO_NEED_CRYSTAL1 = 5;
	public const int COMPO_NEED_CRYSTAL2 = 10;
	/// <summary>
	/// This is static rather than const because joining a string with an int is not a constant
	/// expression in C#; it can read RETRY_NEED_CRYSTAL even though that is declared below, since a
	/// const is fixed at compile time. The bracketed codes are inline markup tags in the label
	/// text, and [-] closes the tagged span.
	/// </summary>
	public static string CHECK_RETRY_COMPO = "After using " + RETRY_NEED_CRYSTAL + " Crystals,\n\n you can proform Crafting once more according to original Materials and Consumables.\n\n[D03020] The Crafting effect from Crystals will be inherited.\n\n[-] Want to retry?";
	public const int RETRY_NEED_CRYSTAL = 10;

	/// <summary>
	/// {0} and {1} are filled by the caller; nothing here checks that the argument count matches.
	/// </summary>
	public const string ADD_PARAM_FORMAT = "Please select\n the category of ability reinforcement{0}. ({1}left)";
	public const string COMPO_PARAM_INFO_FORMAT = "Item reinforcement: {0}\nRounds of item reinforcement: {1}";
	public const string ADD_SKILL_UP_INFO = "Increase the percentage to redouble Skill of completed Equipment.";
	public const string ADD_RARE_SKILL_INFO = "Increase certain percentage to enhance the redouble-result of completed Equipment.";
	public const string PHSE_NEXT_TEXT = "Next";
	public const string PHSE_COMPO_TEXT = "Crafting";
	public const string LABEL_RETRY = "Retry";
	public const string ADD_SKILL_INFO_FORMAT = "Have certain percentage{0} of getting additional Skill\n";
	public const string CHECK_CRYSTAL_COMPO_START = "Use{0} Crystal(s)\n\n Start Crafting.";
	public const string COMPO_LV_UP = "Crafting LV upgrade!\n\n";
	public const string COMPO_EXP_TEXT = "Crafting EXP";
	public const string COMPO_COIN_ABSENCE = "Not enough Coins,\n cannot perform Crafting.";
}
