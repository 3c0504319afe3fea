/*
 * Runs the laboratory screen. Each frame it turns elapsed time into research points stored on
 * Player, keeps one StarMove per point in a ring around each lab, and handles touches. StarMove
 * reports taps back through DropItem, DeleteKira and getItemID, and TouchCollision writes
 * m_iSelectElement. Pressing the center and releasing over a lab opens the ItemSelectView list,
 * and OK turns the chosen items into research EXP. Combo, level and item-get goals pay crystals
 * through one shared helper.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 研究所：時間で溜まった研究成果（キラキラ）をタップしてコインに、コンボでアイテムに。
/// 研究室へ消耗品を回して研究レベルを上げ、研究実績の目標で結晶をもらう。
/// </summary>
public class LaboratoryMain : MainSceneBehaviour {

	/// <summary>
	/// Set in Reinitialize. Start calls Initialize before the first Update, so every method can
	/// rely on it.
	/// </summary>
	private Player _player;

	// 研究室（LaboDataが付いている）
	public GameObject	m_goMetalLab;
	public GameObject	m_goPlantLab;
	public GameObject	m_goLiquidLab;
	public GameObject	m_goJewelLab;
	public GameObject	m_goVirusLab;

	// 中央（押したまま研究室へ引っ張って離すと、その研究室に消耗品を回す）
	public GameObject	m_goCenter;
	// タッチ位置（TouchCollisionが付いている）
	public GameObject	m_goTouchPoint;

	// プレハブ
	public GameObject	m_prefStar;			// StarMove
	public GameObject	m_prefGetCrystal;	// GetCrystal

	// コンボ数
	public UILabel		m_labelCombo;

	// 選択中の研究室の素材タイプ（-1で無し）TouchCollisionが書く
	public int m_iSelectElement = -1;
	// スペシャルで取得したアイテムID（-1で無し）StarMoveが書く
	public int getItemID = -1;

	/// <summary>
	/// In IDLE, touches are handled. In ITEM_LIST, the screen only waits for the list to be
	/// confirmed or closed.
	/// </summary>
	private enum PHASE {
		IDLE,
		ITEM_LIST,
	}
	private PHASE m_phase = PHASE.IDLE;

	private ItemSelectView m_list;

	/// <summary>
	/// Both arrays are indexed by Const.ITEM_TYPE_*. Start fills every index, so each type needs a
	/// lab object with a LaboData.
	/// </summary>
	private GameObject[] m_goLabs = new GameObject[Const.ITEM_TYPE_MAX];
	private LaboData[] m_laboDatas = new LaboData[Const.ITEM_TYPE_MAX];

	// とりあえず５分で１ポイント（SceneManagerの通知と同じ）
	private const double TWINKLE_SECONDS = 300.0;

	// キラキラの置き場所（研究室ごと、最大レベルの上限数）
	private static readonly int KIRA_POS_MAX = Const.RESEARCH_POINT_CAPACITY[Const.RESEARCH_LEVEL_MAX];
	private const float KIRA_RADIUS = 80.0f;
	/// <summary>
	/// A slot whose flag is set but whose star is gone means the star was destroyed without
	/// DeleteKira, which UpdateKira treats as missed.
	/// </summary>
	private StarMove[,] m_kiraStars = new StarMove[Const.ITEM_TYPE_MAX, KIRA_POS_MAX];
	private bool[,] m_bKira = new bool[Const.ITEM_TYPE_MAX, KIRA_POS_MAX];

	// スペシャル（コンボのアイテム）
	private List<StarMove> m_specialStars = new List<StarMove>();

	// 続けて取ったキラキラの数
	private int m_iCombo = 0;
	// 研究実績：コンボ5ごとに目標（最大のコンボボーナス50まで、RESEARCH_PERFORMANCE_COMBO_MAXL段）
	private const int PERFORMANCE_COMBO_STEP = 5;

	// 中央を押している
	private bool m_bCenterPress = false;
	// 消耗品を回す研究室
	private int m_iFeedType = -1;

	// 離しているときのタッチ位置（画面の外）
	private static readonly Vector3 TOUCH_POINT_AWAY = new Vector3( 10000f, 10000f, 0f );

	// チュートリアル
	private static readonly Const.TUTORIAL_TEXT_ID[] TUTORIAL_TEXTS = new Const.TUTORIAL_TEXT_ID[] {
		Const.TUTORIAL_TEXT_ID.LABO_0,
		Const.TUTORIAL_TEXT_ID.LABO_1,
		Const.TUTORIAL_TEXT_ID.LABO_2,
		Const.TUTORIAL_TEXT_ID.LABO_3,
		Const.TUTORIAL_TEXT_ID.LABO_4,
		Const.TUTORIAL_TEXT_ID.LABO_5,
		Const.TUTORIAL_TEXT_ID.LABO_add1,
		Const.TUTORIAL_TEXT_ID.LABO_add2,
		Const.TUTORIAL_TEXT_ID.LABO_add3,
		Const.TUTORIAL_TEXT_ID.LABO_add4,
		Const.TUTORIAL_TEXT_ID.LABO_6,
		Const.TUTORIAL_TEXT_ID.LABO_7,
		Const.TUTORIAL_TEXT_ID.LABO_8,
		Const.TUTORIAL_TEXT_ID.LABO_9,
	};
	/// <summary>
	/// Index into TUTORIAL_TEXTS, and whether that text is currently on screen.
	/// </summary>
	private int m_iTutorialText;
	private bool m_bTutorialText;

	CommonMessageWindow commonMessageWindow
	{
		get { return SceneManager.messageSystem.commonMessageWindow; }
	}

	// Use this for initialization
	void Start () {
		RegisterSceneManager("Laboratory");

		m_goLabs[Const.ITEM_TYPE_METAL] = m_goMetalLab;
		m_goLabs[Const.ITEM_TYPE_PLANT] = m_goPlantLab;
		m_goLabs[Const.ITEM_TYPE_WATER] = m_goLiquidLab;
		m_goLabs[Const.ITEM_TYPE_JEWEL] = m_goJewelLab;
		m_goLabs[Const.ITEM_TYPE_VIRUS] = m_goVirusLab;
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			m_laboDatas[i] = m_goLabs[i].GetComponent<LaboData>();
		}

		Initialize();
	}

	// Update is called once per frame
	void Update () {
		// The shared list can be missing when Start runs. Whole frames are skipped until it
		// exists, so nothing else runs before m_list is usable.
		if( m_list == null ) {
			m_list = SceneManager.itemSelectView;
			return;
		}

		// 閉じている間の分も含めて研究成果を溜める
		UpdateTwinkleTime();
		// 研究成果を出す
		UpdateKira();
		// スペシャルを取った
		UpdateSpecial();

		switch( m_phase ) {
		case PHASE.IDLE:
			UpdateTouch();
			break;
		case PHASE.ITEM_LIST:
			UpdateItemList();
			break;
		}

		if( Util.IsGameStepLaboratoryTutorial() ) {
			LaboratoryTutorialUpdate();
		}
	}

	/// <summary>
	/// 最後のキラキラの時刻から５分で１ポイント、まだ空きのある研究室へ（空きの多いほど出やすい）。
	/// 全部いっぱいの間は時計を進めない。
	/// </summary>
	private void UpdateTwinkleTime()
	{
		int[] iRooms = new int[Const.ITEM_TYPE_MAX];
		int iRoom = 0;
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			// Free space in a lab is its capacity at its research level minus the points already
			// held, clamped at 0.
			iRooms[i] = System.Math.Max( 0, Const.RESEARCH_POINT_CAPACITY[_player.getResearchLevel(i)] - _player.GetTwinkleCount(i) );
			iRoom += iRooms[i];
		}
		// When every lab is full, the clock is reset so time spent full is not banked for later.
		if( iRoom == 0 ) {
			_player.SetLastTwinkleTime();
			return;
		}

		System.TimeSpan span = System.DateTime.Now - _player.GetLastTwinkleTime();
		// Only whole five-minute periods count. For example, 17 minutes gives 1020 / 300 = 3
		// points, and AddTwinkle resets the time, so the extra 2 minutes are lost.
		int iPoint = (int)( span.TotalSeconds / TWINKLE_SECONDS );
		if( iPoint <= 0 ) {
			return;
		}
		// Points beyond the total free space are dropped.
		iPoint = System.Math.Min( iPoint, iRoom );

		int[] iAdds = new int[Const.ITEM_TYPE_MAX];
		for( int n = 0; n < iPoint; n++ )
		{
			// Picks a lab weighted by its free space. With free space {2,0,1,0,0}, values 0 and 1
			// land in lab 0. Value 2 steps past lab 0 (2-2=0), fails lab 1 (0<0), and lands in lab
			// 2. Decrementing afterwards keeps each lab within its space.
			int iRand = Random.Range( 0, iRoom );
			for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
			{
				if( iRand < iRooms[i] ) {
					iAdds[i]++;
					iRooms[i]--;
					iRoom--;
					break;
				}
				iRand -= iRooms[i];
			}
		}
		// AddTwinkleで最後のキラキラの時刻が今になる
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			if( iAdds[i] > 0 ) {
				_player.AddTwinkle( i, iAdds[i] );
			}
		}
	}

	/// <summary>
	/// 研究成果の数だけキラキラを置く。触られずに消えたら置き直し、コンボはそこで終わり
	/// </summary>
	private void UpdateKira()
	{
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			// More points than slots are kept on Player but not drawn until slots free up.
			int iCount = System.Math.Min( _player.GetTwinkleCount(i), KIRA_POS_MAX );
			int iShow = 0;
			for( int p = 0; p < KIRA_POS_MAX; p++ )
			{
				// A star that expired untouched frees its slot and ends the combo.
				if( m_bKira[i, p] && m_kiraStars[i, p] == null ) {
					m_bKira[i, p] = false;
					SetCombo( 0 );
				}
				if( m_bKira[i, p] ) iShow++;
			}
			for( int p = 0; p < KIRA_POS_MAX && iShow < iCount; p++ )
			{
				if( !m_bKira[i, p] ) {
					// A random delay of 0 to 1.5 seconds staggers the stars that appear in the
					// same frame.
					CreateKira( i, p, Random.Range( 0f, 1.5f ) );
					iShow++;
				}
			}
		}
	}

	private void CreateKira( int iType, int iPos, float fDelay )
	{
		StarMove star = CreateStar( string.Format( "Star{0}{1}", Const.ITEM_LIST_TYPES[iType], iPos ), GetKiraPosition( iType, iPos ) );
		star.Init( fDelay, iType, iPos, this );
		// チュートリアルの説明中は消えない
		if( Util.IsGameStepLaboratoryTutorial() ) {
			star.SetAutoEnd( false );
		}
		m_kiraStars[iType, iPos] = star;
		m_bKira[iType, iPos] = true;
	}

	private void CreateSpecial( int iType, int iRank )
	{
		// A special sits on the lab itself, offset by -1 on z like the ring stars.
		StarMove star = CreateStar( string.Format( "SpecialStar{0}{1}", Const.ITEM_LIST_TYPES[iType], iRank ), m_goLabs[iType].transform.localPosition + Vector3.back );
		star.InitSpecial( iType, this, iRank );
		m_specialStars.Add( star );
	}

	private StarMove CreateStar( string strName, Vector3 v3Pos )
	{
		// All stars share the labs' parent, so local positions taken from the labs line up.
		GameObject go = (GameObject)Instantiate( m_prefStar );
		Util.SetParent( go, m_goJewelLab.transform.parent );
		go.name = strName;
		go.transform.localPosition = v3Pos;
		// StarMoveが出てくるときに大きくする
		go.transform.localScale = Vector3.zero;
		return go.GetComponent<StarMove>();
	}

	/// <summary>
	/// 研究室のまわりに円く並べる
	/// </summary>
	private Vector3 GetKiraPosition( int iType, int iPos )
	{
		// Slots are spread evenly around the full circle. Slot 0 is at angle 0, 80 units to the
		// right of the lab.
		double dAngle = System.Math.PI * 2.0 * iPos / KIRA_POS_MAX;
		Vector3 v3 = m_goLabs[iType].transform.localPosition;
		v3.x += (float)System.Math.Cos( dAngle ) * KIRA_RADIUS;
		v3.y += (float)System.Math.Sin( dAngle ) * KIRA_RADIUS;
		v3.z -= 1f;
		return v3;
	}

	/// <summary>
	/// StarMoveから：キラキラを取ったので置き場所を空ける
	/// </summary>
	public void DeleteKira( int iMaterialType, int iPosNum )
	{
		m_bKira[iMaterialType, iPosNum] = false;
		m_kiraStars[iMaterialType, iPosNum] = null;
	}

	/// <summary>
	/// StarMoveから：キラキラを取った。コインを払い、コンボを数える。コンボボーナスでスペシャルを出す
	/// </summary>
	public int DropItem( int iMaterialType )
	{
		// The coins paid depend on that lab's research level.
		int iCoin = _player.getResearchCoin( iMaterialType );
		_player.addCoin( iCoin );

		SetCombo( m_iCombo + 1 );
		// A special appears only when the combo exactly equals an entry of RESEARCH_COMBO_BONUS
		// and the lab's level has an item for it. Saving it on Player first lets Reinitialize
		// rebuild it if the screen is left before it is taken.
		int iRank = System.Array.IndexOf( Const.RESEARCH_COMBO_BONUS, m_iCombo );
		if( iRank >= 0 && _player.getResearchComboItemId( iMaterialType, m_iCombo ) > 0 ) {
			// 取るまで残しておく
			_player.AddSpecialTwinkle( iMaterialType, iRank );
			CreateSpecial( iMaterialType, iRank );
		}

		// 研究実績：コンボ
		int iNext = _player.GetResearchPerformanceCombo();
		// Goal n is reached at combo (n+1)*5. Because the combo restarts at 0, a player already
		// past goal 0 needs a combo of 10 for the next payout.
		if( iNext < Const.RESEARCH_PERFORMANCE_COMBO_MAXL && m_iCombo >= ( iNext + 1 ) * PERFORMANCE_COMBO_STEP ) {
			_player.ChangeNextResearchPerformanceCombo();
			AddPerformanceCrystal( Const.RESEARCH_PERFORMANCE_COMBO_CRYSTAL );
		}
		return iCoin;
	}

	/// <summary>
	/// スペシャルは触られたらアイテムを出す（StarMove.ShowGetItem）
	/// </summary>
	private void UpdateSpecial()
	{
		// The list is walked backwards so RemoveAt does not skip the following entry.
		for( int i = m_specialStars.Count - 1; i >= 0; i-- )
		{
			StarMove star = m_specialStars[i];
			if( star == null ) {
				m_specialStars.RemoveAt( i );
			} else if( star.bTouch ) {
				m_specialStars.RemoveAt( i );
				star.ShowGetItem();
			}
		}

		// 研究実績：アイテム取得
		if( getItemID != -1 ) {
			// Cleared first so each item StarMove reports counts once. Only the first
			// RESEARCH_PERFORMANCE_GETITEM_MAX gets pay crystals.
			getItemID = -1;
			if( _player.GetResearchPerformanceGetItem() < Const.RESEARCH_PERFORMANCE_GETITEM_MAX ) {
				_player.ChangeNextResearchPerformanceGetItem();
				AddPerformanceCrystal( Const.RESEARCH_PERFORMANCE_GETITEM_CRYSTAL );
			}
		}
	}

	/// <summary>
	/// 研究実績：研究レベルがRESEARCH_PERFORMANCE_LVUP_COUNTの各レベルに届いた数（研究室ごと）
	/// </summary>
	private void CheckPerformanceLvUP()
	{
		// Each lab adds one for every threshold in RESEARCH_PERFORMANCE_LVUP_COUNT that its level
		// meets. The loop then pays every goal not yet paid, up to the maximum, as a single
		// crystal popup.
		int iCount = 0;
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			foreach( int iLv in Const.RESEARCH_PERFORMANCE_LVUP_COUNT )
			{
				if( _player.getResearchLevel(i) >= iLv ) iCount++;
			}
		}
		int iCrystal = 0;
		while( _player.GetResearchPerformanceLvUP() < iCount && _player.GetResearchPerformanceLvUP() < Const.RESEARCH_PERFORMANCE_LVUP_MAX )
		{
			_player.ChangeNextResearchPerformanceLvUP();
			iCrystal += Const.RESEARCH_PERFORMANCE_LVUP_CRYSTAL;
		}
		if( iCrystal > 0 ) {
			AddPerformanceCrystal( iCrystal );
		}
	}

	private void AddPerformanceCrystal( int iCrystal )
	{
		// Credits the player first, then shows a GetCrystal effect in front of the center and
		// refreshes the info bar so the new total is visible.
		_player.addExCoin( iCrystal );

		GameObject go = (GameObject)Instantiate( m_prefGetCrystal );
		Util.SetParent( go, m_goJewelLab.transform.parent );
		go.transform.localPosition = m_goCenter.transform.localPosition + Vector3.back * 2;
		go.GetComponent<GetCrystal>().SetCount( iCrystal );

		SceneManager.messageSystem.commonInfoBar.UpdateInfoBar();
	}

	private void SetCombo( int iCombo )
	{
		m_iCombo = iCombo;
		// The label stays empty until the combo reaches 2.
		m_labelCombo.text = ( m_iCombo > 1 ) ? m_iCombo + " Combo" : string.Empty;
	}

	/// <summary>
	/// TouchCollisionから：キラキラを取れるか
	/// </summary>
	public bool IsGettableStar()
	{
		// Star taps are refused while a lab is being chosen, while the list is open, or while a
		// message is shown.
		return m_phase == PHASE.IDLE && !m_bCenterPress && !commonMessageWindow.isRunning;
	}

	/// <summary>
	/// TouchCollisionから：研究室を選べるか（中央を押している間）
	/// </summary>
	public bool IsSelectableElement()
	{
		return m_bCenterPress;
	}

	/// <summary>
	/// タッチ位置を指に合わせる。中央を離したとき研究室の上なら、その研究室を選ぶ
	/// </summary>
	private void UpdateTouch()
	{
		// While the finger is down, the touch point follows it so TouchCollision can mark the lab
		// under it.
		bool bPressed = Util.IsPressed();
		if( bPressed ) {
			Util.SetPos( m_goTouchPoint.transform, Util.GetUIMousePoint() );
			return;
		}

		if( m_bCenterPress ) {
			m_bCenterPress = false;
			for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
			{
				m_laboDatas[i].SetCenterReleased();
			}
			// The selection is read and cleared before it is used, so a later release without a
			// lab under the finger opens nothing.
			int iType = m_iSelectElement;
			m_iSelectElement = -1;
			if( iType >= 0 ) {
				OnSelectElement( iType );
			}
		}
		// Parks the touch point off screen so it collides with nothing while no finger is down.
		Util.SetPos( m_goTouchPoint.transform, TOUCH_POINT_AWAY );
	}

	/// <summary>
	/// 中央を押した（UIButtonMessage OnPress）：研究室のレベルと案内を出す
	/// </summary>
	public void OnCenterPress()
	{
		// Ignored outside IDLE or while a message is shown, so a second press cannot start a
		// selection over an open list.
		if( m_phase != PHASE.IDLE || commonMessageWindow.isRunning ) {
			return;
		}
		m_bCenterPress = true;
		m_iSelectElement = -1;
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			SetLaboData( i );
			m_laboDatas[i].SetCenterPos( m_goCenter.transform.localPosition );
			// The lab animations start 0.1 seconds apart, in type order.
			m_laboDatas[i].SetCenterPressed( i * 0.1f );
		}
	}

	/// <summary>
	/// 研究室を選んだ：その素材タイプの消耗品のリストを出す
	/// </summary>
	public void OnSelectElement( int iType )
	{
		if( m_list == null || m_list.IsRunning() || commonMessageWindow.isRunning || m_phase != PHASE.IDLE ) {
			return;
		}
		m_iFeedType = iType;

		m_list.ClearItems();
		m_list.SetHideGameObject( gameObject );
		m_list.Begin( Const.ITEM_LIST_TYPES[iType] + "List", true, false );
		// The ICON_TYPE value is the item type plus 3.
		m_list.SetIconType( (ItemSelectView.ICON_TYPE)( iType + 3 ) );
		m_list.SetOKButtonLabel( Const.LABO_BUTTON_CAPTION );

		// Sorting by id puts duplicates next to each other, which the grouping below needs.
		List<ItemInv> items = _player.getItemInvs( iType, Const.ITEM_NOT_USED );
		Util.SortItemID( items );

		// 同じアイテムはひとつにまとめて個数を出す
		ItemInv prev = null;
		ItemSelectViewCell cell = null;
		int iNum = 0;
		foreach( ItemInv inv in items )
		{
			// Only a change of id starts a new cell. For ids 5, 5, 7 this gives two cells with
			// counts 2 and 1, since SetItemNum is called on every item.
			if( prev == null || prev.id != inv.id ) {
				iNum = 0;
				cell = m_list.AddItemInv( inv, false, false );
				prev = inv;
			}
			iNum++;
			cell.SetItemNum( iNum );
		}
		m_list.ItemReposition();

		m_phase = PHASE.ITEM_LIST;
		Util.PlaySEofDecision();
	}

	private void UpdateItemList()
	{
		// OK feeds the chosen items. Closing the list without OK only clears the selection, and
		// both return to IDLE.
		if( m_list.IsOKButtonClicked() ) {
			m_list.ReSetOKFlag();
			FeedItems( m_iFeedType );
			m_list.ClearSelectItems();
			m_phase = PHASE.IDLE;
		} else if( !m_list.IsRunning() ) {
			// 閉じた
			m_list.ClearSelectItems();
			m_phase = PHASE.IDLE;
		}
	}

	/// <summary>
	/// 選んだ消耗品を研究に回す：値段の分だけ研究EXP、RESEARCH_EXP_TABLEでレベルアップ
	/// </summary>
	private void FeedItems( int iType )
	{
		List<int> ids = new List<int>();
		int iExp = 0;
		for( int i = 0; i < m_list.SelectedItemCount(); i++ )
		{
			ItemSelectViewCellData item = m_list.GetSelectedItem( i );
			// Each selected copy adds its id once and its price once. For example, 3 copies priced
			// 20 give 60 EXP.
			if( item.itemInv == null ) continue;
			for( int n = 0; n < item.m_iSelectCount; n++ )
			{
				ids.Add( item.m_iID );
				iExp += item.itemInv.price;
			}
		}
		// Nothing selected means no EXP, no deletion and no message.
		if( ids.Count == 0 ) {
			return;
		}

		// The level is read before adding EXP so the message can show it as the old value.
		int iPrevLv = _player.getResearchLevel( iType );
		int iLevelUp = _player.addResearchExp( iType, iExp );
		// 削除でセーブされる
		_player.deleteItems( ids.ToArray() );
		SetLaboData( iType );

		// The effect and the message both depend on whether addResearchExp reported a level-up.
		StarMove star = CreateStar( "LaboEffect", m_goLabs[iType].transform.localPosition + Vector3.back );
		string strMessage;
		if( iLevelUp > 0 ) {
			star.InitLaboUp( this, iType );
			strMessage = string.Format( "{0} Research Level up!\n\nLv{1} -> Lv{2}", Const.ITEM_LIST_TYPES[iType], iPrevLv, _player.getResearchLevel( iType ) );
		} else {
			star.InitLaboAdd( this );
			strMessage = string.Format( "{0} Research\n\nEXP +{1}", Const.ITEM_LIST_TYPES[iType], iExp );
		}
		commonMessageWindow.SetMessage( strMessage, 520, 520 );
		commonMessageWindow.SetSelectTypeOK( "OK" );
		commonMessageWindow.BeginMessageWindow();

		// Checked after the EXP is added so a level reached by this feed pays at once.
		CheckPerformanceLvUP();
	}

	/// <summary>
	/// 研究室のレベルとEXPバー（最大レベルは満タン）
	/// </summary>
	private void SetLaboData( int iType )
	{
		int iLv = _player.getResearchLevel( iType );
		// The integer part is the level and the fraction is the progress to the next one. At level
		// 2, with table entries 100 and 200 and 150 EXP, the value is 2.5. At the maximum level it
		// is level+1, a full bar.
		float fRate = iLv + 1f;
		if( iLv < Const.RESEARCH_LEVEL_MAX ) {
			int iNow = Const.RESEARCH_EXP_TABLE[iLv];
			int iNext = Const.RESEARCH_EXP_TABLE[iLv + 1];
			fRate = iLv + (float)( _player.getResearchExp( iType ) - iNow ) / ( iNext - iNow );
		}
		m_laboDatas[iType].SetData( fRate, iLv );
	}

	/// <summary>
	/// 研究チュートリアル：LABO_の説明を順に出して、次のステップへ
	/// </summary>
	private void LaboratoryTutorialUpdate()
	{
		// Waits until the text on screen is finished before moving to the next one.
		if( m_bTutorialText ) {
			if( !Util.EndTutorialText( TUTORIAL_TEXTS[m_iTutorialText] ) ) {
				return;
			}
			m_bTutorialText = false;
			m_iTutorialText++;
		}

		if( m_iTutorialText < TUTORIAL_TEXTS.Length ) {
			Util.BeginTutorialText( TUTORIAL_TEXTS[m_iTutorialText] );
			m_bTutorialText = true;
		} else {
			// After the last text the tutorial step advances and the way back home is shown again.
			Util.ChangeNextStep();
			SceneManager.messageSystem.commonInfoBar.ShowBackHome();
		}
	}

	public override void Initialize()
	{
		Reinitialize();
	}

	public override void Reinitialize()
	{
		// Runs on every visit. Ring stars are not created here: Cleanup clears their flags, so
		// UpdateKira rebuilds them on the next frame.
		_player = Player.instance;
		m_list = SceneManager.itemSelectView;
		if( m_list != null ) {
			m_list.ClearSelectItems();
		}
		m_phase = PHASE.IDLE;
		m_bCenterPress = false;
		m_iSelectElement = -1;
		getItemID = -1;
		SetCombo( 0 );

		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			SetLaboData( i );
		}

		// 取っていないスペシャル
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			for( int iRank = 0; iRank < Const.RESEARCH_COMBO_BONUS.Length; iRank++ )
			{
				// Specials saved on Player but not yet taken are recreated, one per stored count.
				for( int n = 0; n < _player.GetSpecialTwinkle( i, iRank ); n++ )
				{
					CreateSpecial( i, iRank );
				}
			}
		}

		// チュートリアル中はメニューへ戻れない
		m_iTutorialText = 0;
		// Restarts the tutorial texts from the first one on every visit.
		m_bTutorialText = false;
		if( Util.IsGameStepLaboratoryTutorial() ) {
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
		}
	}

	public override void Cleanup()
	{
		// Destroys every star and clears the slot flags so the next visit rebuilds them. Saved
		// specials stay on Player and come back in Reinitialize.
		for( int i = 0; i < Const.ITEM_TYPE_MAX; i++ )
		{
			for( int p = 0; p < KIRA_POS_MAX; p++ )
			{
				if( m_kiraStars[i, p] != null ) {
					Destroy( m_kiraStars[i, p].gameObject );
				}
				m_kiraStars[i, p] = null;
				m_bKira[i, p] = false;
			}
		}
		foreach( StarMove star in m_specialStars )
		{
			if( star != null ) {
				Destroy( star.gameObject );
			}
		}
		m_specialStars.Clear();
	}
}
