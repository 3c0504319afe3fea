using UnityEngine;

/// <summary>
/// Row data. There are three constructors: one backed by inventory, one bare, and one for a crystal
/// pack.
/// </summary>
public class ItemSelectViewCellData
{
	public int m_iID = 0;
	public int m_iReality = 0;
	public int m_iKind = 0;
	public string m_strName = string.Empty;
	public string m_strParam = string.Empty;
	public string m_strAttribute = string.Empty;
	public bool m_bShowPrice = false;
	public int m_iPrice = 0;

	private bool m_bIcon = false;

	/// <summary>
	/// Set only by the BaseInv constructor. Otherwise equipInv and itemInv return null.
	/// </summary>
	private BaseInv m_inv = null;
	
	public int m_iSelectCount = 0;
	
	/// <param name="inv">
	/// A <see cref="BaseInv"/>
	/// </param>
	public ItemSelectViewCellData( BaseInv inv )
	{
		m_inv = inv;
		isCrystalItem	= false;
		// -1 marks a non-crystal entry. The crystal* properties index the table with it, so they
		// are valid only when isCrystalItem is true.
		crystalNum		= -1;
	}
	
	public ItemSelectViewCellData()
	{
		m_inv = null;
		isCrystalItem	= false;
		crystalNum		= -1;
	}

	/// <param name="iNum">
	/// A <see cref="System.Int32"/>
	/// </param>
	public ItemSelectViewCellData( int iNum )
	{
		m_inv = null;
		isCrystalItem = true;

		// Must be set before the crystal* reads below, since they index the table row by
		// crystalNum.
		crystalNum		= iNum;
		m_strName		= crystalCaption;
		m_strParam		= crystalInfo;
		m_strAttribute	= "×" + crystalCount;
		m_bShowPrice	= true;
	}

	public EquipInv equipInv {
		get { return m_inv as EquipInv; }
	}
	
	public ItemInv itemInv {
		get { return m_inv as ItemInv; }
	}

	/// <value>
	/// A <see cref="System.Boolean"/>
	/// </value>
	public bool equiped {
		// True only for inventory-backed equipment whose charaId is not -1.
		get { return equipInv != null ? equipInv.charaId != -1 : false ; }
	}

	/// <summary>
	/// CrystalCakeアイテムフラグ(iPhoneのみ)
	/// </summary>
	public bool isCrystalItem { get; private set; }
	/// <summary>
	/// CrystalCakeアイテム番号(iPhoneのみ)
	/// </summary>
	public int crystalNum { get; private set; }
	/// <summary>
	/// CrystalCakeアイテム名
	/// </summary>
	/// <value>The name of the Cyrstal item.</value>
	public string crystalCaption { get { return Const.CRYSTAL_LABEL_ITEM[crystalNum, 0]; } }
	/// <summary>
	/// CrystalCakeアイテム説明文
	/// </summary>
	/// <value>The info.</value>
	public string crystalInfo { get { return Const.CRYSTAL_LABEL_ITEM[crystalNum, 1]; } }
	/// <summary>
	/// CrystalCakeアイテム値段
	/// </summary>
	/// <value>The price.</value>
	public string crystalPrice { get { return Const.CRYSTAL_LABEL_ITEM[crystalNum, 2]; } }
	/// <summary>
	/// CrystalCakeアイテム数量
	/// </summary>
	/// <value>The count.</value>
	public string crystalCount { get { return Const.CRYSTAL_LABEL_ITEM[crystalNum, 3]; } }
}
