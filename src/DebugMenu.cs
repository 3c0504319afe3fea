/*
 * Declares the Inspector-linked menu object, a fade tween, several UI labels and private state for
 * a debug menu. The class body holds only these fields and the isShow property, which exposes
 * m_bShow.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour 
{
	//----------------------------------
	// 各種所持オブジェクト
	//----------------------------------
	[SerializeField]
	public GameObject m_menu;                     	// デバッグメニュー
	/// <summary>
	/// [SerializeField] covers only the declaration right after it. This field is serialized
	/// because it is public.
	/// </summary>
	public TweenAlpha m_blackFadeTween;
	
	
	//----------------------------------
	// 変数
	//----------------------------------
	private bool  m_bShow = false;                  // 表示状態フラグ


	//----------------------------------
	// プロパティ
	//----------------------------------
	public bool isShow { get { return m_bShow; } }

	private bool m_bStartTap;
	private Player _player;
	private float m_fTapStartPosx;
	public  DungeonMain dm;

	public UILabel m_labelItem;
	private int  m_iItemID = 0;
	
	
	public UILabel m_labelEquip;
	private int  m_equipID = 0;

	public UILabel m_labelTalkEvent1;
	public UILabel m_labelTalkEvent2;
	public UILabel m_labelCreated1;
	public UILabel m_labelCreated2;

	public UILabel m_labelCreatedEquip;

	/// <summary>
	/// The quest and floor counters start at 2 and 1.
	/// </summary>
	private int m_iQuestNum = 2;
	private int m_iFloorNum = 1;


}
