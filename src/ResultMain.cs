/*
 * Runs the result screen shown after a quest. A per-frame state machine, held in m_funcUpdate and
 * called from Update, first applies the quest's rewards and saves. It then counts up coins and
 * EXP, shows each character's level-up and class change, reveals the loot rows, announces a new
 * floor or quest and first-clear crystals, and finally allows returning to the menu.
 * ChangeUpdateFunc switches states and resets the shared timer, and many states wait for the
 * shared message window to close before moving on. Two separate phase machines for Twitter and
 * Facebook run alongside every frame; the share buttons start them, they post m_strSNS and each
 * grants one crystal.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


//--------------------------------------------------------------
//					      ResultMain
//--------------------------------------------------------------
/// <summary>
/// リザルト画面制御クラス
/// </summary>
public class ResultMain : MainSceneBehaviour
{
    /// <summary>
    /// Crystals granted in UpdateInit when a stage is first cleared; UpdateGetExCoin's message
    /// shows the same number.
    /// </summary>
    private const int GET_EXCOIN_COUNT = 10;
    /// <summary>
    /// Divisor for the per-frame count-up step. Because the step is total / this + 1 and so always
    /// exceeds total / this, a count never takes more than this many frames.
    /// </summary>
    private const int COUNT_ANIM_TIME = 120;

    /// <summary>
    /// Seconds the Twitter and Facebook flows keep polling for login or publish permission before
    /// they show an error and give up.
    /// </summary>
    private const float SNS_LOGIN_TIMEOUT = 10f;
    /// <summary>
    /// Seconds after which UpdateLvUpAnim restarts the face and caption animations, which makes
    /// them loop.
    /// </summary>
    private const float LVUP_ANIM_LOOP_TIME = 1.5f;

    public GameObject m_goItemListPrefab;
    public UITable m_tableItemList;
    public GameObject m_goBackButton;
    public UILabel m_labelDungeonName;
    public UILabel m_labelCoin;
    public UILabel m_labelEXP;
    public GameObject m_goLevelUp;
    public UILabel m_labelGetItemInfo;

    /// <summary>
    /// True while the item name panel is faded in, so OnPressed and OnReleased each run their fade
    /// only once per press.
    /// </summary>
    private bool bInfoOpen = false;
	/// <summary>
	/// Set in UpdateInit on a first stage clear and in NewInfoCheck for a new quest; UpdateGetItem
	/// reads it to decide whether the crystal reward step runs.
	/// </summary>
	private bool m_bClearStage = false;

    public GameObject m_goTwitterButton;
    public GameObject m_goFacebookButton;
    private CommonInfoBar commonInfoBar;
    /// <summary>
    /// Current state of the result sequence. ClickLvUpFinish and ClickOK compare against it and
    /// ignore clicks in any other state.
    /// </summary>
    Util.ActionFunc m_funcUpdate = null;
    /// <summary>
    /// Shared by every timed state; ChangeUpdateFunc zeroes it so each state measures time from its
    /// own entry.
    /// </summary>
    float m_fUpdateTimer = 0.0f;
    Player m_player;
    QuestInv m_qInv;
    /// <summary>
    /// The m_iGet values are the totals computed in UpdateInit; the m_iShow values are what the
    /// labels currently display while counting up.
    /// </summary>
    int m_iGetCoin;
    int m_iShowCoin;
    int m_iGetExp;
    int m_iShowExp;
    /// <summary>
    /// Level of m_player.noman before and after the EXP is added. The level-up panel and the class
    /// change check use this pair for every character.
    /// </summary>
    int m_iOldLv;
    int m_iNewLv;
    /// <summary>
    /// One entry per finished floor, in floor order, so index i maps to quest floor i and to the
    /// row name item_ii.
    /// </summary>
    List<Treasure> m_getTreasure;
    /// <summary>
    /// Count of m_getTreasure entries UpdateGetItem has processed, including entries that produced
    /// no row.
    /// </summary>
    int m_iShowGetItemCount;
    /// <summary>
    /// Set by UpdateInit from the game step checks; NewInfoCheck reads them to choose its message
    /// and share text.
    /// </summary>
    bool m_bNewFloor;
    bool m_bNewQuest;
    /// <summary>
    /// Index into m_player.characters of the character whose level-up is on screen. UpdatePreLvUp
    /// leaves the level-up phase once it reaches 3.
    /// </summary>
    int m_iShowLvUpCharNum;

    public UITexture m_textureBack;

    public UILabel m_labelGettingItem;
	public UILabel m_labelGettingCoin;
	public UILabel m_labelGettingEXP;
	public UILabel m_labelGOMenu;

	UILabel m_labelLvUpInfo;
    UILabel m_labelLvUpInfoArrow;
    UILabel m_labelLvUpInfoOld;
    UILabel m_labelLvUpInfoNew;
    GameObject m_goLvUpButton;

    UISprite m_spriteLvUpFace;
    UISprite m_spriteLvUpMess;
    float m_fLvUpAnimTimer;
    /// <summary>
    /// Stats before and after the EXP gain, with one row per character in m_player.characters
    /// order. Columns follow m_strLvUpInfo: level, then HP, ATK and DEF without equipment bonuses.
    /// </summary>
    int[ , ] m_iOldLvInfo = new int[ 3 , 4 ];
    int[ , ] m_iNewLvInfo = new int[ 3 , 4 ];
    string[] m_strLvUpInfo = new string[] { "LV", "HP", "ATK", "DEF" };

    /// <summary>
    /// Steps of the Twitter share flow; UpdateTwitter advances them one at a time. END_TWITTER has
    /// no case, so reaching it ends the flow for good.
    /// </summary>
    enum TWITTER_PHASE
    {
        IGNORE = 0,
        INFO,
        AGREE,
        INIT,
        LOGIN,
        ISLOGIN,
        POST_MESS,
        GET_CRYSTAL,
        END_TWITTER,
    }

    TWITTER_PHASE m_iTwitterPhase = TWITTER_PHASE.IGNORE;
	/// <summary>
	/// Set once the Twitter crystal has been granted; it blocks a second post and a second crystal.
	/// </summary>
	bool m_bTwitterFlag;
    float m_fTwitterTimer = 0.0f;
    /// <summary>
    /// Share text built in NewInfoCheck. It stays empty until then, and both post steps skip
    /// posting while it is empty.
    /// </summary>
    string m_strSNS = string.Empty;

    /// <summary>
    /// Records each character's base stats, subtracting equipment bonuses so only level growth
    /// shows. It must run before addCharaExp; SetNewLvInfo takes the matching snapshot afterwards,
    /// and ShowLevelUpParam prints the pairs. The arrays have three rows, filled in list order.
    /// </summary>
    void SetOldLvInfo()
    {
        int t_iNum = 0;
        foreach (Character tmpChara in m_player.characters)
        {
            m_iOldLvInfo[ t_iNum, 0 ] = tmpChara.level;
            m_iOldLvInfo[ t_iNum, 1 ] = tmpChara.hp - tmpChara.equipHp;
            m_iOldLvInfo[ t_iNum, 2 ] = tmpChara.atk - tmpChara.equipAtk;
            m_iOldLvInfo[ t_iNum, 3 ] = tmpChara.def - tmpChara.equipDef;
            t_iNum++;
        }
    }
    /// <summary>
    /// Same snapshot as SetOldLvInfo, taken after addCharaExp so each row pairs with its old row.
    /// </summary>
    void SetNewLvInfo()
    {
        int t_iNum = 0;
        foreach (Character tmpChara in m_player.characters)
        {
            m_iNewLvInfo[ t_iNum, 0 ] = tmpChara.level;
            m_iNewLvInfo[ t_iNum, 1 ] = tmpChara.hp - tmpChara.equipHp;
            m_iNewLvInfo[ t_iNum, 2 ] = tmpChara.atk - tmpChara.equipAtk;
            m_iNewLvInfo[ t_iNum, 3 ] = tmpChara.def - tmpChara.equipDef;
            t_iNum++;
        }
    }

    /// <summary>
    /// First state; it runs for one frame. It applies every reward of the finished quest, advances
    /// game steps, saves, and hands over to UpdateInitWait. All player changes happen here at once;
    /// the later states only animate numbers that are already applied.
    /// </summary>
    void UpdateInit()
    {
		
		m_labelGettingCoin.text = "Got COINs";
		m_labelGettingEXP.text = "Got EXPs";
		m_labelGettingItem.text = "Acquired treasure(s)";
		m_labelGOMenu.text = "Return to menu";
		
        m_player = Player.instance;
        // Fetched before deleteQuest below, and the rest of the scene reads quest data only
        // through this reference.
        m_qInv = m_player.getCurrentQuestInv();

        m_iGetCoin = 0;
        m_iShowCoin = 0;
        m_iGetExp = 0;
        m_iShowExp = 0;

        m_getTreasure = new List<Treasure>();
        m_iShowGetItemCount = 0;

        // Sums floors 0 to endFloor-1. A quest that ended at floor 0 gives zero coin, zero EXP and
        // an empty treasure list; the counting and item states then finish at once.
        for( int i = 0 ; i < m_qInv.endFloor ; ++ i )
        {
            m_iGetCoin += m_qInv.getQuestFloor( i ).coin;
            m_iGetExp += m_qInv.getQuestFloor( i ).exp;
            m_getTreasure.Add( m_qInv.getQuestFloor( i ).treasure );
        }

        // レベルアップ処理
        m_iOldLv = m_player.noman.level;
        // The two snapshots must bracket addCharaExp: old stats before it, new stats after it.
        SetOldLvInfo();
        m_player.addCharaExp( m_iGetExp );
        m_iNewLv = m_player.noman.level;
        SetNewLvInfo();

        // お金、アイテム追加
        m_player.addCoin( m_iGetCoin );
        // An item id takes precedence over an equipment id. A treasure with both ids zero adds
        // nothing but still holds a slot in m_getTreasure.
        foreach( Treasure tmpTreasure in m_getTreasure )
        {
            if( tmpTreasure.itemId != 0 )
                m_player.addItem( tmpTreasure.itemId, tmpTreasure.num );
            else if( tmpTreasure.equipId != 0 )
                m_player.addEquip( tmpTreasure.equipId, tmpTreasure.num );
        }
        m_player.deleteQuest();

        // チュートリアルクエスト後
        int t_iQuestId = m_qInv.quest.id;
        // Three quest floors make one dungeon floor; for example, endFloor 7 gives dungeon floor
        // 2.
        int t_iDungeonFloor = m_qInv.endFloor / 3;
        // Quest id 0 skips all step handling. If Util.IsGameStepDungeonEnd(id, true) is false,
        // reaching the floor from Util.GetGoFloor advances the step and flags a new floor.
        // Otherwise, if the check with false also holds, the stage clear grants crystals and
        // advances the step, and a new quest is flagged unless all steps are done.
        if( t_iQuestId != 0 )
        {
            if( !Util.IsGameStepDungeonEnd( t_iQuestId, true ) )
            {
                if( t_iDungeonFloor == Util.GetGoFloor( t_iQuestId ) )
                {
                    Util.ChangeNextStep();
                    m_bNewFloor = true;
                }
            }
            else
            {
                if( Util.IsGameStepDungeonEnd( t_iQuestId, false ) )
                {
                    m_bClearStage = true;
                    m_player.addExCoin( GET_EXCOIN_COUNT );
                    Util.ChangeNextStep();
                    if( !Util.IsGameStepAllEnd() )
                        m_bNewQuest = true;
                }
            }
        }


        // Saved once after every reward and step change, so the saved data already holds them
        // before any animation starts.
        m_player.saving();

        // Labels start at zero for the count-up.
        m_labelCoin.text = "0";
        m_labelEXP.text = "0";
        ChangeUpdateFunc( UpdateInitWait );

    }
    /// <summary>
    /// Two-second pause before counting starts; the timer was reset on entry by ChangeUpdateFunc.
    /// </summary>
    void UpdateInitWait()
    {
        m_fUpdateTimer += Time.deltaTime;
        if( m_fUpdateTimer > 2.0f )
            ChangeUpdateFunc( UpdateGetCoin );
    }
    /// <summary>
    /// Adds total / COUNT_ANIM_TIME + 1 each frame in integer math; for example, 500 coins step by
    /// 5 and finish in 100 frames. A click jumps to the total, and the step then overshoots so the
    /// clamp below ends the count in the same frame. With 0 coins the first step of 1 ends it at
    /// once. The info bar is refreshed only when the count ends, and then EXP counting starts.
    /// </summary>
    void UpdateGetCoin()
    {
        if( Util.IsClick() )
            m_iShowCoin = m_iGetCoin;
        m_iShowCoin += Mathf.RoundToInt( m_iGetCoin / COUNT_ANIM_TIME + 1 );
        if( m_iShowCoin >= m_iGetCoin )
        {
            m_iShowCoin = m_iGetCoin;
            commonInfoBar.RefreshCoinData();
            ChangeUpdateFunc( UpdateGetExp );
        }
        m_labelCoin.text = m_iShowCoin.ToString();
    }
    /// <summary>
    /// Same count-up as UpdateGetCoin, for EXP. At the end the bar's EXP and level are refreshed
    /// together, because the level was already raised in UpdateInit.
    /// </summary>
    void UpdateGetExp()
    {
        if( Util.IsClick() )
            m_iShowExp = m_iGetExp;
        m_iShowExp += Mathf.RoundToInt( m_iGetExp / COUNT_ANIM_TIME + 1 );
        if( m_iShowExp >= m_iGetExp )
        {
            m_iShowExp = m_iGetExp;
            commonInfoBar.RefreshExpData();
            commonInfoBar.RefreshLVData();
            ChangeUpdateFunc( UpdatePreLvUp );
        }
        m_labelEXP.text = m_iShowExp.ToString();

    }
    /// <summary>
    /// Runs the level-up display for characters 0, 1 and 2; ClickLvUpFinish re-enters it with the
    /// next index. It first waits for the common message window to close, so a class change message
    /// is never overlapped. The panel is hidden first and opened for this character only if the
    /// noman level changed. After the third character it switches to the item list.
    /// </summary>
    void UpdatePreLvUp()
    {
        if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
        {
            if( m_iShowLvUpCharNum < 3 )
            {
                LevelUpInit();
                if( m_iOldLv != m_iNewLv  )
                {
                    LevelUpInit( m_iShowLvUpCharNum );
                    Util.PlaySEofLvUp();
                }
                ChangeUpdateFunc( UpdateShowLvUpParam );
            }
            else
            {
                ChangeUpdateFunc( UpdateGetItem );
                // Shows the item list's parent and fades the first UISprite below it: the first
                // tween sets alpha to 0 at once, and the second fades it to 1 over 0.3 seconds.
                GameObject t_goTmp = m_tableItemList.transform.parent.gameObject;
                t_goTmp.SetActive( true );
                t_goTmp = m_tableItemList.transform.parent.GetComponentInChildren<UISprite>().gameObject;
                Util.UITweenerPreBegin( TweenAlpha.Begin( t_goTmp, 0.0f, 0.0f ) );
                Util.UITweenerPreBegin( TweenAlpha.Begin( t_goTmp, 0.3f, 1.0f ) );
            }
        }
    }
    /// <summary>
    /// Reveals one stat line every 0.3 seconds: the line count is timer / 0.3 clamped to 0 to 5, so
    /// 0.65 s gives 2 lines, LV and HP. A click adds 2 seconds, which is at least 6 lines and
    /// clamps to 5. Once the fifth line, the rank hint, appears 1.5 s after entry, the state moves
    /// on. Without a level change it hides the panel and goes straight to the class change check.
    /// </summary>
    void UpdateShowLvUpParam()
    {
        m_fUpdateTimer += Time.deltaTime;
        if( m_iOldLv != m_iNewLv )
        {
            if( Util.IsClick() )
                m_fUpdateTimer += 2.0f;

            UpdateLvUpAnim( m_iShowLvUpCharNum );
            int t_iLine = Mathf.Clamp( (int)(m_fUpdateTimer / 0.3f), 0, 5 );

            ShowLevelUpParam( m_iShowLvUpCharNum, t_iLine );

            if( t_iLine > 4 )
                ChangeUpdateFunc( UpdateShowClassChange );
        }
        else
        {
            LevelUpInit();
            ChangeUpdateFunc( UpdateShowClassChange );
        }
    }
    /// <summary>
    /// Entered after the stats and again after each class change message. Once the common message
    /// window is closed, it compares the new noman level with Util.GetClassChangeLevel for the
    /// current character. If the level is reached it opens the class change window; otherwise it
    /// moves to waiting for the next character.
    /// </summary>
    void UpdateShowClassChange()
    {
        if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
        {
            // クラスチェンジ状態の確認
            int t_iLevel = m_iNewLv;
            int t_iClassChangeLevel = Util.GetClassChangeLevel( m_iShowLvUpCharNum );
            if( t_iLevel >= t_iClassChangeLevel )
            {
                ChangeUpdateFunc( UpdateClassChange );
                SceneManager.messageSystem.classChangeWindow.SetClassChangeCharacter( m_iShowLvUpCharNum );
                SceneManager.messageSystem.classChangeWindow.BeginMessageWindow();
            }
            else
            {
                ChangeUpdateFunc( UpdateNextCharLvUpWait );
            }
        }

    }
    /// <summary>
    /// Keeps the face animation looping while the class change window is open. When the window
    /// closes, choice A passes false and the other choice passes true to Util.SetClassChange. It
    /// then shows a finish message with the new class name and returns to UpdateShowClassChange,
    /// which checks again after that message closes.
    /// </summary>
    void UpdateClassChange()
    {
        if( m_iOldLv != m_iNewLv )
            UpdateLvUpAnim( m_iShowLvUpCharNum );

        if( !SceneManager.messageSystem.classChangeWindow.isRunning )
        {
            int t_iNum = m_iShowLvUpCharNum;
            if( SceneManager.messageSystem.classChangeWindow.IsSelectResultClassA() )
                Util.SetClassChange( t_iNum, false );
            else
                Util.SetClassChange( t_iNum, true );

            string t_sMessage = GetClassChangeFinishText( Util.GetClassName( t_iNum ) );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( t_sMessage, 520.0f, 520.0f );
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();

            ChangeUpdateFunc( UpdateShowClassChange );
        }

    }

    /// <summary>
    /// With a level change, it keeps animating, shows the panel's button once and then waits for
    /// ClickLvUpFinish. Without one there is nothing to read, so it advances immediately.
    /// </summary>
    void UpdateNextCharLvUpWait()
    {
        if( m_iOldLv != m_iNewLv )
        {
            UpdateLvUpAnim( m_iShowLvUpCharNum );
            if( !m_goLvUpButton.activeSelf )
                m_goLvUpButton.SetActive( true );
        }
        else
            ClickLvUpFinish();
    }
    /// <summary>
    /// Guarded by the current state, so a press at any other time, or a second press, does nothing.
    /// UpdatePreLvUp picks up the raised index on the next frame.
    /// </summary>
    void ClickLvUpFinish()
    {
        if( m_funcUpdate == UpdateNextCharLvUpWait )
        {
            ChangeUpdateFunc( UpdatePreLvUp );
            m_iShowLvUpCharNum ++;
            LevelUpInit();
            commonInfoBar.RefreshLVData();
        }
    }

    /// <summary>
    /// Reveals one treasure row every 0.2 seconds, each with a sound. A click reveals all remaining
    /// rows in one frame and restarts the timer. When every entry is processed and 0.5 s have
    /// passed, NewInfoCheck runs first because it can set m_bClearStage, and that flag then selects
    /// the crystal step or the finish.
    /// </summary>
    void UpdateGetItem()
    {
        m_fUpdateTimer += Time.deltaTime;
        if( Util.IsClick() )
        {
            for( int i = m_iShowGetItemCount ; i < m_getTreasure.Count ; ++ i )
            {
                ShowGetItem( i );
                m_iShowGetItemCount ++;
                Debug.Log( "all_create" );
                m_fUpdateTimer = 0;
            }
            Util.PlaySEofGetItem();
        }
        if( m_fUpdateTimer > 0.2f && m_iShowGetItemCount < m_getTreasure.Count )
        {
            ShowGetItem( m_iShowGetItemCount );
            m_iShowGetItemCount ++;
            Debug.Log( "create" );
            m_fUpdateTimer = 0;
            Util.PlaySEofGetItem();
        }
        if( m_iShowGetItemCount >= m_getTreasure.Count && m_fUpdateTimer > 0.5f )
        {
            NewInfoCheck();

            if( m_bClearStage )
                ChangeUpdateFunc( UpdateGetExCoin );
            else
                ChangeUpdateFunc( UpdatePreFinish );
        }
    }

    /// <summary>
    /// Waits for the window opened by NewInfoCheck to close. The crystals were already added in
    /// UpdateInit, so this step only announces them, refreshes the crystal display and enables the
    /// share buttons.
    /// </summary>
    void UpdateGetExCoin()
    {
        if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
        {
            string t_sMessage = string.Format( "First-time-complete reward!\n\n Get {0} Crystals.", GET_EXCOIN_COUNT );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( t_sMessage, 520.0f, 520.0f );
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();

            commonInfoBar.RefreshExCoinData();

            m_goTwitterButton.SetActive( true );
            m_goFacebookButton.SetActive( true );

            ChangeUpdateFunc( UpdatePreFinish );
        }       
    }
    /// <summary>
    /// Shows the back button and then parks in UpdateFinish, which does nothing; from then on only
    /// ClickOK and the share flows act.
    /// </summary>
    void UpdatePreFinish()
    {
        if( !m_goBackButton.activeSelf )
            m_goBackButton.SetActive( true );
        ChangeUpdateFunc( UpdateFinish );
    }
    void UpdateFinish()
    {

    }

    /// <summary>
    /// Every state change goes through here so the shared timer restarts. Assigning m_funcUpdate
    /// directly would carry the old elapsed time into the new state.
    /// </summary>
    void ChangeUpdateFunc( Util.ActionFunc func )
    {
        m_funcUpdate = func;
        m_fUpdateTimer = 0.0f;
    }

    /// <summary>
    /// Builds the row for entry iNum. An entry with a count of 0, or an index past the list, gets
    /// no row, though callers still count it. The object name keeps the index as two digits, so 4
    /// gives item_04, which OnPressed parses back. The caption shows dungeon floor and sub-floor,
    /// so index 4 gives 2 - 2.
    /// </summary>
    void ShowGetItem( int iNum )
    {
        if( m_getTreasure.Count > iNum )
        {
            Treasure tmpTreasure = m_getTreasure[ iNum ];
            if( tmpTreasure.num == 0 )
                return;
            GameObject tmpGO = Instantiate( m_goItemListPrefab ) as GameObject;
            tmpGO.name = "item_" + string.Format( "{0:D2}", iNum );
            tmpGO.transform.parent = m_tableItemList.transform;
            tmpGO.transform.localScale = Vector3.one;
            SetItemType( tmpGO, tmpTreasure );

            // Repositions the table after the new child is parented so the row takes its place in
            // the layout.
            m_tableItemList.Reposition();
            UILabel tmpLabel = tmpGO.transform.FindChild( "Label" ).GetComponent<UILabel>();
            tmpLabel.text = ( iNum / 3 + 1 ) + " - " + ( iNum % 3 + 1 );
        }
    }
    void ShowLevelUpParam( int iCharNum, int iLine = 0 )
    {
        iLine = Mathf.Clamp( iLine, 0, 5 );
        m_labelLvUpInfo.text = string.Empty;
        m_labelLvUpInfoArrow.text = string.Empty;
        m_labelLvUpInfoOld.text = string.Empty;
        m_labelLvUpInfoNew.text = string.Empty;

        Util.SetPosX( m_labelLvUpInfoArrow.transform, 60.0f );

        for( int i = 1 ; i <= iLine ; ++ i )
        {
            if( i > 4 )
            {
                // Takes the first entry of Const.CLASS_CHANGE_LEVEL, in array order, that is above
                // the new level. With 10, 20, 30 and level 14, the hint reads 6 more LVs. If no
                // entry is higher the distance stays 0, and a run of full-width spaces is written
                // instead.
                int t_iRestLvT1 = 0;
                for( int k = 0 ; k < 3 ; ++ k )
                {
                    if( Const.CLASS_CHANGE_LEVEL[ k ] > m_iNewLvInfo[ iCharNum, 0 ] )
                        if( t_iRestLvT1 == 0 )
                            t_iRestLvT1 = Const.CLASS_CHANGE_LEVEL[ k ] - m_iNewLvInfo[ iCharNum, 0 ];
                }

                if( t_iRestLvT1 != 0 )
                    m_labelLvUpInfoArrow.text += string.Format( "\n\n {0} more LVs from Rank transformation               ", t_iRestLvT1 );
                else
                    m_labelLvUpInfoArrow.text += "\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000";

            }
            else
            {
                int t_iT1 = i - 1;
                string t_str = m_strLvUpInfo[ t_iT1 ] + " " + m_iOldLvInfo[ iCharNum, t_iT1 ] + " → " + m_iNewLvInfo[ iCharNum, t_iT1 ] + "\n";
                m_labelLvUpInfoArrow.text += t_str;
            }
        }


    }

    /// <summary>
    /// Chooses one of three outcomes from the flags set in UpdateInit: a new dungeon floor, a new
    /// quest, or neither. The first two open a message and set TalkEvent to start at page 0. A new
    /// quest also sets m_bClearStage so UpdateGetItem routes through the crystal step. Every
    /// outcome enables both share buttons, fills m_strSNS and records the quest and dungeon floor
    /// in TalkEvent.
    /// </summary>
    void NewInfoCheck()
    {
        int t_iQuestId = m_qInv.quest.id;
        // Same floor computation as UpdateInit. The new-floor message names the next floor, so
        // endFloor 6 gives floor 2 and the message shows 3.
        int t_iDungeonFloor = m_qInv.endFloor / 3;
        if( m_bNewFloor )
        {
            string t_sMess = string.Format( "Found new information.\n\n{0}\n{1} floor can be explored now.", 
                             m_qInv.quest.name, t_iDungeonFloor + 1 );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( t_sMess, 520.0f, 520.0f );
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();

            m_goTwitterButton.SetActive( true );
            m_goFacebookButton.SetActive( true );
            m_strSNS = string.Format( "Proceeding the game Infection. First time{0}complete {0}{1} floor! #infection", m_qInv.quest.name, t_iDungeonFloor );
            TalkEvent.isEvent = true;
            TalkEvent.textPageNum = 0;
        }
        else if( m_bNewQuest )
        {
            // The next quest is looked up as this id + 1.
            string t_sMess = string.Format( "Found new information. Got information of\n\n{0}.", Quest.ID( t_iQuestId + 1 ).name );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( t_sMess, 520.0f, 520.0f );
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();

            m_bClearStage = true;

            m_goTwitterButton.SetActive( true );
            m_goFacebookButton.SetActive( true );
            m_strSNS = string.Format( "Proceeding the game Infection. First time{0}complete#infection", m_qInv.quest.name );
            TalkEvent.isEvent = true;
            TalkEvent.textPageNum = 0;
        }
        else
        {
            m_goTwitterButton.SetActive( true );
            m_goFacebookButton.SetActive( true );
            // The quest counts as completed when both floor counts divide to the same dungeon
            // floor; for example, maxFloor 9 and endFloor 9 both give 3.
            if( t_iDungeonFloor == m_qInv.quest.maxFloor / 3 )
                m_strSNS = string.Format( "I'm playing the INFECTION now. I completed {0}! #infection", m_qInv.quest.name );
            else
                m_strSNS = string.Format( "I'm playing the INFECTION now. I achieved {0}{1} stage! #infection", m_qInv.quest.name, t_iDungeonFloor );
        }

        TalkEvent.quest = t_iQuestId;
        TalkEvent.floor = t_iDungeonFloor;
    }


    // Use this for initialization
    void Start()
    {
        // Without a current quest the scene leaves for the menu before m_funcUpdate is set, so
        // Update then runs only the idle share flows.
        RegisterSceneManager( null );
        m_player = Player.instance;

        commonInfoBar = SceneManager.messageSystem.commonInfoBar;
        // With auto refresh off, the bar's figures follow the Refresh calls that the counting
        // states make as each count ends.
        commonInfoBar.SetAutoRefreshOff();

        if( m_player.getCurrentQuestInv() == null )
        {
            thisSceneManager.ChangeSceneMenu();
            return;
        }
        // Hides the item name panel at once; OnPressed fades it in later.
        Util.UITweenerPreBegin( TweenAlpha.Begin( m_labelGetItemInfo.panel.gameObject, 0.00001f, 0.0f ) );

        // Removes any rows already in the table before new ones are created.
        foreach( Transform t in m_tableItemList.children )
        {
            Destroy( t.gameObject );
        }

        m_goBackButton.SetActive( false );
        m_goTwitterButton.SetActive( false );
        m_goFacebookButton.SetActive( false );

        QuestInv tmpQinv = m_player.getCurrentQuestInv();
        m_labelDungeonName.text = string.Format( "～ {0} ～", tmpQinv.quest.name );

        m_tableItemList.transform.parent.gameObject.SetActive( false );

        // Resets state before the first frame: the panel is hidden, the clear flag is cleared, and
        // the sequence starts at UpdateInit. FBInit registers the handlers that keep
        // _hasPublishPermission current.
        LevelUpInit();
        m_bClearStage = false;
        m_funcUpdate = UpdateInit;

        FBInit();

        // 使用背景の設定
        int t_iQuestId = Player.instance.getCurrentQuestInv().quest.id;
        // Ids of 0 or less use background 1, and the id is padded to two digits, so 3 loads
        // DungeonBG/DungeonBG03 from Resources.
        if( t_iQuestId <= 0 )
            t_iQuestId = 1;
        string t_sPath = "DungeonBG/DungeonBG" + string.Format( "{0:00}", t_iQuestId );
        Texture t_texBg = Resources.Load<Texture>( t_sPath );
        m_textureBack.mainTexture = t_texBg;
    }
    void Update()
    {
        // The result sequence and both share flows advance every frame, independently, so a share
        // can run while the sequence waits.
        if( m_funcUpdate != null )
            m_funcUpdate();
        UpdateTwitter();
        UpdateFacebook();
    }

    /// <summary>
    /// Picks the icon from the item type, or for equipment from the equipment type, and the frame
    /// from the rarity through Util.GetRealityFrameName. A type that matches none of the listed
    /// constants keeps the prefab's icon sprite. Both sprites end at 64 by 64.
    /// </summary>
    public void SetItemType( GameObject obj, Treasure treasure )
    {
        Debug.Log( treasure.name );
        UISprite t_spIcon = obj.transform.FindChild( "Sprite (icon1)" ).GetComponent<UISprite>();
        UISprite t_spIconFrame = obj.transform.FindChild( "Sprite (icon_frame)" ).GetComponent<UISprite>();
        if( treasure.itemId != 0 )
        {
            if( treasure.item.type == Const.ITEM_TYPE_METAL )
                t_spIcon.spriteName = "MetalIcon";
            else if( treasure.item.type == Const.ITEM_TYPE_PLANT )
                t_spIcon.spriteName = "PlantIcon";
            else if( treasure.item.type == Const.ITEM_TYPE_WATER )
                t_spIcon.spriteName = "WaterIcon";
            else if( treasure.item.type == Const.ITEM_TYPE_JEWEL )
                t_spIcon.spriteName = "JewelIcon";
            else if( treasure.item.type == Const.ITEM_TYPE_VIRUS )
                t_spIcon.spriteName = "VirusIcon";

            t_spIconFrame.spriteName = Util.GetRealityFrameName( treasure.item.rarity );
        }
        else
        {
            if( treasure.equip.type == Const.EQUIP_TYPE_WEAPON )
                t_spIcon.spriteName = "WeaponIcon";
            else if( treasure.equip.type == Const.EQUIP_TYPE_ACCE )
                t_spIcon.spriteName = "AccessoryIcon";

            t_spIconFrame.spriteName = Util.GetRealityFrameName( treasure.equip.rarity );
        }
        t_spIconFrame.transform.localScale = new Vector3( 64, 64, 1.0f );
        t_spIcon.transform.localScale = t_spIconFrame.transform.localScale;
    }

    /// <summary>
    /// With the default of -1 it only hides the panel. Otherwise it shows the panel, looks up its
    /// child widgets by path, restarts the face and caption animation for character iNum, replays
    /// the face tweens, and hides the button until UpdateNextCharLvUpWait shows it. The level-up
    /// states and ShowLevelUpParam write to the widgets found here, so this must run before them.
    /// </summary>
    void LevelUpInit( int iNum = -1 )
    {
        if( iNum == -1 )
        {
            m_goLevelUp.SetActive( false );
            return;
        }

        Character t_character = Player.instance.characters[ iNum ];
        m_goLevelUp.SetActive( true );

        m_spriteLvUpMess = m_goLevelUp.transform.FindChild( "Caption/Sprite" ).GetComponent<UISprite>();
        m_labelLvUpInfo = m_goLevelUp.transform.FindChild( "Information" ).GetComponent<UILabel>();
        m_labelLvUpInfoArrow = m_goLevelUp.transform.FindChild( "InformationArrow" ).GetComponent<UILabel>();
        m_labelLvUpInfoOld = m_goLevelUp.transform.FindChild( "InformationNumOld" ).GetComponent<UILabel>();
        m_labelLvUpInfoNew = m_goLevelUp.transform.FindChild( "InformationNumNew" ).GetComponent<UILabel>();
        m_spriteLvUpFace = m_goLevelUp.transform.FindChild( "Face/Sprite" ).GetComponent<UISprite>();
        m_goLvUpButton = m_goLevelUp.transform.FindChild( "Button" ).gameObject;

        StartLvUpAnim( iNum );
        UpdateLvUpAnim( iNum );
        m_spriteLvUpFace.transform.parent.GetComponent<TweenAlpha>().Play( true );
        m_spriteLvUpFace.transform.parent.GetComponent<TweenAlpha>().Reset();
        m_spriteLvUpFace.transform.parent.GetComponent<TweenPosition>().Play( true );
        m_spriteLvUpFace.transform.parent.GetComponent<TweenPosition>().Reset();
        m_goLvUpButton.SetActive( false );
    }

    void StartLvUpAnim( int iNum )
    {
        // The sprite prefix comes from the character index: 0 gives n, 1 gives c and any other
        // index gives l, for example n_lvup_face.
        string t_sSpriteNameface = ( iNum == 0 ? "n" : iNum == 1 ? "c" : "l" ) + "_lvup_face";
        string t_sSpriteNameMess = ( iNum == 0 ? "n" : iNum == 1 ? "c" : "l" ) + "_lvup_mess";

        m_spriteLvUpFace.spriteName = t_sSpriteNameface + "1";
        m_spriteLvUpMess.spriteName = t_sSpriteNameMess + "1";

        Util.PlaySpriteAnim1Shot( m_spriteLvUpFace, t_sSpriteNameface, 10 );
        Util.PlaySpriteAnim1Shot( m_spriteLvUpMess, t_sSpriteNameMess, 10 );

        m_fLvUpAnimTimer = 0;

    }
    /// <summary>
    /// Called each frame while the panel is shown; restarting after LVUP_ANIM_LOOP_TIME seconds
    /// turns the one-shot animations into a loop.
    /// </summary>
    void UpdateLvUpAnim( int iNum )
    {
        m_fLvUpAnimTimer += Time.deltaTime;
        if( m_fLvUpAnimTimer > LVUP_ANIM_LOOP_TIME )
            StartLvUpAnim( iNum );
    }

    /// <summary>
    /// Acts only in the final state, so pressing back before the sequence ends does nothing. It
    /// advances a pending tutorial step, saves and returns to the menu.
    /// </summary>
    void ClickOK()
    {
        if( m_funcUpdate == UpdateFinish )
        {
			if( Util.IsGameStepDungeonTutorial( false ) )
				Util.ChangeNextStep();

			m_player.saving( false );
            thisSceneManager.ChangeSceneMenu();
        }
    }


    // ゲームアイテムにフォーカスが当たった時点で呼ばれる。
    public void OnPressed( ResultItem item )
    {
        int t_iNum = 0;
        // The last two characters of the object name give the index. For example, "item_12" gives
        // 2 + 1 * 10 = 12.
        t_iNum = int.Parse( item.name[ item.name.Length - 1 ] + string.Empty );
        t_iNum += int.Parse( item.name[ item.name.Length - 2 ] + string.Empty ) * 10;

        // Items show their own name, while equipment names get Const.EQUIP_EX_MATERIAL_NAME in
        // front; the count follows after ×.
        string t_sName = ( m_getTreasure[ t_iNum ].itemId != 0 ? m_getTreasure[ t_iNum ].item.name : Const.EQUIP_EX_MATERIAL_NAME + m_getTreasure[ t_iNum ].equip.name ) + " × " + m_getTreasure[ t_iNum ].num;

        // The panel fades in only when it is closed, so repeated presses do not restart the fade.
        if( !bInfoOpen )
        {
            m_labelGetItemInfo.text = t_sName;
            Util.UITweenerPreBegin( TweenAlpha.Begin( m_labelGetItemInfo.panel.gameObject, 0.2f, 1.0f ) );

            bInfoOpen = true;
        }
    }
    // ゲームアイテムから他のオブジェクトにフォーカスが移った時点で呼ばれる
    public void OnReleased( ResultItem item )
    {
        if( bInfoOpen )
        {
            Util.UITweenerPreBegin( TweenAlpha.Begin( m_labelGetItemInfo.panel.gameObject, 0.2f, 0.0f ) );
            bInfoOpen = false;
        }
    }



    /// <summary>
    /// Starts the flow only from IGNORE, so presses during a flow, or after it has ended, are
    /// ignored.
    /// </summary>
    void ClickTwitter()
    {
        if( m_iTwitterPhase == TWITTER_PHASE.IGNORE )
            m_iTwitterPhase = TWITTER_PHASE.INFO;
    }
    /// <summary>
    /// Advances the share flow by at most one phase per frame: ask, check the network, init, log
    /// in, poll the login, post, award. Each failure shows a message and returns to IGNORE, so the
    /// button can start the flow again. The network is checked both at agreement and before login.
    /// </summary>
    void UpdateTwitter()
    {
        switch( m_iTwitterPhase )
        {
            case TWITTER_PHASE.IGNORE:
                break;

            case TWITTER_PHASE.INFO:
                SceneManager.messageSystem.commonMessageWindow.SetMessage( "Post to Twitter can win you a Crystal.\n\n Post?", 520.0f, 520.0f );
                SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo( "Yes", "No" );
                SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                m_iTwitterPhase = TWITTER_PHASE.AGREE;
                break;

            // Waits for the Yes/No window to close. Yes with a connection opens a buttonless
            // window that stays up until POST_MESS closes it.
            case TWITTER_PHASE.AGREE:
                if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
                {
                    if( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() )
                    {
                        if( Application.internetReachability == NetworkReachability.NotReachable )
                        {
                            SceneManager.messageSystem.commonMessageWindow.SetMessage( "Need internet connection to post on Twitter.", 520.0f, 520.0f );
                            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                            m_iTwitterPhase = TWITTER_PHASE.IGNORE;
                        }
                        else
                        {
                            SceneManager.messageSystem.commonMessageWindow.SetMessage( "Tweeting", 520.0f, 520.0f );
                            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeNon();
                            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                            m_iTwitterPhase = TWITTER_PHASE.INIT;
                        }
                    }
                    else
                        m_iTwitterPhase = TWITTER_PHASE.IGNORE;
                }
                break;

            case TWITTER_PHASE.INIT:
                TwitterAndroid.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET" );
                m_iTwitterPhase = TWITTER_PHASE.LOGIN;
                break;

            case TWITTER_PHASE.LOGIN:
                if( Application.internetReachability == NetworkReachability.NotReachable )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Need internet connection to post on Twitter.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_iTwitterPhase = TWITTER_PHASE.IGNORE;
                }
                else
                {
                    // The next state is entered whether or not the dialog was shown. It then polls
                    // the login and gives up after SNS_LOGIN_TIMEOUT seconds.
                    if( !TwitterAndroid.isLoggedIn() )
                    {
                        TwitterAndroid.showLoginDialog();
                    }
                    m_iTwitterPhase = TWITTER_PHASE.ISLOGIN;
                    m_fTwitterTimer = 0.0f;
                }
                break;
            // The timer grows only while not logged in, and the flow fails after SNS_LOGIN_TIMEOUT
            // seconds of that.
            case TWITTER_PHASE.ISLOGIN:
                if( TwitterAndroid.isLoggedIn() )
                {
                    m_iTwitterPhase = TWITTER_PHASE.POST_MESS;
                    m_fTwitterTimer = 0.0f;
                }
                else
                    m_fTwitterTimer += Time.deltaTime;
                if( m_fTwitterTimer > SNS_LOGIN_TIMEOUT )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Cannot login to Twitter.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_iTwitterPhase = TWITTER_PHASE.IGNORE;
                }
                break;

            case TWITTER_PHASE.POST_MESS:
                // Posts only when there is text and no crystal has been granted yet, then closes
                // the waiting window.
                if( m_strSNS.Length != 0 && !m_bTwitterFlag )
                    TwitterAndroid.postStatusUpdate( m_strSNS );
				SceneManager.messageSystem.commonMessageWindow.EndMessageWindow();
				m_iTwitterPhase = TWITTER_PHASE.GET_CRYSTAL;
				
                break;

            case TWITTER_PHASE.GET_CRYSTAL:
                // The crystal is granted in the frame after the post call, without waiting for a
                // result. m_bTwitterFlag keeps it to one for this screen, and the button is
                // disabled.
                if( !m_bTwitterFlag )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Successfully post to Twitter.\n\n Get 1 Crystal.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_player.addExCoin( 1 );
                }
                m_bTwitterFlag = true;
                m_iTwitterPhase = TWITTER_PHASE.END_TWITTER;

                Util.SetDisableButton(m_goTwitterButton);
                break;
        }
    }

    /// <summary>
    /// Left empty; this scene does its setup in Start.
    /// </summary>
    public override void Initialize()
    {
    }

    public override void Reinitialize()
    {
    }

    public override void Cleanup()
    {
    }







    // ////////////////////////////////////////////////
    // ここからFacebook


    private bool _hasPublishPermission;

    /// <summary>
    /// Facebook flow steps, following TWITTER_PHASE with CHK_ added to wait for publish permission.
    /// END_FACEBOOK has no case and ends the flow.
    /// </summary>
    enum FACEBOOK_PHASE
    {
        IGNORE = 0,
        INFO,
        AGREE,
        INIT,
        LOGIN,
        ISLOGIN,
        CHK_,
        POST_MESS,
        GET_CRYSTAL,
        END_FACEBOOK,
    }
    FACEBOOK_PHASE m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
	/// <summary>
	/// Set once the Facebook crystal has been granted; it blocks a second post and a second
	/// crystal.
	/// </summary>
	bool m_bFacebookFlag;
    float m_fFacebookTimer = 0.0f;

    /// <summary>
    /// Subscribes to FacebookManager events. Graph results are logged, and each time a session
    /// opens or reauthorization succeeds, _hasPublishPermission is reset from whether the session
    /// permissions contain publish_stream. The ISLOGIN and CHK_ phases read that flag.
    /// </summary>
    void FBInit()
    {
        // listen to some events so we know what is going on
        FacebookManager.graphRequestCompletedEvent += result => {
            Utils.logObject( result );
        };

        FacebookManager.sessionOpenedEvent += () => {
            _hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains( "publish_stream" );
        };

        FacebookManager.reauthorizationSucceededEvent += () => {
            _hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains( "publish_stream" );
        };
    }

    /// <summary>
    /// Completion callback for postMessage: an error is logged and nothing else happens; otherwise
    /// the result is logged.
    /// </summary>
    void completionHandler( string error, object result )
    {
        if( error != null )
        {
            Debug.LogError( error );
            return;
        }

        Utils.logObject( result );
    }

    void ClickFacebook()
    {
        if( m_iFacebookPhase == FACEBOOK_PHASE.IGNORE )
            m_iFacebookPhase = FACEBOOK_PHASE.INFO;
    }
    /// <summary>
    /// Same pattern as UpdateTwitter with one extra wait: after login it needs publish permission,
    /// requests it when missing and polls for it in CHK_ with the same timeout.
    /// </summary>
    void UpdateFacebook()
    {
        switch( m_iFacebookPhase )
        {
            case FACEBOOK_PHASE.IGNORE:
                break;

            case FACEBOOK_PHASE.INFO:
                SceneManager.messageSystem.commonMessageWindow.SetMessage( "Post to Facebook can win you a Crystal.\n\n Post?", 520.0f, 520.0f );
                SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo( "Yes", "No" );
                SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                m_iFacebookPhase = FACEBOOK_PHASE.AGREE;
                break;

            case FACEBOOK_PHASE.AGREE:
                if( !SceneManager.messageSystem.commonMessageWindow.isRunning )
                {
                    if( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() )
                    {
                        if( Application.internetReachability == NetworkReachability.NotReachable )
                        {
                            SceneManager.messageSystem.commonMessageWindow.SetMessage( "Need internet connection to post on Facebook.", 520.0f, 520.0f );
                            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                            m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
                        }
                        else
                        {
                            SceneManager.messageSystem.commonMessageWindow.SetMessage( "Posting.", 520.0f, 520.0f );
                            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeNon();
                            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                            m_iFacebookPhase = FACEBOOK_PHASE.INIT;
                        }
                    }
                    else
                        m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
                }
                break;

            case FACEBOOK_PHASE.INIT:
                FacebookAndroid.init( true );
                m_iFacebookPhase = FACEBOOK_PHASE.LOGIN;
                break;

            case FACEBOOK_PHASE.LOGIN:
                if( Application.internetReachability == NetworkReachability.NotReachable )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Need internet connection to post on Facebook.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
                }
                else
                {
                    if( !FacebookAndroid.isSessionValid() )
                        FacebookAndroid.login();
                    m_iFacebookPhase = FACEBOOK_PHASE.ISLOGIN;
                    m_fFacebookTimer = 0.0f;
                }
                break;
            case FACEBOOK_PHASE.ISLOGIN:
                bool t_bRes = false;
                t_bRes = FacebookAndroid.isSessionValid();
                // With a valid session it posts at once if publish permission is already known;
                // otherwise it requests permission and waits in CHK_. The timer restarts for that
                // wait.
                if( t_bRes )
                {
                    if( _hasPublishPermission )
                        m_iFacebookPhase = FACEBOOK_PHASE.POST_MESS;
                    else
                    {
                        string[] permissions = new string[] { "publish_stream" };
                        FacebookAndroid.reauthorizeWithPublishPermissions( permissions, FacebookSessionDefaultAudience.Everyone );
                        m_iFacebookPhase = FACEBOOK_PHASE.CHK_;
                    }
                    m_fFacebookTimer = 0.0f;
                }
                else
                    m_fFacebookTimer += Time.deltaTime;
                if( m_fFacebookTimer > SNS_LOGIN_TIMEOUT )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Cannot login to Facebook.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
                }
                break;

            case FACEBOOK_PHASE.CHK_:
                {
                    // Polls the flag set by FBInit's handlers; the timer grows only while the flag
                    // is false.
                    if( _hasPublishPermission )
                    {
                        m_iFacebookPhase = FACEBOOK_PHASE.POST_MESS;
                        m_fFacebookTimer = 0.0f;
                    }
                    else
                        m_fFacebookTimer += Time.deltaTime;
                    if( m_fFacebookTimer > SNS_LOGIN_TIMEOUT )
                    {
                        SceneManager.messageSystem.commonMessageWindow.SetMessage( "Cannot login to Facebook.", 520.0f, 520.0f );
                        SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                        SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                        m_iFacebookPhase = FACEBOOK_PHASE.IGNORE;
                    }
                    break;
                }

            case FACEBOOK_PHASE.POST_MESS:
                if( m_strSNS.Length != 0 && !m_bFacebookFlag )
                    Facebook.instance.postMessage( m_strSNS, completionHandler );

				SceneManager.messageSystem.commonMessageWindow.EndMessageWindow();
				m_iFacebookPhase = FACEBOOK_PHASE.GET_CRYSTAL;
				
                break;

            case FACEBOOK_PHASE.GET_CRYSTAL:
                // Same one-time crystal as Twitter, guarded by m_bFacebookFlag, after which the
                // button is disabled.
                if( !m_bFacebookFlag )
                {
                    SceneManager.messageSystem.commonMessageWindow.SetMessage( "Successfully post to Facebook.\n\n Get 1 Crystal.", 520.0f, 520.0f );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                    m_player.addExCoin( 1 );
                }
                m_bFacebookFlag = true;
				m_iFacebookPhase = FACEBOOK_PHASE.END_FACEBOOK;

                Util.SetDisableButton(m_goFacebookButton);
                break;
        }
    }

    // ここまでFacebook
    // ////////////////////////////////////////////////


    public static string GetClassChangeText( string charName, string nowClassName, string nextClass1Name, string nextClass1Info, string nextClass2Name, string nextClass2Info )
    {
        // Fills a fixed multi-line template: the character name in the heading, the current class,
        // then two candidate classes, each followed by an indented info line.
        return string.Format(
                      "{0}クラスチェンジ!\n" +
						   "現在のクラス：{1}\n\n" +
						   "次のクラス候補：{2}\n  {3}\n" +
						   "次のクラス候補：{4}\n  {5}\n"
						   , charName, nowClassName, nextClass1Name, nextClass1Info, nextClass2Name, nextClass2Info
                      );
    }
    public static string GetClassChangeFinishText( string className )
    {
		// UpdateClassChange shows this message after a class is chosen.
		return string.Format( "Rank transformation completed\n Current Rank is< {0} >\n", className );
    }
}
