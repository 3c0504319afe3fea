/*
 * Runs the shop scene as a state machine. Button handlers open the sell list, the
 * storage-expansion or class-reset confirmations, or the RM coin shop, and they set m_phase, which
 * Update advances as each shared window or the list closes. Selling happens in two steps: the list
 * phases only confirm the sale, and the inventory removal and coin payout happen in the idle phase
 * once the list has ended with items still selected. Start caches button colliders and calls
 * Initialize, which passes on to Reinitialize; that reset also runs when the scene resumes.
 * Tapping an NPC slides it away and blocks a group of buttons until it returns.
 */
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------------------------
//	 
//  ショップ メインシーン
//
//--------------------------------------------------------------------------------
public class ShopMain : MainSceneBehaviour
{
//--------------------------------------------------------------------------------
//  Viewer用変数
//--------------------------------------------------------------------------------
    public UILabel labelEquipSell;
    public UILabel labelMaterialSell;
    public UILabel labelEquipMaxUp;
    public UILabel labelMaterialMaxUp;
    public UILabel labelReClassChange;
    public UILabel labelBuyCrystal;
    public UISprite spriteEquipMaxUp;
    public UISprite spriteMaterialMaxUp;
    public UISprite spriteReClassChange;
    public UISprite spriteBuyCrystal;
    /// <summary>
    /// These colliders are not set in the inspector. Start takes each one from the parent of the
    /// matching label, so each label must sit directly under its button object. The NPC handlers
    /// and Reinitialize toggle them to block or restore input.
    /// </summary>
    Collider collEquipSell;
    Collider collMaterialSell;
    Collider collEquipMaxUp;
    Collider collMaterialMaxUp;
    Collider collReClassChange;
    Collider collBuyCrystal;

//--------------------------------------------------------------------------------
//  非Viewer用変数
//--------------------------------------------------------------------------------
    Player                  _player;            //!< プレイヤー情報
    /// <summary>
    /// Shared selection list from SceneManager. It can still be null after Start, in which case
    /// Update only keeps fetching it, and the sell and coin-shop handlers return early.
    /// </summary>
    ItemSelectView          m_list;
    /// <summary>
    /// Current step of Update's state machine. The handlers that open a confirmation set it, and
    /// Reinitialize returns it to IGNORE.
    /// </summary>
    PHASE                   m_phase;
    /// <summary>
    /// Index, 0 to 2, of the character the class-reset flow is checking. It is set to 0 when the
    /// reset is confirmed and stepped past characters whose level is below their class change
    /// level.
    /// </summary>
    int                     iClassChangeChar;

    // NPC描画
	bool					m_bNPC1Move;
	/// <summary>
	/// Sprite and move flag for each NPC. The flag is true from the moment the NPC starts walking
	/// away until its return tween ends; it stops a repeat tap from restarting the tween and gates
	/// re-enabling the buttons.
	/// </summary>
	UISprite				m_spriteNPC1;
	bool					m_bNPC2Move;
	UISprite				m_spriteNPC2;

    /// <summary>
    /// Shortcut to the message window held by SceneManager.messageSystem; the storage and
    /// class-reset code reaches the same window through the full path.
    /// </summary>
    CommonMessageWindow commonMessageWindow
    {
        get { return SceneManager.messageSystem.commonMessageWindow; }
    }

