using UnityEngine;

public class BattleTextManager : MonoBehaviour
{

	//! 追加オブジェクトの名前.
	private const string ADD_TEXT_OBJECT = "AddText";

	public GameObject m_prefSkillName;	//!< スキル名を表示するエフェクト.
	public GameObject m_prefTotalDamage;	//!< 合計ダメージを表示するエフェクト.
	public GameObject m_prefDamageNums;	//!< ダメージを表示するエフェクト.
	public GameObject m_prefTurnNum;	//!< ターン数を表示するエフェクト.

	private GameObject m_goAddTextObj;	//!< 追加したオブジェクトを入れる.

	/// <summary>
	/// Start関数
	/// </summary>
	void Start()
	{
		// The container is looked up once by name. The draw methods parent every new object to it,
		// so an object with that name must exist when Start runs.
		m_goAddTextObj = GameObject.Find(ADD_TEXT_OBJECT);
	}

	/// <summary>
	/// ターン数の表示.
	/// </summary>
	/// <param name="iTurnNum">表示するターン数.</param>
	public void DrawTurnNum(int iTurnNum)
	{
		GameObject goTurnNum = (GameObject)Instantiate(m_prefTurnNum);
		Util.SetParent(goTurnNum, m_goAddTextObj);
		goTurnNum.GetComponent<ShowBattleInfo>().BeginTurnNum(iTurnNum);
	}

	/// <summary>
	/// スキル名を表示.
	/// </summary>
	/// <param name="strSkillName">表示するスキル名.</param>
	/// <param name="bPlayer">プレイヤーの場合はtrue,敵の場合はfalse.</param>
	/// <param name="bSE">効果音を鳴らすかどうか.</param>
	public void DrawSkillName(string strSkillName, bool bPlayer, bool bSE)
	{
		GameObject text = (GameObject)Instantiate(m_prefSkillName);
		Util.SetParent(text, m_goAddTextObj);
		// The side flag is passed inverted here, while DrawTotalDamage passes bPlayer unchanged.
		text.GetComponent<ShowBattleInfo>().Begin(strSkillName, !bPlayer, false);

		if (bSE)
		{
			Util.PlaySEofSkill();
		}
	}

	/// <summary>
	/// 合計ダメージを表示.
	/// </summary>
	/// <param name="iDamage">表示するダメージ量.</param>
	/// <param name="bPlayer">プレイヤーなのか.</param>
	public void DrawTotalDamage(int iDamage, bool bPlayer)
	{
		GameObject text = (GameObject)Instantiate(m_prefTotalDamage);
		Util.SetParent(text, m_goAddTextObj);
		text.GetComponent<ShowBattleInfo>().Begin("Total " + iDamage + "", bPlayer, true);
	}

	/// <summary>
	/// ダメージを表示.
	/// </summary>
	/// <param name="iDamageList">The i damage list.</param>
	/// <param name="iElementList">The i element list.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="boundDir">Bound dir.</param>
	/// <param name="fDelayTime">Amount of time delay draw damage.</param>
	/// <param name="bPlusDamage">If set to <c>true</c> b plus damage.</param>
	public void DrawDamage(int[] iDamageList, int[] iElementList, float x, float y, DamageNumAction.BOUND_DUR boundDir,float fDelayTime=0, bool bPlusDamage=false)
	{
		// If either list is empty, nothing is created, so no empty number object is left under the
		// container.
		if ((iDamageList.Length == 0) || (iElementList.Length == 0))
			return;
		GameObject Nums = (GameObject)Instantiate(m_prefDamageNums);
		Util.SetParent(Nums, m_goAddTextObj);
		DamageNumsAction dmg = Nums.GetComponent<DamageNumsAction>();

		// The loop stops at the shorter of the two arrays, so extra damages or elements without a
		// partner are dropped.
		for (int i = 0; (i < iDamageList.Length)&&( i < iElementList.Length); i++)
		{
			// Zero damages are not added, though their index still counts for the bPlusDamage
			// repeat.
			if (iDamageList[i] != 0)
				dmg.AddDamage(iDamageList[i], iElementList[i]);
			if (i == 0 && bPlusDamage)
			{
				// With bPlusDamage set, stepping i back once makes the first entry be added twice,
				// and clearing the flag stops it from repeating forever. For example, damages {30,
				// 20} give 30, 30, 20.
				i--;
				bPlusDamage = false;
			}
		}


		dmg.boundDir = boundDir;
		dmg.Begin(x, y, fDelayTime);
	}

	/// <summary>
	/// 通常攻撃ダメージを表示.
	/// </summary>
	/// <param name="iDamage">The i damage.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="boundDir">Bound dir.</param>
	public void DrawNormalDamage(int iDamage, float x, float y, DamageNumAction.BOUND_DUR boundDir)
	{

		// A normal attack is shown as a single entry with element 0.
		DrawOneElementDamage(iDamage, 0, x, y, boundDir);
	}

	/// <summary>
	/// 回復数値を表示.
	/// </summary>
	/// <param name="iHealing">The i healing.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="boundDir">Bound dir.</param>
	public void DrawHealing(int iHealing, float x, float y, DamageNumAction.BOUND_DUR boundDir)
	{
		
		// Healing reuses the damage number prefab with element 5.
		DrawOneElementDamage(iHealing, 5, x, y, boundDir);
	}


	/// <summary>
	/// 単属性の攻撃ダメージを表示.
	/// </summary>
	/// <param name="iDamage">The i damage.</param>
	/// <param name="iElement">The i element.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="boundDir">Bound dir.</param>
	public void DrawOneElementDamage(int iDamage, int iElement, float x, float y, DamageNumAction.BOUND_DUR boundDir)
	{

		// Unlike DrawDamage, this always shows a number, even for zero, and has no delay.
		GameObject Nums = (GameObject)Instantiate(m_prefDamageNums);
		Util.SetParent(Nums, m_goAddTextObj);
		DamageNumsAction dmg = Nums.GetComponent<DamageNumsAction>();
		dmg.AddDamage(iDamage, iElement);
		dmg.boundDir = boundDir;
		dmg.Begin(x, y, 0);
	}


}
