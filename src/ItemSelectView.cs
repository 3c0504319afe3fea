/*
 * A popup list for picking items: callers open it with Begin, fill it through the AddEquipInv and
 * AddItemInv overloads or AddItem, and then poll IsRunning, SelectedItemCount, GetSelectedItem and
 * IsOKButtonClicked. Each data object added becomes a cell instantiated from a prefab under a
 * grid, and a cell's tap comes back into SetSelectedItem, which builds the selection list. In
 * single-select mode, Update calls End as soon as that list exists. In multi-select mode, the OK
 * button shows only once something is chosen, and stacks of more than one go through a quantity
 * sub-panel with hold-to-repeat buttons. End shrinks the view to zero, and a tween callback then
 * clears the running flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelectView : MonoBehaviour {

	/// <summary>
	/// Values are cast to int and stored as a cell's kind, which chooses the IconImg child shown (0
	/// to 7); DEFAULT (0) means the kind comes from the item's type instead.
	/// </summary>
	public enum ICON_TYPE{
		DEFAULT,
		WEAPON,
		ACCESSORY,
		METAL,
		PLANT,
		WATER,
		JEWEL,
		VIRUS
	}

	public GameObject m_prefabItemListViewCell;
	public UIGrid m_gridItemList;
	public GameObject m_goOKButton;
	public GameObject m_goCloseButton;

	/// <summary>
	/// Counts cells added since the last ClearItems; ItemReposition uses it to decide whether the
	/// list can scroll.
	/// </summary>
	private int m_iItemListCount = 0;
	/// <summary>
	/// Chosen data objects. It is null until the first tap after Begin and after a cancel, so
	/// SelectedItemCount tells null (-1) apart from an emptied list (0).
	/// </summary>
	private List<ItemSelectViewCellData> m_selectItem = null;

	/// <summary>
	/// When true, OnOKButton also closes the view; Begin sets it to true on every open.
	/// </summary>
	private bool m_bAutoClose = true;
	private bool m_bMultiSelect = false;
	private bool m_bIsOK = false;
	private bool m_bShowBackButton = false;
	
	/// <summary>
	/// The closed and open scales used by the whole view's scale tweens.
	/// </summary>
	private Vector3 m_v3BeginScale = Vector3.zero;
	private Vector3 m_v3EndScale = Vector3.one;

	private float m_fOpenSpeed = 0.25f;
	
	private bool m_bFade = false;
	
	public GameObject m_goNumSelect;
	
	public GameObject m_goItemList;
	
	public bool m_bIsRunning = false;
	public bool m_bIsEnding = false;
	
	public ICON_TYPE m_iconType = ICON_TYPE.DEFAULT;
	
	private float ListCaptionMax = 330.0f;
	/// <summary>
	/// Object deactivated when the open tween finishes and reactivated, then forgotten, by End.
	/// </summary>
	private GameObject m_goHideGameObject = null;
	/// <summary>
	/// Cell being edited by the quantity panel, from BeginNumSelect until OnSelectCountOK or
	/// cancel.
	/// </summary>
	private ItemSelectViewCell m_selectSubItem;
	
	private bool m_bUpPressed = false;
	private bool m_bDownPressed = false;
	/// <summary>
	/// Hold-to-repeat timer: a press resets it to 0 and the first repeat fires at REPEAT_TIME_END;
	/// each repeat restarts it at REPEAT_TIME_START, so later repeats come every 0.1 s.
	/// </summary>
	private float m_fPressTimer = 0.0f;
	private const float REPEAT_TIME_END = 0.45f;
	private const float REPEAT_TIME_START = 0.35f;
	
	private bool m_bOpenNumSelect = false;
	/// <summary>
	/// Quantity panel state: the count stays between 0 and m_iSelectMax, which is the cell's stack
	/// size.
	/// </summary>
	private int m_iSelectCount = 0;
	private int m_iSelectMax = 0;
	private string m_strSelectName = "";
	public UILabel m_labelNumSelectCaption;
	public UILabel m_labelNumSelectInfo;
	public UILabel m_labelNumSelectNum;
	
	/// <summary>
	/// Current OK label; while it is empty, Update keeps the OK button hidden in multi-select mode.
	/// </summary>
	private string m_strOKButtonText = string.Empty;
	
	/// <summary>
	/// Keeps the view alive across scene loads, registers it with SceneManager and moves it into
	/// the sub-scene.
	/// </summary>
	private void SetSceneManager()
	{
		GameObject.DontDestroyOnLoad( gameObject );
		SceneManager.itemSelectView = this;
		SceneManager.MoveObject2SubScene( gameObject );
		Debug.Log( "DontDestroyOnLoad-ItemSelectView" );
	}
	
	// Use this for initialization
	private void Start () {
		m_goCloseButton.GetComponentInChildren<UILabel>().text = "Close";
		// Starts at zero scale, so the closing tween from End below begins already hidden.
		gameObject.transform.localScale = Vector3.zero;	// CAUTION!
		m_goNumSelect.transform.localScale = Vector3.zero;	// CAUTION!
		// End leaves m_bIsEnding set until its tween's EndRunning callback clears both flags.
		End ();
		SetSceneManager();
	}

	// Update is called once per frame
	private void Update () {
		if( m_bMultiSelect ) {
			// 多重選択
			if( m_strOKButtonText.Length > 0 && m_selectItem != null && m_selectItem.Count != 0 ) {
				if( !m_goOKButton.activeSelf ) {
					// Multi-select shows OK only when a label is set and at least one item is
					// chosen.
					m_goOKButton.SetActive( true );
				}
			} else {
				if( m_goOKButton.activeSelf ) {
					m_goOKButton.SetActive( false );
				}
			}
		} else {
			// 単一選択
			if( m_selectItem != null && !m_bIsEnding ) {
				// The first tap creates m_selectItem, so a single-select view closes on the next
				// frame; m_bIsEnding stops End from running again on every frame of the close
				// tween.
				End();
			}
		}
		
		// Advances the hold-to-repeat timer of the quantity panel; it returns at once when the
		// panel is closed.
		UpdateSelectCount();
		
		// バックボタンでItemSelectViewを閉じる
		if( IsRunning() && Util.IsAndroidBack( false ) ) {
			// The back key closes the quantity panel first, and only a further press cancels the
			// whole view.
			if( m_bOpenNumSelect ) {
				EndNumSelect();
			} else {
				CloseButton();
			}
		}
	}
	
	/// <param name="strName">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetListName( string strName )
	{
		// GameObject.Find searches the whole scene for an active object with this name; if none is
		// found, nothing changes.
		GameObject go = GameObject.Find( "Label-Caption" );
		if( go != null )
		{
			go.GetComponent<UILabel>().text = strName;
		}
		
		// 文字数が増えたら文字サイズを小さくして調整
		if( go != null )
		{
			Util.AdjustXUILabelScale( go.GetComponent<UILabel>(), ListCaptionMax );
		}
	}

	/// <summary>
	/// 効果ラベルの文言を返す
	/// </summary>
	/// <returns>The item text.</returns>
	/// <param name="str">String.</param>
	/// <param name="i">The iterator.</param>
	private string GetItemText(string str, int i)
	{
		// A zero stat yields nothing; any other gives a signed token with a trailing space, e.g.
		// ("ATK", -3) gives "ATK-3 " and ("HP", 5) gives "HP+5 ".
		return (i != 0 ? str + (i > 0 ? "+" : "-") + Mathf.Abs(i) + " " : string.Empty);
	}

	/// <returns>
	/// The <see cref="ItemSelectViewCell"/>
	/// </returns>
	/// <param name='inv'>
	/// Inv.
	/// </param>
	public ItemSelectViewCell AddEquipInv( EquipInv inv , bool bShowPrice = false , bool bSell = false )
	{
		// Keeps the inventory record inside the data, so equipInv and equiped work later; the
		// Equip overload below uses the parameterless constructor and has no such link.
		ItemSelectViewCellData data	= new ItemSelectViewCellData( inv );
		data.m_iID			= inv.equipId;
		// Equipment kinds are type + 1, so type 0 shows IconImg1; a non-DEFAULT m_iconType
		// replaces the kind for every cell added.
		data.m_iKind		= inv.type + 1;
		if( m_iconType != ICON_TYPE.DEFAULT ){
			data.m_iKind	= (int)m_iconType;
		}
		data.m_iReality		= inv.rarity;
		data.m_strName		= inv.name;

		// 効果(hp,atk,def)
		data.m_strParam		= GetItemText("HP", inv.hp) + GetItemText("ATK", inv.atk) + GetItemText("DEF", inv.def);

		// 属性
		data.m_strAttribute = GetItemText("Fire", inv.fire) + GetItemText("Ice", inv.ice) + GetItemText("Light", inv.light) + GetItemText("Dark", inv.dark);

		data.m_bShowPrice	= bShowPrice;
		// Lists opened for selling show Util.GetSellPrice of the price, other lists the raw price.
		data.m_iPrice		= (bSell ? Util.GetSellPrice( inv.price ) : inv.price );
		return AddItem( data );
	}
	/// <returns>
	/// The <see cref="ItemSelectViewCell"/>
	/// </returns>
	/// <param name='inv'>
	/// Inv.
	/// </param>
	public ItemSelectViewCell AddEquipInv( Equip inv , bool bShowPrice = false , bool bSell = false )
	{
		ItemSelectViewCellData data	= new ItemSelectViewCellData();
		data.m_iID			= inv.id;
		data.m_iKind		= inv.type + 1;
		if( m_iconType != ICON_TYPE.DEFAULT ){
			data.m_iKind	= (int)m_iconType;
		}
		data.m_iReality		= inv.rarity;
		data.m_strName		= inv.name;

		// 効果(hp,atk,def)
		data.m_strParam		= GetItemText("HP", inv.hp) + GetItemText("ATK", inv.atk) + GetItemText("DEF", inv.def);
		
		// 属性
		data.m_strAttribute = GetItemText("Fire", inv.fire) + GetItemText("Ice", inv.ice) + GetItemText("Light", inv.light) + GetItemText("Dark", inv.dark);

		data.m_bShowPrice	= bShowPrice;
		data.m_iPrice		= (bSell ? Util.GetSellPrice( inv.price ) : inv.price );
		return AddItem( data );
	}
	
	/// <returns>
	/// The <see cref="ItemSelectViewCell"/>
	/// </returns>
	/// <param name='inv'>
	/// Inv.
	/// </param>
	public ItemSelectViewCell AddItemInv( ItemInv inv , bool bShowPrice = false , bool bSell = false )
	{
		ItemSelectViewCellData data	= new ItemSelectViewCellData( inv );
		data.m_iID			= inv.id;
		// Item kinds are type + 3, so item type 0 shows IconImg3.
		data.m_iKind		= inv.type + 3;
		if( m_iconType != ICON_TYPE.DEFAULT ){
			data.m_iKind	= (int)m_iconType;
		}
		data.m_iReality		= inv.rarity;
		// Name and stats come from the nested item record, while rarity and price come from the
		// inventory entry.
		data.m_strName		= inv.item.name;

		// 効果(hp,atk,def)
		data.m_strParam		= GetItemText("HP", inv.item.hp) + GetItemText("ATK", inv.item.atk) + GetItemText("DEF", inv.item.def);
		
		// 属性
		data.m_strAttribute = GetItemText("Fire", inv.item.fire) + GetItemText("Ice", inv.item.ice) + GetItemText("Light", inv.item.light) + GetItemText("Dark", inv.item.dark);

		data.m_bShowPrice	= bShowPrice;
		data.m_iPrice		= (bSell ? Util.GetSellPrice( inv.price ) : inv.price );
		return AddItem( data );
	}
	/// <returns>
	/// The <see cref="ItemSelectViewCell"/>
	/// </returns>
	/// <param name='inv'>
	/// Inv.
	/// </param>
	public ItemSelectViewCell AddItemInv( Item inv , bool bShowPrice = false , bool bSell = false)
	{
		ItemSelectViewCellData data	= new ItemSelectViewCellData();
		data.m_iID			= inv.id;
		data.m_iKind		= inv.type + 3;
		if( m_iconType != ICON_TYPE.DEFAULT ){
			data.m_iKind	= (int)m_iconType;
		}
		data.m_iReality		= inv.rarity;
		data.m_strName		= inv.name;

		// 効果(hp,atk,def)
		data.m_strParam		= GetItemText("HP", inv.hp) + GetItemText("ATK", inv.atk) + GetItemText("DEF", inv.def);
		
		// 属性
		data.m_strAttribute = GetItemText("Fire", inv.fire) + GetItemText("Ice", inv.ice) + GetItemText("Light", inv.light) + GetItemText("Dark", inv.dark);

		data.m_bShowPrice	= bShowPrice;
		data.m_iPrice		= (bSell ? Util.GetSellPrice( inv.price ) : inv.price );
		return AddItem( data );
	}
	
	/// <returns>
	/// The item count.
	/// </returns>
	public int GetItemCount()
	{
		return m_iItemListCount;
	}
	
	public void ItemReposition()
	{
		// Lays the grid out again and allows dragging only with more than four cells; with four or
		// fewer, the panel is locked and its scrollbar made invisible. AddItem does not call it.
		m_gridItemList.Reposition();
		UIDraggablePanel panel = m_gridItemList.transform.parent.GetComponent<UIDraggablePanel>();
		if( GetItemCount() > 4 )
		{
			panel.enabled = true;
		}
		else
		{
			panel.enabled = false;
			panel.verticalScrollBar.alpha = 0.0f;
		}
	}
	
	/// <returns>
	/// The <see cref="ItemSelectViewCell"/>
	/// </returns>
	/// <param name='item'>
	/// Item.
	/// </param>
	public ItemSelectViewCell AddItem( ItemSelectViewCellData item )
	{
		Transform tInstance =  CreateItemListViewCell( item );
		if( tInstance != null && m_gridItemList != null )
		{
			// Appends the number of cells already in the grid as three digits, e.g. a fourth cell
			// gets "003", so names follow insertion order.
			tInstance.name += string.Format( "{0:D3}", m_gridItemList.GetComponentsInChildren<ItemSelectViewCell>().Length );
			tInstance.parent = m_gridItemList.transform;
			// The cell starts at the grid's own local position, and the grid's Reposition later
			// sets its final place.
			tInstance.localPosition = m_gridItemList.transform.localPosition;
			tInstance.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			m_iItemListCount++;
		}
		
		return tInstance.GetComponent<ItemSelectViewCell>();
	}
	
	/// <returns>
	/// The item list view cell.
	/// </returns>
	/// <param name='item'>
	/// Item.
	/// </param>
	private Transform CreateItemListViewCell( ItemSelectViewCellData item )
	{
		// Cells are instantiated and filled with data here, before AddItem parents them to the
		// grid.
		GameObject goInstance = (GameObject)Instantiate( m_prefabItemListViewCell );
		goInstance.GetComponent<ItemSelectViewCell>().SetData( item );
		
		return goInstance.transform;
	}
	
	/// <returns>
	/// The rarity color.
	/// </returns>
	private Color GetRarityColor( int iRarity )
	{
		// Rarities 0 to 6 map to fixed tints that share one alpha; any other value gives white
		// with that alpha.
		switch( iRarity )
		{
		case 0:	return new Color( 0.0f, 0.5f, 0.5f, 0.627451f );
		case 1:	return new Color( 0.25f, 0.75f, 0.0f, 0.627451f );
		case 2:	return new Color( 0.25f, 0.25f, 0.0f, 0.627451f );
		case 3:	return new Color( 0.5f, 0.5f, 0.0f, 0.627451f );
		case 4:	return new Color( 0.5f, 0.5f, 0.0f, 0.627451f );
		case 5:	return new Color( 0.75f, 0.25f, 0.0f, 0.627451f );
		case 6:	return new Color( 1.0f, 0.0f, 0.0f, 0.627451f );
		default:return new Color( 1.0f, 1.0f, 1.0f, 0.627451f );
		}
	}
	
	public void ClearSelectItems()
	{
		// Empties and drops the list, so afterwards SelectedItemCount returns -1.
		if( m_selectItem != null )
		{
			m_selectItem.Clear();
		}
		m_selectItem = null;
	}
	
	public void ClearItems()
	{
		// Destroy takes effect at the end of the frame, so these cells are still children of the
		// grid until then.
		ItemSelectViewCell[] cells = m_gridItemList.GetComponentsInChildren<ItemSelectViewCell>();
		foreach( ItemSelectViewCell cell in cells )
		{
			Destroy( cell.gameObject );
		}
		
		// スクロールバーを上に戻す
		Vector3 v3 = m_gridItemList.transform.parent.transform.localPosition;
		v3.y = -44.0f;
		m_gridItemList.transform.parent.transform.localPosition = v3;
		Vector4 v4 = m_gridItemList.transform.parent.GetComponent<UIPanel>().clipRange;
		v4.y = 0.0f;
		m_gridItemList.transform.parent.GetComponent<UIPanel>().clipRange = v4;
		v3 = m_gridItemList.transform.parent.localPosition;
		v3.y = -64.0f;
		m_gridItemList.transform.parent.GetComponent<SpringPanel>().target = v3;
		m_gridItemList.transform.parent.GetComponent<SpringPanel>().enabled = true;
		
		// The count is reset before ItemReposition, so the scroll lock is decided with zero cells.
		m_iItemListCount = 0;
		ItemReposition();
	}
	
	/// <param name="cell">
	/// A <see cref="ItemSelectViewCell"/>
	/// </param>
	public void SetSelectedItem( ItemSelectViewCell cell )
	{
		// Cells marked by SetCoinOver ignore taps, with no sound.
		if( !cell.IsSelectable() ){
			return;
		}

		ItemSelectViewCellData item = cell.itemData;
		
		if( m_selectItem == null )
		{
			m_selectItem = new List<ItemSelectViewCellData>();
		}
		
		Util.PlaySEofDecision();
		
		// 個数選択開始
		if( cell.m_iNum > 1 && m_bMultiSelect )
		{
			// In multi-select mode, a stack of more than one opens the quantity panel instead of
			// toggling; OnSelectCountOK stores the result.
			BeginNumSelect( cell );
			return;
		}
		
		// A tap toggles by reference: a data object already chosen is removed, otherwise it is
		// added. In single select, only the list changes, because Update closes the view on the
		// next frame.
		if( m_selectItem.Contains( item ) == true ) {
			m_selectItem.Remove( item );
			if( m_bMultiSelect ) {
				cell.SetSelectNum( 0 );
				cell.SetUnSelect();
			}
		} else {
			m_selectItem.Add( item );
			if( m_bMultiSelect ) {
				cell.SetSelectNum( 1 );
				cell.SetSelect();
			}
		}
	}
	
	/// <returns>
	/// The <see cref="System.Int32"/>
	/// </returns>
	public int SelectedItemCount()
	{
		// -1 means no tap since Begin, or a cancel; 0 means choices were made and then all undone.
		if( m_selectItem ==  null ) {
			return -1;
		}
		
		return m_selectItem.Count;
	}
	
	/// <param name="iNum">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="ItemSelectViewCellData"/>
	/// </returns>
	public ItemSelectViewCellData GetSelectedItem( int iNum = 0 )
	{
		// For iNum of 0 or more, an index past the end returns null, and so does a null list,
		// whose count is -1.
		if( SelectedItemCount() <= iNum ){
			return null;
		}
		
		return m_selectItem[ iNum ];
	}
	
	/// <param name="go">
	/// A <see cref="GameObject"/>
	/// </param>
	public void SetHideGameObject( GameObject go )
	{
		// The object is deactivated when the open tween finishes and shown again by End, which
		// also forgets it.
		m_goHideGameObject = go;
	}
	
	/// <param name="type">
	/// A <see cref="ICON_TYPE"/>
	/// </param>
	public void SetIconType( ICON_TYPE type ) {
		m_iconType = type;
	}
	
	/// <param name="strListName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="bMultiSelect">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <param name="bAutoClose">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void Begin( string strListName , bool bMultiSelect = false , bool bAutoClose = true )
	{
		// Begin resets the icon override, so SetIconType has to be called after Begin to affect
		// the cells added.
		SetIconType( ICON_TYPE.DEFAULT );
		m_bIsEnding		= false;
		m_bIsRunning	= true;
		// リストクリア
		ClearItems();
		m_selectItem	= null;

		// A zero-length tween to the closed scale snaps the view to zero, so the open tween always
		// grows from nothing.
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin( gameObject, 0.0f, m_v3BeginScale ) );
		TweenScale tween = Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin( gameObject, m_fOpenSpeed, m_v3EndScale ) );
		
		SetListName( strListName );
		
		m_bMultiSelect	= bMultiSelect;
		// This label is replaced with an empty one at the end of Begin, so the OK button ends up
		// hidden until the caller calls SetOKButtonLabel.
		SetOKButtonLabel( "Close" );
		ReSetOKFlag();
		
		this.gameObject.SetActive( true );
		
		m_bAutoClose = true;	// 常にフラグ有効
		// If the shared info bar's back-home button is visible, it is hidden and remembered, so
		// End can show it again.
		if( SceneManager.messageSystem.commonInfoBar.IsShowBackHome() )
		{
			// バックボタン非表示
			m_bShowBackButton = true;
			SceneManager.messageSystem.commonInfoBar.HideBackHome();
		}
		
		
		// フェード処理
		m_bFade = true;
		// When the open tween finishes, HideGameObject deactivates the object given to
		// SetHideGameObject.
		tween.callWhenFinished = "HideGameObject";
		tween.eventReceiver = this.gameObject;

		// Cakeボタンは消しておく
		SetOKButtonLabel(string.Empty);
	}
	
	public void ReSetOKFlag()
	{
		m_bIsOK = false;
	}
	
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsOKButtonClicked()
	{
		// Cleared by Begin through ReSetOKFlag; it stays true after End, so callers can read it
		// once the view has closed.
		return m_bIsOK;
	}
	
	/// <summary>
	/// 閉じる;
	/// </summary>
	public void End()
	{
		// m_bIsRunning stays true until the close tween calls EndRunning, so IsRunning still
		// reports true during the shrink animation.
		m_bIsEnding = true;
		TweenScale tween = Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin( gameObject, m_fOpenSpeed, m_v3BeginScale ) );
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "EndRunning";
		// Cells are destroyed straight away, while the view is still shrinking.
		ClearItems();
		if( m_bShowBackButton )
		{
			SceneManager.messageSystem.commonInfoBar.ShowBackHome();
		}
		m_bShowBackButton = false;
		m_bFade = false;
		// 非表示にしておいたGameObjectを戻しておく
		if( m_goHideGameObject != null )
		{
			m_goHideGameObject.SetActive( true );
			m_goHideGameObject = null;
		}
	}
	
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsRunning()
	{
		return m_bIsRunning;
	}
	
	/* callback */
	public void CloseButton()
	{
		// Dropping the selection before End makes SelectedItemCount return -1, which is how a
		// cancel differs from a choice.
		m_selectItem = null;
		End();
		Util.PlaySEofCancel();
	}
	
	public void OnOKButton()
	{
		m_bIsOK = true;
		if( m_bAutoClose == true )
		{
			End();
		}
		Util.PlaySEofDecision();
	}
	
	/// <param name="strLabel">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetOKButtonLabel( string strLabel = "" )
	{
		// An empty label hides the button and also stops Update from showing it again in
		// multi-select mode.
		if( strLabel.Length == 0 ) {
			m_strOKButtonText = string.Empty;
			m_goOKButton.SetActive( false );
		} else {
			m_strOKButtonText = strLabel;
			m_goOKButton.SetActive( true );
			m_goOKButton.GetComponentInChildren<UILabel>().text = m_strOKButtonText;
		}
	}

	/// <summary>
	/// Gets the selectinfo text.
	/// </summary>
	/// <returns>The num select info.</returns>
	private string GetNumSelectInfo()
	{
		return string.Format( "You have{0} \nSelect the amount of it.", m_iSelectMax );
	}
	/// <summary>
	/// Gets the selectinfo text.
	/// </summary>
	/// <returns>The num select info.</returns>
	private string GetNumSelectNum()
	{
		// NGUI colour markup: the chosen count in red, then the stack size, e.g. 2/5.
		return string.Format( "[FF0000]{0}[-]/{1}", m_iSelectCount, m_iSelectMax );
	}
	
	private void UpdateSelectCount()
	{
		if( !m_bOpenNumSelect ) {
			return;
		}
		// While a button is held, the first repeat fires 0.45 s after the press, then every 0.1 s,
		// because the timer restarts at 0.35.
		if( m_bUpPressed || m_bDownPressed ){
			m_fPressTimer += Time.deltaTime;
			if( m_fPressTimer >= REPEAT_TIME_END ){
				if( m_bUpPressed ) {
					CountUp();
				} else {
					CountDown();
				}
				m_fPressTimer = REPEAT_TIME_START;
			}
		}
	}
	
	private void OnSelectCountNO()
	{
		Debug.Log( "OnSelectCountNO" );
		EndNumSelect();
		Util.PlaySEofCancel();
	}
	/// <summary>
	/// Writes the count to the cell, then brings the list in line: a count of 0 removes the data if
	/// present, and any other count adds it once. SetSelectedItem created m_selectItem before it
	/// opened this panel.
	/// </summary>
	private void OnSelectCountOK()
	{
		Debug.Log( "OnSelectCountOK" );
		m_selectSubItem.SetSelectNum( m_iSelectCount );
		if( m_iSelectCount == 0 ) {
			if( m_selectItem.Contains( m_selectSubItem.m_itemData ) == true ) {
				m_selectItem.Remove( m_selectSubItem.m_itemData );
				if( m_bMultiSelect ) {
					m_selectSubItem.SetUnSelect();
				}
			}
		} else {
			if( !m_selectItem.Contains( m_selectSubItem.m_itemData ) ) {
				m_selectItem.Add( m_selectSubItem.m_itemData );
				if( m_bMultiSelect ) {
					m_selectSubItem.SetSelect();
				}
			}
		}
		EndNumSelect();
		Util.PlaySEofDecision();
	}
	private void OnSelectCountClear()
	{
		Debug.Log( "OnSelectCountClear" );
		CountClear();
		Util.PlaySEofCancel();
	}
	private void OnSelectCountMax()
	{
		Debug.Log( "OnSelectCountMax" );
		CountMax();
		Util.PlaySEofDecision();
	}
	/// <summary>
	/// A press steps the count once at once and arms the repeat timer; the matching Release handler
	/// disarms it.
	/// </summary>
	private void OnSelectCountUpPress()
	{
		CountUp();
		Debug.Log( "OnSelectCountUpPress" );
		m_bUpPressed = true;
		m_fPressTimer = 0.0f;
		Util.PlaySEofDecision();
	}
	private void OnSelectCountUpRelease()
	{
		Debug.Log( "OnSelectCountUpRelease" );
		m_bUpPressed = false;
		m_fPressTimer = 0.0f;
	}
	private void OnSelectCountDownPress()
	{
		CountDown();
		Debug.Log( "OnSelectCountDownPress" );
		m_bDownPressed = true;
		m_fPressTimer = 0.0f;
		Util.PlaySEofDecision();
	}
	private void OnSelectCountDownRelease()
	{
		Debug.Log( "OnSelectCountDownRelease" );
		m_bDownPressed = false;
		m_fPressTimer = 0.0f;
	}
	private void CountDown()
	{
		// Clamps at 0: stepping down from 0 stays at 0.
		--m_iSelectCount;
		if( m_iSelectCount <= 0 ) {
			CountClear();
		}
		m_labelNumSelectNum.text = GetNumSelectNum();
	}
	private void CountUp()
	{
		// Clamps at the stack size: with a maximum of 5, stepping up from 5 gives 6, which
		// CountMax resets to 5.
		++m_iSelectCount;
		if( m_iSelectCount >= m_iSelectMax ) {
			CountMax();
		}
		m_labelNumSelectNum.text = GetNumSelectNum();
	}
	private void CountClear()
	{
		m_iSelectCount = 0;
		m_labelNumSelectNum.text = GetNumSelectNum();
	}
	private void CountMax()
	{
		m_iSelectCount = m_iSelectMax;
		m_labelNumSelectNum.text = GetNumSelectNum();
	}
	
	/// <param name="selectItem">
	/// A <see cref="ItemSelectViewCell"/>
	/// </param>
	private void BeginNumSelect( ItemSelectViewCell selectItem )
	{
		// Starts from the cell's earlier chosen count so that reopening shows it, and hides the
		// item list while the panel is open.
		m_selectSubItem = selectItem;
		m_iSelectMax = m_selectSubItem.m_iNum;
		m_iSelectCount = m_selectSubItem.selectCount;
		m_strSelectName = m_selectSubItem.itemData.m_strName;
		m_labelNumSelectCaption.text = m_strSelectName;
		m_labelNumSelectInfo.text = GetNumSelectInfo();
		m_labelNumSelectNum.text = GetNumSelectNum();
		
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin( m_goNumSelect, 0.3f, Vector3.one) );
		m_bOpenNumSelect = true;
		
		m_goItemList.SetActive( false );
	}
	
	private void EndNumSelect()
	{
		// Used by both cancel and confirm; it keeps the count, because the next BeginNumSelect
		// reloads it from the cell anyway.
		Util.UITweenerPreBegin<TweenScale>( TweenScale.Begin( m_goNumSelect, 0.3f, Vector3.zero) );
		m_bOpenNumSelect = false;
		
		m_goItemList.SetActive( true );
	}
	
	/// <summary>
	/// Reached by name through the open tween's callWhenFinished string, so its name has to match
	/// that string.
	/// </summary>
	private void HideGameObject()
	{
		if( m_goHideGameObject != null )
		{
			m_goHideGameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Called by name from End's close tween; only here does IsRunning become false.
	/// </summary>
	private void EndRunning()
	{
		m_bIsRunning = false;
		m_bIsEnding = false;
	}
}