    CommonInfoBar commonInfoBar
    {
        get { return SceneManager.messageSystem.commonInfoBar; }
    }

//--------------------------------------------------------------------------------
//  初期化メソッド
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void Start()
    {
        RegisterSceneManager("Shop");

        collEquipSell = labelEquipSell.transform.parent.GetComponent<Collider>();
        collMaterialSell = labelMaterialSell.transform.parent.GetComponent<Collider>();
        collEquipMaxUp = labelEquipMaxUp.transform.parent.GetComponent<Collider>();
        collMaterialMaxUp = labelMaterialMaxUp.transform.parent.GetComponent<Collider>();
        collReClassChange = labelReClassChange.transform.parent.GetComponent<Collider>();
        collBuyCrystal = labelBuyCrystal.transform.parent.GetComponent<Collider>();

        // Initialize must run after the collider lookups, because Reinitialize enables every
        // collider and fades in each button's children.
        Initialize();
    }


//--------------------------------------------------------------------------------
//  更新メソッド
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void Update()
    {
        // Until the shared list exists, each frame only retries the lookup and returns, so no
        // phase advances.
        if( m_list == null ) {
            m_list = SceneManager.itemSelectView;
            return;
        }

        switch( m_phase ) {
        // 待ち
        case PHASE.IGNORE :
            // The idle phase also carries out the sale: once neither the RM shop nor the list is
            // open, anything still selected is sold. After MESS_WIN3 ends the list with its
            // selection kept, the next frame lands here, while "No" clears the selection first so
            // nothing is sold.
            if( thisSceneManager.IsRMShoping() == false && m_list.IsRunning() == false ) {
                int    iSelectCount = m_list.SelectedItemCount();

                if( iSelectCount > 0 ) {
                    int     iAddCoin = 0;
                    List< int >   iRemoveItemIDs = new List< int >();
                    List< int >   iRemoveEquipIDs = new List< int >();
                    List< EquipInv >   eqRemoveEquipInvsIDs = new List< EquipInv >();

                    // Consumables and stacked equipment add their ID once per selected unit, so a
                    // cell with m_iSelectCount 3 adds its ID three times and three sell prices.
                    // Equipment whose created flag equals Const.EQUIP_CREATED is removed as its
                    // own EquipInv object and priced once.
                    for( int i = 0 ; i < iSelectCount ; i++ ) {
                        ItemSelectViewCellData     item = m_list.GetSelectedItem( i );

                        if( item.itemInv != null ) {
                            for( int iSelected = 0 ; iSelected < item.m_iSelectCount ; iSelected++ ) {
                                iRemoveItemIDs.Add( item.m_iID );
                                iAddCoin += Util.GetSellPrice( item.itemInv.price );
                            }
                        }

                        if( item.equipInv != null ) {
                            if( item.equipInv.created == Const.EQUIP_CREATED ) {
                                eqRemoveEquipInvsIDs.Add( item.equipInv );
                                iAddCoin += Util.GetSellPrice( item.equipInv.price );
                            }
                            else {
                                for( int iSelected = 0 ; iSelected < item.m_iSelectCount ; iSelected++ ) {
                                    iRemoveEquipIDs.Add( item.m_iID );
                                    iAddCoin += Util.GetSellPrice( item.equipInv.price );
                                }
                            }
                        }
                    }

                    // Removal is grouped into one call per kind, and each call is skipped when its
                    // list is empty.
                    if( iRemoveItemIDs.Count != 0 ) {
                        //アイテムをプレイヤーの持ち物から削除
                        _player.deleteItems( iRemoveItemIDs.ToArray() );
                    }

                    if( iRemoveEquipIDs.Count != 0 ) {
                        //アイテムをプレイヤーの持ち物から削除
                        _player.deleteEquips( iRemoveEquipIDs.ToArray() );
                    }

                    if( eqRemoveEquipInvsIDs.Count != 0 ) {
                        //アイテムをプレイヤーの持ち物から削除
                        _player.deleteEquipInvs( eqRemoveEquipInvsIDs.ToArray() );
                    }

                    //コインを増やす
                    _player.addCoin( iAddCoin );

                    // Clearing the selection is what stops this branch from selling the same items
                    // again on the next frame.
                    m_list.ClearSelectItems();

                    // Refreshes the info bar after the coin change.
                    commonInfoBar.UpdateInfoBar();
                }
            }
            break;
        // Waits for the list's OK button, labelled Sell. With nothing selected it ends the list
        // and goes idle; otherwise it totals the price for the first dialog.
        case PHASE.ITEM_LIST :
            //プレイヤーがOKを押したら戻る
            if(m_list.IsOKButtonClicked() == true){
                Debug.Log( m_list.SelectedItemCount() );
                if( m_list.SelectedItemCount() > 0 ) {

                    int     iNeedCoin = 0;
                    // Each cell adds its sell price times its selected count; for example, a cell
                    // whose Util.GetSellPrice gives 50 with 3 selected adds 150. This total is
                    // only shown here, and the payout is summed again in the idle phase.
                    for( int i = 0 ; i < m_list.SelectedItemCount() ; i++ ) {
                        ItemSelectViewCellData     item = m_list.GetSelectedItem( i );
                        if( item.itemInv != null ) {
                            iNeedCoin += Util.GetSellPrice( item.itemInv.price ) * item.m_iSelectCount;
                        }
                        else if( item.equipInv != null ) {
                            iNeedCoin += Util.GetSellPrice( item.equipInv.price ) * item.m_iSelectCount;
                        }
                    }

                    commonMessageWindow.SetSelectTypeOK( "Confirm" );
                    commonMessageWindow.SetMessage(   
                        string.Format(  "Selected item\n\n{0} {1} {2}can be sold","Coin",iNeedCoin,string.Empty )
                        ,520,520 );
                    commonMessageWindow.BeginMessageWindow();
                    m_phase = PHASE.MESS_WIN1;
                }
                else {
                    m_list.End();
                    m_phase = PHASE.IGNORE;
                }
            }
            break;
        // Each message phase waits for the previous window to close before opening the next,
        // giving the order: sale total (OK), sell confirmation (Yes/No), success notice (OK).
        case PHASE.MESS_WIN1 :
            if( commonMessageWindow.isRunning == false ) {
                commonMessageWindow.SetSelectTypeYesNo( "Yes", "No" );
                commonMessageWindow.SetMessage(   
                    string.Format( "Are you sure you want to sell selected item?" )
                    ,520,520 );
                commonMessageWindow.BeginMessageWindow();
                m_phase = PHASE.MESS_WIN2;
            }
            break;
        case PHASE.MESS_WIN2 :
            if( commonMessageWindow.isRunning == false ) {
                // Yes only shows the success notice; the sale itself happens after MESS_WIN3 ends
                // the list.
                if( commonMessageWindow.IsSelectResultYES() == true ) {
                    commonMessageWindow.SetSelectTypeOK( "Confirm" );
                    commonMessageWindow.SetMessage(   
                        string.Format( "Selected item\n\n successfully sold" )
                        ,520,520 );
                    commonMessageWindow.BeginMessageWindow();
                    m_phase = PHASE.MESS_WIN3;
                }
                else {
                    // On "No" nothing is sold: the list has already closed, so the selection is dropped.
                    m_list.ClearSelectItems();
                    m_phase = PHASE.IGNORE;
                }
            }
            break;
        case PHASE.MESS_WIN3 :
            if( commonMessageWindow.isRunning == false ) {
                // Ending the list with the selection intact hands the sale to the idle phase on
                // the next frame.
                m_list.End();
                m_phase = PHASE.IGNORE;
            }
            break;
        // Runs once the Yes/No from ClickItemHaveUp closes, and either answer returns to idle.
        // Only Yes expands storage: for example, itemMax 100 becomes 120, the consumption counter
        // rises by 10 and 10 ex coins are taken. The old maximum is kept so the finish text can
        // show both values.
        case PHASE.ITEM_HAVE_UP :
            if( SceneManager.messageSystem.commonMessageWindow.isRunning == false ) {
                if( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() == true ) {
                    //アイテム所持数拡張
                    int iMaterialroomItemMax = _player.itemMax;
                    _player.itemMax += 20;
                    Player.instance.mm_iItemHaveUpConsumption += 10;
                    //ガチャコイン消費
                    _player.deleteExCoin(10);
                    //終了メッセージ
                    string               sMeterialroomItemHaveMax
                        = string.Format( ShopConst.Text.MATERIAL_MAX_UP_FINISH, iMaterialroomItemMax, _player.itemMax );
                    SceneManager.messageSystem.commonMessageWindow.SetMessage(sMeterialroomItemHaveMax, 520,520 );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                }
                m_phase = PHASE.IGNORE;
            }
            break;
        // Same pattern as the consumables expansion, but in 10-slot steps: for example, equipMax
        // 50 becomes 60 for 10 ex coins, and the finish text formats the old and new maximum.
        case PHASE.EQUIP_HAVE_UP :
            if( SceneManager.messageSystem.commonMessageWindow.isRunning == false ) {
                if( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() == true ) {
                    //装備所持数拡張
                    int iEquipHaveMax = _player.equipMax;
                    _player.equipMax += 10;
                    Player.instance.mm_iEquipHaveUpConsumption += 10;
                    //ガチャコイン消費
                    _player.deleteExCoin(10);
                    //終了メッセージ
                    string               sEquipHaveMax
                        = string.Format( ShopConst.Text.EQUIP_MAX_UP_FINISH, iEquipHaveMax, _player.equipMax );
                    SceneManager.messageSystem.commonMessageWindow.SetMessage(sEquipHaveMax, 520,520 );
                    SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                    SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                }
                m_phase = PHASE.IGNORE;
            }
            break;
        // ClassReset
        case PHASE.CLASS_RECHANGE :
            // After Yes, the back-home control is hidden for the whole reset, 10 ex coins are
            // spent, the class change state of characters 0, 1 and 2 is reset, and the scan starts
            // at character 0. No returns to idle with nothing spent.
            if( SceneManager.messageSystem.commonMessageWindow.isRunning == false ) {
                if( SceneManager.messageSystem.commonMessageWindow.IsSelectResultYES() == true ) {
                    SceneManager.messageSystem.commonInfoBar.HideBackHome();
                    //ガチャコイン消費
                    _player.deleteExCoin(10);
                    //クラス変更回数初期化
                    Util.ResetClassChange(0);
                    Util.ResetClassChange(1);
                    Util.ResetClassChange(2);
                    iClassChangeChar = 0;
                    // ++m_phase relies on the PHASE order, where CLASS_RECHANGE2 directly follows
                    // CLASS_RECHANGE.
                    ++m_phase;
                }
                else {
                    m_phase = PHASE.IGNORE;
                }
            }
            break;
        // Class再設定1
        case PHASE.CLASS_RECHANGE2 :
            // Waits for any open message to close, then moves to the class window if the current
            // character's level has reached Util.GetClassChangeLevel for it, or to the next index
            // otherwise. For example, with a required level of 30, a level-10 character is skipped
            // and a level-40 one opens the window. At index 3 the back-home control returns and
            // the flow ends.
            if( SceneManager.messageSystem.commonMessageWindow.isRunning == false ) {
                if( iClassChangeChar < 3 ){
                    int iClassChangeLevel = Player.instance.characters[iClassChangeChar].level;
                    int iWindowOpenLevel  = Util.GetClassChangeLevel(iClassChangeChar);
                    if( iClassChangeLevel >= iWindowOpenLevel ){
                        ++m_phase;
                    }else{
                        ++iClassChangeChar;
                    }
                } else {
                    SceneManager.messageSystem.commonInfoBar.ShowBackHome();
                    m_phase = PHASE.CLASS_RECHANGE5;
                }
            }
            break;
        // Class再設定2
        case PHASE.CLASS_RECHANGE3 :
            // This step lasts a single frame: it points the class window at the current character,
            // opens it and steps on to CLASS_RECHANGE4 to wait.
            SceneManager.messageSystem.classChangeWindow.SetClassChangeCharacter(iClassChangeChar);
            SceneManager.messageSystem.classChangeWindow.BeginMessageWindow();
            ++m_phase;
            break;
        // Class再設定3
        case PHASE.CLASS_RECHANGE4 :
            // When the class window closes, choosing class A stores false for this character and
            // any other result stores true. The finish message then shows the resulting class
            // name.
            if( SceneManager.messageSystem.classChangeWindow.isRunning == false ) {
                if( SceneManager.messageSystem.classChangeWindow.IsSelectResultClassA() == true ) {
                    Util.SetClassChange(iClassChangeChar, false);
                }else{
                    Util.SetClassChange(iClassChangeChar, true);
                }
                //選んだクラスのテキスト
                string sClassChangeFinish = ResultMain.GetClassChangeFinishText(Util.GetClassName(iClassChangeChar));
                SceneManager.messageSystem.commonMessageWindow.SetMessage( sClassChangeFinish, 520, 520 );
                SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
                SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
                // iClassChangeChar is not advanced here. CLASS_RECHANGE2 waits for the finish
                // message to close and then checks the same index against Util.GetClassChangeLevel
                // again.
                m_phase = PHASE.CLASS_RECHANGE2;
            }
            break;
        // Class再設定
        case PHASE.CLASS_RECHANGE5:
            // Only returns to idle; the back-home control was already restored in CLASS_RECHANGE2.
            m_phase = PHASE.IGNORE;
            break;
        }
    }


//--------------------------------------------------------------------------------
//  ガチャコイン
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickExCoinBuy()
    {
        // Opens the RM coin shop only when the list exists and is not showing. While that shop is
        // open, the idle phase holds back any pending sale.
        if( m_list == null ) {
            return;
        }

        if( m_list.IsRunning() == true ) {
            return;
        }

        thisSceneManager.BeginRMShopList();
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  ガチャコイン特殊アイテム交換品
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickExItemBuy()
    {
        // Same guards as the coin shop button, but the only action is the decision sound.
        if( m_list == null ) {
            return;
        }

        if( m_list.IsRunning() == true ) {
            return;
        }

        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  装備売却
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickWeaponSell()
    {
        // Fills the shared list with unequipped equipment and enters ITEM_LIST; returns with no
        // effect if the list is missing or already open.
        if( m_list == null ) {
            return;
        }

        if( m_list.IsRunning() == true ) {
            return;
        }

        m_list.ClearItems();
        m_list.SetHideGameObject( gameObject );
        m_list.Begin( "EquipList", true, false );
        m_list.SetOKButtonLabel( "Sell" );


        // FindAll with an always-true test returns a new list holding every entry, so the sort
        // below does not reorder the player's own equipInvs.
        List<EquipInv> equips = _player.equipInvs.FindAll( delegate(EquipInv x) {
            return true; 
        });

        // Sorting by equip ID puts copies next to each other, which the stacking loop relies on.
        Util.SortEquipID( equips );


        EquipInv                equipinv = null;
        ItemSelectViewCell      cell = null;
        int                     iCount = 0;
        foreach(EquipInv equip in equips) {
            // A charaId of -1 marks unequipped gear, and only that is offered for sale.
            if( equip.charaId == -1 ) { // 装備していない　今回はＩＤ－１

                // A new cell starts when the ID differs from the last listed entry or the item is
                // a created one; otherwise the current cell's count goes up. For example,
                // unequipped plain IDs 5, 5, 7 give a cell for 5 showing 2 and one for 7 showing
                // 1, while two created items with ID 5 get a cell each.
                if( equipinv == null || equipinv.equipId != equip.equipId || equip.created == Const.EQUIP_CREATED ) {
                    iCount = 0;
                    cell = m_list.AddEquipInv( equip, true, true );
                    cell.SetNew( !equip.equipped );
                    equipinv = equip;
                }
                
                iCount ++;

                if( cell != null ) {
                    cell.SetItemNum( iCount );
                }
            }
        }

        // Repositions after all cells are added. ITEM_LIST then watches for the Sell button.
        m_list.ItemReposition();

        m_phase = PHASE.ITEM_LIST;
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  アイテム売却
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickItemSell()
    {
        // Same flow as equipment selling, but for consumables: every entry is listed, with no
        // equipped filter.
        if( m_list == null ) {
            return;
        }

        if( m_list.IsRunning() == true ) {
            return;
        }

        //アイテムを表示
        m_list.ClearItems();
        m_list.SetHideGameObject( gameObject );

        m_list.Begin( "MaterialList", true, false );
        m_list.SetOKButtonLabel( "Sell" );

        List<ItemInv> items = _player.itemInvs.FindAll( delegate(ItemInv x) {
            return true; 
        });

        Util.SortItemID( items );


        ItemInv             itemInv = null;
        ItemSelectViewCell      cell = null;
        int                     iCount = 0;
        foreach(ItemInv item in items) {

            // After SortItemID, equal ids are adjacent, so each id gets one cell counting its
            // copies; for example, ids 3, 3, 3, 8 give cells showing 3 and 1.
            if( itemInv == null || itemInv.id != item.id ) {
                iCount = 0;
                cell = m_list.AddItemInv( item, true, true );
                itemInv = item;
            }

            iCount ++;

            if( cell != null ) {
                cell.SetItemNum( iCount );
            }
        }

        m_list.ItemReposition();

        m_phase = PHASE.ITEM_LIST;
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  アイテム所持数拡張
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickItemHaveUp()
    {
        // Checks run in order. Under 10 ex coins leads to the RM shop suggestion; otherwise a
        // maximum under 300 opens the Yes/No that ITEM_HAVE_UP resolves; otherwise a limit notice
        // is shown. The cap is tested before the 20-slot step, so 280 can still expand to 300,
        // after which the notice appears.
        if ( 10 > _player.exCoin ) {
            thisSceneManager.SuggestRMShopList();
        }
        else if ( _player.itemMax < 300 ) {
            //messageへ
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo( "Yes", "No" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( ShopConst.Text.MATERIAL_MAX_UP_INFO, 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
            m_phase = PHASE.ITEM_HAVE_UP;
        } else {
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( "You have already reached the maximum storage space of your Consumables Inventory,\n\n it cannot be added anymore.", 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
        }
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  装備所持数拡張
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickEquipHaveUp()
    {
        // Same order of checks as consumables, with a cap of 150 tested before the 10-slot step;
        // for example, 140 can still expand to 150. The sound plays on every branch.
        if ( 10 > _player.exCoin ) {
            thisSceneManager.SuggestRMShopList();
        }
        else if( _player.equipMax < 150 ) {
            //messageへ
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo( "Yes","No" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( ShopConst.Text.EQUIP_MAX_UP_INFO, 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
            m_phase = PHASE.EQUIP_HAVE_UP;
        }
        else {
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( "You have already reached the maximum storage space of your Equipment Inventory,\n\n it cannot be added anymore.", 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
        }
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  クラスチェンジ再設定
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    void ClickClassChangeReset()
    {
        // Gates in order: noman's level must reach Const.CLASS_CHANGE_LEVEL[1], no quest may be in
        // progress, and at least 10 ex coins are needed. Only when all three pass does the Yes/No
        // open and CLASS_RECHANGE take over.
        if( Player.instance.noman.level < Const.CLASS_CHANGE_LEVEL[1] ){
            // 規定のレベルになったらクラス転職出来るようになります
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( "The Rank will be transformed\n when reaching designate level.\n\n The Rank\n\n can be revised once more\n after transformation.", 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
        }else if( Player.instance.getCurrentQuestInv() != null ){
            // 冒険中は転職出来ません
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK( "OK" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( "Cannot transform Rank\n\n during exploration.", 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
        }else if( 10 > _player.exCoin ) {
            thisSceneManager.SuggestRMShopList();
        } else {
            SceneManager.messageSystem.commonMessageWindow.SetSelectTypeYesNo( "Yes", "No" );
            SceneManager.messageSystem.commonMessageWindow.SetMessage( ShopConst.Text.CLASS_RECHANGE_INFO, 520,520 );
            SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
            m_phase = PHASE.CLASS_RECHANGE;
        }
        Util.PlaySEofDecision();
    }


//--------------------------------------------------------------------------------
//  シーン開始 初期化処理
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    public override void Initialize()
    {
        // Scene start and scene resume share the one reset path.
        Reinitialize();
    }


//--------------------------------------------------------------------------------
//  シーン再開 再初期化処理
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    public override void Reinitialize()
    {
        // The player and list are fetched again on each reset; m_list may still be null here,
        // which Update covers by retrying.
        _player = Player.instance;
        m_list = SceneManager.itemSelectView;

        // 選択済アイテムを保持するので、ShopMainが再開されたときに選択済リストをクリアする
        if( m_list != null ) {
            // Without this, the idle phase would sell leftover selections on the first frame back.
            m_list.ClearSelectItems();
        }
		m_phase = PHASE.IGNORE;


        //-------------------- ラベル書き換え --------------------
        labelEquipSell.text = "Sell\nEquipment";
        collEquipSell.enabled = true;
        // Each button gets its collider re-enabled and its children tweened back to full alpha
        // almost at once (0.00001 s), undoing any fade left by the NPC tweens.
        ButtonTweenAlpha( collEquipSell.gameObject,1,0.00001f,0 );

        labelMaterialSell.text = "Sell\nConsumables";
        collMaterialSell.enabled = true;
        ButtonTweenAlpha( collMaterialSell.gameObject,1,0.00001f,0 );

        labelEquipMaxUp.text = ShopConst.Text.EQUIP_MAX_UP_BUTTON;
        Vector3 equip= Vector3.zero;
        equip.Set( 25, 25, 1 );
        labelEquipMaxUp.transform.localScale = equip;
        equip.Set( -30,-30,-1  );
        spriteEquipMaxUp.transform.localPosition = equip;
        collEquipMaxUp.enabled = true;
        ButtonTweenAlpha( collEquipMaxUp.gameObject,1,0.00001f,0 );

        labelMaterialMaxUp.text = ShopConst.Text.MATERIAL_MAX_UP_BUTTON;
        Vector3 consume= Vector3.zero;
        consume.Set( 23, 23, 1 );
        labelMaterialMaxUp.transform.localScale = consume;
        consume.Set( -30,-30,-1 );
        spriteMaterialMaxUp.transform.localPosition = consume;
        collMaterialMaxUp.enabled = true;
        ButtonTweenAlpha( collMaterialMaxUp.gameObject,1,0.00001f,0 );

        labelReClassChange.text = ShopConst.Text.CLASS_RECHANGE_BUTTON;
        Vector3 cc = Vector3.zero;
        cc.Set( -30,-33,-1 );
        spriteReClassChange.transform.localPosition = cc;
        collReClassChange.enabled = true;
        ButtonTweenAlpha( collReClassChange.gameObject,1,0.00001f,0 );

        labelBuyCrystal.text = "Purchase   Crystal";
        Vector3 crystal= Vector3.zero;
        crystal.Set( 30,30,1 );
        labelBuyCrystal.transform.localScale = crystal;
        crystal.Set( 16, 0, -1 );
        spriteBuyCrystal.transform.localPosition = crystal;
        collBuyCrystal.enabled = true;
        ButtonTweenAlpha( collBuyCrystal.gameObject,1,0.00001f,0 );

		// 再初期化のたびにNPC位置を初期化
        if( m_spriteNPC1 != null ) Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC1.gameObject, 0f, Vector3.zero ) ).eventReceiver = null;
		// The NPC is snapped home with a zero-time tween whose event receiver is cleared, so no
		// NPC1Return or NPC1MoveEnd call follows. The flag is therefore reset here, and the
		// colliders were already enabled above.
		m_bNPC1Move = false;

        if( m_spriteNPC2 != null ) Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC2.gameObject, 0f, Vector3.zero ) ).eventReceiver = null;
		m_bNPC2Move = false;
    }


//--------------------------------------------------------------------------------
//  シーン中断 再初期化処理
//  @param なし
//  @return なし
//--------------------------------------------------------------------------------
    public override void Cleanup()
    {
    }

    //--------------------------------------------------------------------------------
    //  立ち道具屋 NPC描画決定処理
    // パラメータ  : なし
    // 戻り値      : なし
    //--------------------------------------------------------------------------------
    void OnNPC1( GameObject go )
    {
        // 素材屋出て行け！
        if( m_bNPC1Move == false ) {
            // NPC
            m_spriteNPC1 = go.transform.GetComponentInChildren<UISprite>();
            // Slides the NPC down 300 units over 2 seconds and chains NPC1Return when it finishes.
            // The sprite is looked up from the tapped object on each accepted tap. The three
            // expansion and class buttons lose their colliders and fade out with delays of 0.3,
            // 0.5 and 0.8 s.
            TweenPosition moveNPC1 = Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC1.gameObject, 2.0f, Vector3.down * 300.0f ) );
            moveNPC1.eventReceiver = gameObject;
            moveNPC1.callWhenFinished = "NPC1Return";
            m_bNPC1Move = true;


            collEquipMaxUp.enabled = false;
            collMaterialMaxUp.enabled = false;
            collReClassChange.enabled = false;
            ButtonTweenAlpha( collEquipMaxUp.gameObject , 0f ,1.3f ,0.3f );
            ButtonTweenAlpha( collMaterialMaxUp.gameObject , 0f ,1.3f ,0.5f );
            ButtonTweenAlpha( collReClassChange.gameObject , 0f ,1.3f ,0.8f );
        }
    }

    /// <summary>
    /// Tween callback: walks the NPC back to its start over 2 seconds and fades the buttons in with
    /// the delays reversed (1, 0.8 and 0.5 s). The colliders stay off until NPC1MoveEnd.
    /// </summary>
    void NPC1Return()
    {
        // 素材屋戻って来い
        TweenPosition moveNPC = Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC1.gameObject, 2.0f, Vector3.zero ) );
        moveNPC.eventReceiver = gameObject;
        moveNPC.callWhenFinished = "NPC1MoveEnd";

        ButtonTweenAlpha( collEquipMaxUp.gameObject , 1f ,1.3f ,1f );
        ButtonTweenAlpha( collMaterialMaxUp.gameObject , 1f ,1.3f ,0.8f );
        ButtonTweenAlpha( collReClassChange.gameObject , 1f ,1.3f ,0.5f );
    }

    /// <summary>
    /// Re-enables the buttons only while a move is still marked, so a call after Reinitialize has
    /// reset the NPC changes nothing.
    /// </summary>
    void NPC1MoveEnd()
    {
        // 素材屋 移動終了
        if( m_bNPC1Move == true ) {
            collEquipMaxUp.enabled = true;
            collMaterialMaxUp.enabled = true;
            collReClassChange.enabled = true;
            m_bNPC1Move = false;
        }
    }

    //--------------------------------------------------------------------------------
    //  立ち武器屋 NPC描画決定処理
    // パラメータ  : なし
    // 戻り値      : なし
    //--------------------------------------------------------------------------------
    void OnNPC2( GameObject go )
    {
        // 素材屋出て行け！
        if( m_bNPC2Move == false ) {
            // NPC
            if( m_spriteNPC2 == null ) m_spriteNPC2 = go.transform.GetComponentInChildren<UISprite>();
            // Same cycle as NPC1, but for the two sell buttons and with a 240-unit drop. Here the
            // sprite is looked up only once and then cached.
            TweenPosition moveNPC2 = Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC2.gameObject, 2.0f, Vector3.down * 240.0f ) );
            moveNPC2.eventReceiver = gameObject;
            moveNPC2.callWhenFinished = "NPC2Return";
            m_bNPC2Move = true;
            
            collEquipSell.enabled = false;
            collMaterialSell.enabled = false;
            ButtonTweenAlpha( collEquipSell.gameObject ,0f , 1.3f ,0.3f );
            ButtonTweenAlpha( collMaterialSell.gameObject ,0f , 1.3f ,0.8f );
        }
    }

    /// <summary>
    /// Brings NPC2 back over 2 seconds and fades the sell buttons in, equipment after 1 s and
    /// consumables after 0.5 s.
    /// </summary>
    void NPC2Return()
    {
        // 素材屋戻って来い
        TweenPosition moveNPC2 = Util.UITweenerPreBegin<TweenPosition>( TweenPosition.Begin( m_spriteNPC2.gameObject, 2.0f, Vector3.zero ) );
        moveNPC2.eventReceiver = gameObject;
        moveNPC2.callWhenFinished = "NPC2MoveEnd";
        
        ButtonTweenAlpha( collEquipSell.gameObject ,1f , 1.3f ,1f);
        ButtonTweenAlpha( collMaterialSell.gameObject ,1f , 1.3f ,0.5f );
    }

    /// <summary>
    /// Ends the NPC2 cycle by re-enabling both sell colliders, guarded by the move flag in the same
    /// way as NPC1MoveEnd.
    /// </summary>
    void NPC2MoveEnd()
    {
        // 素材屋 移動終了
        if( m_bNPC2Move == true ) {
            collEquipSell.GetComponent<Collider>().enabled = true;
            collMaterialSell.GetComponent<Collider>().enabled = true;
            m_bNPC2Move = false;
        }
    }

    //--------------------------------------------------------------------------------
    //  子供含めボタン点灯処理
    // パラメータ  :
    //     GameObject    button              光らす対象のオブジェクト
    //     float         fAlpha              透明度 0=消える　1=点灯
    //     float         fTime               UI点灯にかかる時間
    //     float         fDelay              点灯までのディレイ
    // 戻り値      : なし
    //--------------------------------------------------------------------------------
    void ButtonTweenAlpha( GameObject button , float fAlpha = 1 , float fTime = 0.00001f , float fDelay = 0 )
    {
        // Only direct children of the button are tweened, not the button itself or deeper
        // descendants. Each child gets its own TweenAlpha toward fAlpha over fTime, starting after
        // fDelay seconds.
        for( int i = 0 ; i < button.transform.childCount ; i ++  ){
            TweenAlpha alpha = Util.UITweenerPreBegin<TweenAlpha>( TweenAlpha.Begin( button.transform.GetChild( i ).gameObject , fTime , fAlpha ) );
            alpha.delay = fDelay;
        }
    }    

//--------------------------------------------------------------------------------
//　 内部クラス
//--------------------------------------------------------------------------------
    //==============================
    //フェーズ
    enum PHASE
    {
        /// <summary>
        /// The class-reset flow in Update steps with ++m_phase, so CLASS_RECHANGE through
        /// CLASS_RECHANGE4 must keep this order.
        /// </summary>
        IGNORE,
        ITEM_LIST,
        MESS_WIN1,
        MESS_WIN2,
        MESS_WIN3,
        ITEM_HAVE_UP,
        EQUIP_HAVE_UP,
        CLASS_RECHANGE,
        CLASS_RECHANGE2,
        CLASS_RECHANGE3,
        CLASS_RECHANGE4,
        CLASS_RECHANGE5,
    }
}
