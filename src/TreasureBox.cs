/*
 * Plays a treasure-box reward sequence for a quest floor. Begin fills three parallel lists with
 * one entry per reward (treasure, then coin, then EXP), picks the box sprites and shows the box.
 * After that, Update calls the current phase method each frame. The phases are: closed box fades
 * in, opened sprite fades in, one GetItem popup per entry spaced in time, then box and shadow fade
 * out. Each phase waits on a tween or on the timer, and IsRunning reports whether a phase remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBox : MonoBehaviour {
    private const string BEGIN_POSITION_OBJ = "TreasureLabelBeginPosition";
    public const string END_POSITION_OBJ = "TreasureLabelEndPosition";
    private const string TREASURE_NOTOPEN = "TreasurBox/TreasureBoxNotOpen";
    private const string TREASURE_OPENED = "TreasurBox/TreasureBoxOpened";
    
    private Vector3 m_v3BeginPosition;
	private Vector3 m_v3EndPosition;
	
	private TweenAlpha m_taTreasureNotOpen;
	private UISprite m_spriteNotOpen;
	
	private TweenAlpha m_taTreasureOpened;
	private UISprite m_spriteOpened;
	
	private UISprite m_spriteBoxShadow;
	
	// 時間計測用
	private float m_fTime;
	
	/// <summary>
	/// Entries at the same index describe one reward popup, and Begin adds to all three lists
	/// together.
	/// </summary>
	private List<string> m_strDrawTextList = new List<string>();
	private List<int> m_iRealityList = new List<int>();
	private List<GetItem.ICON_TYPE> m_iconTypeList = new List<GetItem.ICON_TYPE>();
	
	private float m_fGetItemGapTime = 0.8f;
	
	// 更新フェイズ
	private delegate void UpdatePhase();
	/// <summary>
	/// Null means idle. ChangeUpdatePhaseFunc sets this and resets m_fTime.
	/// </summary>
	private UpdatePhase m_updatePhaseFunc = null;
	
	private int m_iGetCount = 0;
	
	public GameObject m_prefGetItem;
	
	private UISprite m_spriteRightArrow;
	
	void Awake()
	{
		m_v3BeginPosition = transform.FindChild(BEGIN_POSITION_OBJ).localPosition;
		m_v3EndPosition   = transform.FindChild(END_POSITION_OBJ).localPosition;
		
		// Zero-length alpha tweens make both box sprites, and the shadow below, transparent from
		// the start.
		m_taTreasureNotOpen = TweenAlpha.Begin(transform.FindChild(TREASURE_NOTOPEN).gameObject, 0.0f, 0);
		m_spriteNotOpen = m_taTreasureNotOpen.GetComponent<UISprite>();
		
		m_taTreasureOpened = TweenAlpha.Begin(transform.FindChild(TREASURE_OPENED).gameObject, 0.0f, 0);
		m_spriteOpened = m_taTreasureOpened.GetComponent<UISprite>();
		
		m_spriteBoxShadow = GameObject.Find("TreasureBoxShadow").GetComponent<UISprite>();
		TweenAlpha.Begin(m_spriteBoxShadow.gameObject, 0.0f, 0);
		
		m_spriteRightArrow = transform.FindChild("RightArrow/Sprite").GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		m_fTime += Time.deltaTime;
	
		if( m_updatePhaseFunc != null )
		{
			m_updatePhaseFunc();
		}
	}
	
	public TreasureBox Begin( int iQuestFloorID )
	{
		
		QuestFloor questfloor = QuestFloor.ID(iQuestFloorID);
		
		Treasure treasure = questfloor.treasure;
		
		m_strDrawTextList.Clear();
		
		m_iconTypeList.Clear();
				
		m_iRealityList.Clear();
		
		// コインは最後
		
		if( treasure.num != 0 )
		{
            //なにかのアイテム
            if (questfloor.treasure.itemId != 0)
            {
                // The item icon type is offset by 3 from the item type and the equipment icon type
                // by 1, and the rarity goes into the third list.
                m_strDrawTextList.Add(treasure.item.name + " × " + treasure.num );
                m_iconTypeList.Add((GetItem.ICON_TYPE)(3 + treasure.item.type));
                m_iRealityList.Add(treasure.item.rarity);
            }
            //装備か装備素材
            else
            {
                m_strDrawTextList.Add(Const.EQUIP_EX_MATERIAL_NAME + " " + treasure.equip.name + " × " + treasure.num);
                m_iconTypeList.Add((GetItem.ICON_TYPE)(1 + treasure.equip.type));
                m_iRealityList.Add(treasure.equip.rarity);
            }
        }
		
		if( questfloor.coin != 0 )
		{
			// Coin and EXP entries carry a rarity of -1.
			m_strDrawTextList.Add("" + questfloor.coin);
			m_iconTypeList.Add(GetItem.ICON_TYPE.COIN);
			m_iRealityList.Add(-1);
		}
		
		if( questfloor.exp != 0 )
		{
			m_strDrawTextList.Add("" + questfloor.exp);
			m_iconTypeList.Add(GetItem.ICON_TYPE.EXP);
			m_iRealityList.Add(-1);
		}
		
		// With no entries no phase starts, so IsRunning is false at once even though the box is
		// still shown.
		if( m_strDrawTextList.Count != 0 )
		{
	        int iTreasureType = 0;

	        // Equipment uses box style 1, jewel or virus items use style 2, and everything else
	        // uses 0, e.g. style 2 loads Treasure2_0 closed and Treasure2_1 opened.
	        if ( treasure.equipId != 0 )
	        {
	            iTreasureType = 1;
	        }
	        else if (treasure.item.type == Const.ITEM_TYPE_JEWEL || treasure.item.type == Const.ITEM_TYPE_VIRUS )
			{
				iTreasureType = 2;
			}
			else
			{
				iTreasureType = 0;
			}
			
			m_spriteNotOpen.spriteName = "Treasure" + iTreasureType + "_0";
			m_spriteOpened.spriteName  = "Treasure" + iTreasureType + "_1";
			
			TweenAlpha.Begin(m_taTreasureOpened.gameObject, 0.3f, 0).ignoreTimeScale = false;
			TweenAlpha.Begin(m_taTreasureNotOpen.gameObject, 0.3f, 1).ignoreTimeScale = false;
			
			TweenAlpha.Begin(m_spriteBoxShadow.gameObject, 0.3f, 0.5f).ignoreTimeScale = false;
			
			ChangeUpdatePhaseFunc(UpdatePhaseBegin);
		}
		else
		{
			ChangeUpdatePhaseFunc(null);
		}


        int iBgType = Player.instance.getCurrentQuestInv().quest.id;
        // The quest id maps to a shadow-angle index from 0 to 6: ids 0 and 1 give 0, and id 9
        // clamps to 6.
        iBgType = Mathf.Clamp(iBgType - 1, 0, 6);
        float fBoxShadowAngle = DungeonConst.STAGE_SHADOW_ANGLE[iBgType];
        SetShadowAngle(fBoxShadowAngle);
        
		Show();
		
		return this;
	}
	
	void UpdatePhaseBegin()
	{
		// Waits for the closed sprite's fade-in to finish.
		if( m_taTreasureNotOpen.tweenFactor == 1 )
		{
			// The opened sprite fades in over the closed one, and the closed one's tween to 1
			// keeps it opaque.
			TweenAlpha.Begin(m_taTreasureNotOpen.gameObject, 0.3f, 1).ignoreTimeScale = false;
			TweenAlpha.Begin(m_taTreasureOpened.gameObject, 0.3f, 1).ignoreTimeScale = false;
			
			ChangeUpdatePhaseFunc(UpdatePhaseOpenBox);
		}
	}
	
	void UpdatePhaseOpenBox()
	{
		if( m_taTreasureOpened.tweenFactor == 1 )
		{
			// Changing phase resets m_fTime to zero, so the first popup spawns on the next frame.
			ChangeUpdatePhaseFunc(UpdatePhaseGetItem);
			m_iGetCount = 0;
		}
	}
	
	void UpdatePhaseGetItem()
	{
		if( m_iGetCount < m_strDrawTextList.Count )
		{
			if( m_fTime > 0.0f )
			{		
				// 文字
				GetItem getItem = ((GameObject)Object.Instantiate(m_prefGetItem)).GetComponent<GetItem>();
				
				getItem.Begin(this.gameObject, 
					m_strDrawTextList[m_iGetCount], 
					m_iconTypeList[m_iGetCount],
                    m_iRealityList[m_iGetCount],
					m_v3BeginPosition,
					m_v3EndPosition );
				
				m_iGetCount++;
				
				// Negative time delays the next popup by 0.8 s, so three entries appear at about
				// 0, 0.8 and 1.6 s.
				m_fTime = -m_fGetItemGapTime;
				
				Util.PlaySEofGetItem();
			}			
		}
		else
		{
			// After the last popup m_fTime started at -0.8, so the box closes about 1.6 s later.
			if( m_fTime > 0.8f)
			{
				TweenAlpha.Begin(m_taTreasureNotOpen.gameObject, 0.3f, 0).ignoreTimeScale = false;
				TweenAlpha.Begin(m_taTreasureOpened.gameObject, 0.3f, 0).ignoreTimeScale = false;
				
				TweenAlpha.Begin(m_spriteBoxShadow.gameObject, 0.3f, 0).ignoreTimeScale = false;
				
				ChangeUpdatePhaseFunc(UpdatePhaseEnd);
			}
		}
	}
	
	void UpdatePhaseEnd()
	{
		// Ends once the opened sprite's fade-out completes, which makes IsRunning false.
		if( m_taTreasureOpened.tweenFactor == 1 )
		{
			ChangeUpdatePhaseFunc(null);
		}
	}
	
	private void ChangeUpdatePhaseFunc( UpdatePhase updatePhase )
	{
		m_updatePhaseFunc = updatePhase;
		m_fTime = 0.0f;
	}
	
	public bool IsRunning()
	{
		return m_updatePhaseFunc != null;
	}
	
	public void Hide()
	{
		// The arrow is turned off first, so after Show it stays hidden until ShowArrow is called.
		HideArrow();
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void ShowArrow( int iRank )
	{
		Color color = Color.white;
		// Rank 1 is red, rank 2 is yellow, and rank 0 or any other rank is a light blue.
		switch(iRank)
		{
		case 0:
		default:
			color = new Color(0,0.5f,1);
			break;
		case 1:
			color = Color.red;
			break;
		case 2:
			color = Color.yellow;
			break;
		}
		
		// A near-instant color tween that sets the arrow's color.
		Util.UITweenerPreBegin(TweenColor.Begin( m_spriteRightArrow.gameObject, 0.01f, color));

		m_spriteRightArrow.gameObject.SetActive(true);
	}
	
	public void HideArrow()
	{
		m_spriteRightArrow.gameObject.SetActive(false);
	}	

    public void SetShadowAngle(float fAngle)
    {
        // The shadow sprite stops rendering, so its alpha tweens in the other methods no longer
        // show it.
        m_spriteBoxShadow.enabled = false;
    }

}
