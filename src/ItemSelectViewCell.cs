/*
 * One row of the item select list. SetData fills the name, price, stat and attribute labels, the
 * rarity frame and the kind icon from an ItemSelectViewCellData, and picks the normal or crystal
 * background. A tap reaches SelectItem, which passes the cell to the view's SetSelectedItem; the
 * view then calls SetSelect, SetUnSelect and SetSelectNum to show the choice. SetCoinOver dims the
 * row and blocks any further selection.
 */
using UnityEngine;

public class ItemSelectViewCell : MonoBehaviour {

	/// <summary>
	/// Set by SetData; the view tracks selection by comparing these objects by reference.
	/// </summary>
	public ItemSelectViewCellData m_itemData;

	/// <summary>
	/// Looked up by child name in SetData and null until then, so SetSelect and SetUnSelect need
	/// SetData to have run first.
	/// </summary>
	private GameObject m_goNewIcon;
	private UISprite m_spriteBackGround;
	private UISprite m_spriteCoinWindow;

	private UISprite m_spriteKakinBackGround;	// 課金アイテム用背景

	/// <summary>
	/// Set only by SetCoinOver; IsSelectable returns its inverse.
	/// </summary>
	private bool m_bDontSelect = false;

	/// <summary>
	/// Stack size; the view opens the quantity panel only when it is above 1.
	/// </summary>
	public int m_iNum = 0;
	private int m_iSelectNum = 0;

	/// <summary>
	/// 品名最大幅
	/// </summary>
	private float m_fNameWidth = 380.0f;

	// Use this for initialization
	private void Start () {
	}

	// Update is called once per frame
	private void Update () {
	}

	/// <param name="bNew">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void SetNew( bool bNew )
	{
		if( m_goNewIcon != null )
		{
			m_goNewIcon.SetActive( bNew );
		}
	}
	
	/// <value>
	/// The selected item count.
	/// </value>
	public int selectCount {
		get {return m_iSelectNum;}
	}

	/// <param name="iNum">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void SetItemNum( int iNum )
	{
		// Rebuilds the name label from the data name, adding " × n" only for stacks above one,
		// e.g. "Name × 3".
		ItemSelectViewCellData item	= m_itemData;
		
		Transform trans	= transform.FindChild("Label-ItemName");
		UILabel text = null;
		if( trans != null )
		{
			text = trans.GetComponent<UILabel>();
			if( text != null )
			{
				text.text	= item.m_strName;
				if( iNum > 1 ){
					text.text += " × " + iNum;
				}
				Util.AdjustXUILabelScale( text.text, text, m_fNameWidth );
			}
		}
		
		m_iNum = iNum;
	}

