/*
 * Holds the title screen's scene id, name and title, and in Text the labels for its BGM, sound
 * effect, push notification and past conversation options and their on/off states.
 */
using UnityEngine;

/// <summary>
/// タイトル画面のUI
/// </summary>
public class TitleConst
{
	public const int SCENE_ID = 0;
	public const string SCENE_NAME = "Title";
	public const string SCENE_TITLE = "";

	public class Text
	{
		public const string OPTION_BGM = "BGM";
		public const string OPTION_SE = "SE";
		public const string OPTION_NOTIFICATION = "Push Notifications";
		public const string OPTION_REPEAT_TALK = "Past Conversations";
		public const string OPTION_CHECK_ON = "ON";
		public const string OPTION_CHECK_OFF = "OFF";
	}
}