	/// <param name="iNum">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void SetSelectNum( int iNum )
	{
		// Rebuilding from the stored stack size first drops any earlier suffix. Then, for a chosen
		// count from 1 to m_iNum on a stack of more than one, the remaining count is appended,
		// e.g. a stack of 5 with 2 chosen gives "Name × 5（3）".
		SetItemNum( m_iNum );
		if( iNum != 0 && m_iNum > 1 && iNum <= m_iNum ) {
			Transform trans = transform.FindChild("Label-ItemName");
			UILabel text = null;
			if( trans != null )
			{
				text = trans.GetComponent<UILabel>();
				if( text != null )
				{
					text.text += "（" + (m_iNum - iNum) + "）";
					m_iSelectNum = iNum;
					Util.AdjustXUILabelScale( text.text, text, m_fNameWidth );
				}
			}
		}
		m_iSelectNum = iNum;
		m_itemData.m_iSelectCount = m_iSelectNum;
	}

	
	/// <param name="item">
	/// A <see cref="ItemSelectViewCellData"/>
	/// </param>
	public void SetData( ItemSelectViewCellData item )
	{
		m_itemData		= item;
		// The prefab needs NewIcon, Price, IconFrameImg0 to 4, IconImg0 to 7, Background,
		// CoinWindow and KakinBackground children, because their lookups are used without a null
		// check.
		m_goNewIcon		= transform.FindChild( "NewIcon" ).gameObject;
		m_goNewIcon.SetActive( false );

		Transform trans = transform.FindChild("Price");

		trans.gameObject.SetActive( item.m_bShowPrice );
		if( item.m_bShowPrice ){
			trans = transform.FindChild("Price/PriceLabel");
			if( trans != null )
			{
				UILabel text = trans.GetComponent<UILabel>();
				if( text != null )
				{
					// Crystal items show the price text from the crystal table; other items show
					// the integer price.
					if( item.isCrystalItem ){
						text.text = item.crystalPrice;
					}else{
						text.text = item.m_iPrice + "";
					}
				}
			}
		}

		trans = transform.FindChild("Label-ItemName");
		UILabel name = null;
		if( trans != null )
		{
			name = trans.GetComponent<UILabel>();
			if( name != null )
			{
				name.text = item.m_strName;
				Util.AdjustXUILabelScale( name.text, name, m_fNameWidth );
			}
		}

		trans = transform.FindChild("Label-Param");
		UILabel param = null;
		if( trans != null )
		{
			param = trans.GetComponent<UILabel>();
			if( param != null )
			{
				// Crystal items get a wider, wrapped, left-pivoted description label.
				if(item.isCrystalItem){
					param.lineWidth				= 200;
					param.maxLineCount			= 3;
					param.pivot					= UIWidget.Pivot.Left;
					Vector3 tmpScale			= param.transform.localScale;
					tmpScale.x					= 21.0f;
					tmpScale.y					= 21.0f;
					param.transform.localScale	= tmpScale;
					Util.SetPosY( param.transform, -22.0f );
				}
				param.text = item.m_strParam;
			}
		}

		trans = transform.FindChild("Label-Attribute");
		UILabel atri = null;
		if( trans != null )
		{
			atri = trans.GetComponent<UILabel>();
			if( atri != null )
			{
				if(item.isCrystalItem){
					Vector3 tmpScale		= atri.transform.localScale;
					tmpScale.x				= 24.0f;
					tmpScale.y				= 24.0f;
					atri.transform.localScale = tmpScale;
					Util.SetPosY( atri.transform, -38.0f );
					Util.SetPosX( atri.transform, -210.0f );
				}else{
					Util.SetPosY( atri.transform, -38.0f );
					// With no stats, the attribute line moves up 32 units into the empty stat row.
					if( item.m_strParam.Length == 0 ) {
						Util.AddPosY( atri.transform, 32.0f);
					}
				}

				atri.text = item.m_strAttribute;
			}
		}

		trans = transform.FindChild("Label-Equiped");
		UILabel equip = null;
		if( trans != null )
		{
			equip = trans.GetComponent<UILabel>();
			if( equip != null )
			{
				equip.text = string.Empty;
				equip.effectStyle = UILabel.Effect.Outline;
			}
		}

		// Only the frame whose index equals the rarity is shown; crystal items, and rarities
		// outside 0 to 4, show none.
		for( int i = 0; i < 5; ++i )
		{
			trans = transform.FindChild( "IconFrameImg" + i );
			trans.gameObject.SetActive( false );
			if( !item.isCrystalItem ){
				if( i == item.m_iReality )
				{
					trans.gameObject.SetActive( true );
				}
			}
		}

		// Likewise, only the IconImg equal to m_iKind (0 to 7) is shown.
		for( int i = 0; i < 8; ++i )
		{
			trans = transform.FindChild( "IconImg" + i );
			trans.gameObject.SetActive( false );
			if( !item.isCrystalItem ){
				if( item.m_iKind == i )
				{
					trans.gameObject.SetActive( true );
				}
			}
		}

		m_spriteBackGround	= transform.FindChild("Background").GetComponent<UISprite>();
		m_spriteCoinWindow	= transform.FindChild("CoinWindow").GetComponent<UISprite>();
		m_spriteKakinBackGround = transform.FindChild("KakinBackground").GetComponent<UISprite>();

		// 通常背景切替え
		m_spriteKakinBackGround.enabled = item.isCrystalItem;
		m_spriteBackGround.enabled = !item.isCrystalItem;

		// コインウィンドウ切替え
		if( item.isCrystalItem ){
			m_spriteCoinWindow.enabled = false;
		}else if( item.m_bShowPrice == false ) {
			m_spriteCoinWindow.gameObject.SetActive(false);
		}
		
		SetUnSelect();
	}
	
	public void SelectItem()
	{
		Debug.Log( "select-" + m_itemData.m_strName );
		
		// Looks the view up through SceneManager on each tap; if none is found, the tap does
		// nothing.
		ItemSelectView view = SceneManager.GetSubSceneComponent<ItemSelectView>();
		if( view != null )
		{
			view.SetSelectedItem( this );
		}
	}
	
	/// <value>
	/// The data of the item.
	/// </value>
	public ItemSelectViewCellData itemData {
		get { return m_itemData; }
	}
	
	/// <summary>
	/// Sets the selec t.
	/// </summary>
	public void SetSelect() {
		// Only sprite names change; the coin window changes only for rows that show a price.
		m_spriteBackGround.spriteName = "ItemBassOn";
		if( m_itemData.m_bShowPrice ) {
			m_spriteCoinWindow.spriteName = "ItemCoinWindowOn";
		}
	}

	/// <summary>
	/// Sets the un select.
	/// </summary>
	public void SetUnSelect() {
		m_spriteBackGround.spriteName = "ItemBass";
		if( m_itemData.m_bShowPrice ) {
			m_spriteCoinWindow.spriteName = "ItemCoinWindow";
		}
	}

	public void SetCoinOver() {
		// Marks the row as unaffordable: the price turns red and both sprites tween over 0.1 s to
		// a colour of 0.4 in each RGB channel.
		m_bDontSelect = true;
		Transform trans = transform.FindChild("Price");
		if( m_itemData.m_bShowPrice ) {
			trans = transform.FindChild("Price/PriceLabel");
			if( trans != null )
			{
				UILabel text = trans.GetComponent<UILabel>();
				if( text != null )
				{
					text.text = "[FF0000]" + m_itemData.m_iPrice + "";
				}
			}
		}
		TweenColor.Begin( m_spriteBackGround.gameObject, 0.1f, Color.white* 0.4f + Color.black );
		TweenColor.Begin( m_spriteCoinWindow.gameObject, 0.1f, Color.white* 0.4f + Color.black );
	}
	
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsSelectable() {
		return !m_bDontSelect;
	}
}
