/*
 * Manages a tappable star in the laboratory scene, set up by one of four init methods. Init makes
 * a material star that appears after a delay and cross-fades its two sprites; after 10 s it grows
 * and fades away unless SetAutoEnd(false) was called. InitLaboUp and InitLaboAdd play a one-shot
 * animation, and the object destroys itself when the animation stops. InitSpecial makes a
 * special-item star that ignores touches; ShowGetItem grants its item instead. Touching a normal
 * star fades and shrinks it through EndEffect, spawns a coin and updates the lab's and the
 * player's twinkle counts.
 */
using UnityEngine;

public class StarMove : MonoBehaviour {

	public bool bTouch;
	public CoinMove coin;
	public GetItem m_prefGetItem;
	private float m_fTime;
	private bool m_bStart	= false;
	private bool m_bBig		= false;
	private bool m_bEnd		= false;
	private bool m_bLaboUp = false;
	private LaboratoryMain m_laboMain = null;
	/// <summary>
	/// Stays -1 until Init sets it; Update fades the whole object in only while it is -1, and
	/// OnTouch_ credits a material only when it is 0 or more.
	/// </summary>
	private int m_iMaterialType = -1;
	public UISprite sprite_a;
	public UISprite sprite_b;
	/// <summary>
	/// Rises above 0 only after InitSpecial finds an item, which marks a special star; such a star
	/// skips the auto-end timer and ignores OnTouch_.
	/// </summary>
	private int m_iItemID = -1;
	private int m_iSpecialItemType = -1;
	private int m_iSpecialItemRank = -1;
	public int m_iPosNum = -1;

	// Use this for initialization
	void Start () {
	}

	public void Init(float fDelay, int iMaterialType, int iPosNum, LaboratoryMain labMain)
	{
		m_iPosNum = iPosNum;
		m_laboMain = labMain;
		m_bStart = false;
		// The negative start time acts as the delay: with fDelay 2, Update reaches 0 and shows the
		// star after 2 s, then auto-ends it at 12 s.
		m_fTime = -fDelay;
		m_iMaterialType = iMaterialType;

		string typeStr = string.Empty;

		switch (iMaterialType) {
		default:
		case 0:			typeStr = "kinzoku_";		break;
		case 1:			typeStr = "syokubutu_";		break;
		case 2:			typeStr = "ekitai_";		break;
		case 3:			typeStr = "houseki_";		break;
		case 4:			typeStr = "saibou_";		break;
		}
		sprite_a.spriteName = typeStr + "1";
		sprite_b.spriteName = typeStr + "2";

		sprite_a.GetComponent<UISpriteAnimation> ().enabled = false;
		sprite_b.GetComponent<UISpriteAnimation> ().enabled = false;

		// The zero-length tweens set the starting alphas (a at 1, b at 0); the 0.5 s ping-pong
		// tweens then swap them back and forth so the two frames alternate.
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_a.gameObject, 0f, 1f)
		);
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_b.gameObject, 0f, 0f)
		);
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_a.gameObject, 0.5f, 0f),
			UITweener.Style.PingPong,
			UITweener.Method.Linear
		);
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_b.gameObject, 0.5f, 1f),
			UITweener.Style.PingPong,
			UITweener.Method.Linear
		);
	}

	public void InitLaboUp(LaboratoryMain labMain, int iMaterialType)
	{
		GetComponent<Collider> ().enabled = false;
		m_laboMain = labMain;
		Util.PlaySpriteAnim1Shot (sprite_a, "sstar_", 6);
		m_bLaboUp = true;
		m_fTime = 0f;
		Util.UITweenerPreBegin<TweenAlpha> (TweenAlpha.Begin (gameObject, 0.001f, 1f));
		Util.UITweenerPreBegin<TweenScale> (TweenScale.Begin (gameObject, 0.001f, Vector3.one));
		Util.PlaySEofLvUp ();

		GetComponent<UIButtonMessage> ().enabled = false;

		string spriteName = string.Empty;
		switch (iMaterialType)
		{
		default:
		case 0:		spriteName = "smetal_2";		break;
		case 1:		spriteName = "splant_2";		break;
		case 2:		spriteName = "sliquid_2";		break;
		case 3:		spriteName = "sjewel_2";		break;
		case 4:		spriteName = "svirus_2";		break;
		}
		sprite_b.spriteName = spriteName;
		// The scale is set to the new atlas sprite's outer width and height so that sprite_b
		// matches the sprite it now shows.
		Vector3 scale = sprite_b.transform.localScale;
		scale.x = sprite_b.GetAtlasSprite ().outer.width;
		scale.y = sprite_b.GetAtlasSprite ().outer.height;
		scale.z = 0;
		sprite_b.transform.localScale = scale;
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_b.gameObject, 0f, 0f)
		);
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_b.gameObject, 0.55f, 1f),
			UITweener.Style.PingPong
		);
	}

	public void InitLaboAdd(LaboratoryMain labMain)
	{
		GetComponent<Collider> ().enabled = false;
		m_laboMain = labMain;
		sprite_b.gameObject.SetActive (false);
		Util.PlaySpriteAnim1Shot(sprite_a, "star_", 6);
		m_bLaboUp = true;
		m_fTime = 0f;
		Util.UITweenerPreBegin<TweenAlpha> (TweenAlpha.Begin (gameObject, 0.001f, 1f));
		Util.UITweenerPreBegin<TweenScale> (TweenScale.Begin (gameObject, 0.001f, Vector3.one));

		GetComponent<UIButtonMessage> ().enabled = false;
	}

	public void InitSpecial( int iType, LaboratoryMain labMain, int iRank)
	{
		m_iSpecialItemType = iType;
		m_iSpecialItemRank = iRank;
		m_iItemID = Player.instance.getResearchComboItemId(iType, Const.RESEARCH_COMBO_BONUS[iRank]);

		m_laboMain = labMain;
		m_bStart = false;
		m_fTime = 0f;
		
		sprite_b.gameObject.SetActive (false);

		string typeStr = string.Empty;

		switch (iType) {
		default:
		case 0:			typeStr = "skinzoku_";		break;
		case 1:			typeStr = "ssyokubutu_";	break;
		case 2:			typeStr = "sekitai_";		break;
		case 3:			typeStr = "shouseki_";		break;
		case 4:			typeStr = "ssaibou_";		break;
		}
		Util.PlaySpriteAnim (sprite_a, typeStr, 5);

		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_a.gameObject, 0f, 0f)
		);
		Util.UITweenerPreBegin<TweenAlpha> (
			TweenAlpha.Begin (sprite_a.gameObject, 0.5f, 1f)
		);
	}

	/// <summary>
	/// Passing false sets m_bBig, which Update reads as already grown, so the star never auto-ends;
	/// passing true re-arms the 10 s timer.
	/// </summary>
	public void SetAutoEnd(bool bAuto)
	{
		m_bBig = !bAuto;
	}

	void Update()
	{
		m_fTime += Time.deltaTime;
		if (m_bLaboUp)
		{
			// Lab-up and lab-add stars only wait for the child sprite animation to stop, then
			// destroy themselves.
			if (!Util.IsPlayingSpriteAnim (GetComponentInChildren<UISprite> ()))
			{
				Destroy (gameObject);
			}
			return;
		}

		if (m_fTime >= 0f && !m_bStart) {
			m_bStart = true;
			if (m_iMaterialType == -1) {
				Util.UITweenerPreBegin<TweenAlpha> (TweenAlpha.Begin (gameObject, 0.3f, 1f));
			}
			Util.UITweenerPreBegin<TweenScale> (TweenScale.Begin (gameObject, 0.3f, Vector3.one)).method = UITweener.Method.BounceOut;
		}

		if (!m_bStart) return;

		if (m_iItemID > 0) return;

		// When the grow-to-1.5 tween finishes it calls EndEffect, which fades and shrinks the star
		// and destroys it through _End.
		if (m_fTime > 10f && !m_bBig) {
			m_bBig = true;
			TweenScale tween = Util.UITweenerPreBegin<TweenScale> (TweenScale.Begin (gameObject, 0.3f, Vector3.one * 1.5f));
			tween.method = UITweener.Method.BounceOut;
			tween.callWhenFinished = "EndEffect";
			tween.eventReceiver = gameObject;
		}

	}

	public void OnTouch_(){
		if (m_iItemID > 0) bTouch = true;	//スペシャル演出中なら例外処理。
		// bTouch makes a touch count only once; EndEffect also disables the collider.
		if (!bTouch) {
			bTouch = true;
			EndEffect ();
			DropCoin();
			if (m_iMaterialType >= 0)
			{
				//コレクションにて表示消させない設定のものは、stateObjectになるので、
				//「-1」が入っているので判定に使われることはない。
				if (m_iPosNum >= 0)
				{
					m_laboMain.DeleteKira(m_iMaterialType, m_iPosNum);
				}
				Player.instance.AddTwinkle(m_iMaterialType, -1);
			}
		}
	}

	void DropCoin()
	{
		if( m_laboMain == null )
		{
			Debug.LogError( "m_laboMain null" );
			return;
		}
		int iDropItem = m_laboMain.DropItem(m_iMaterialType);
		int iRandom = 0;
		// The coin is parented to the star's parent and placed at the star's position, with x
		// shifted randomly by up to 30 either way.
		CoinMove objCoin = (CoinMove)Instantiate(coin);

		Util.SetParent(objCoin.gameObject, transform.parent);
		objCoin.transform.localPosition = transform.localPosition;
		Util.SetPosX(objCoin.transform, transform.localPosition.x + Random.Range(-30f, 30f));
		Util.SetPosY(objCoin.transform, transform.localPosition.y - iRandom * 10);
	}

	void _End(){
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Fades to alpha 0 and scales to zero over 0.3 s; when the alpha tween finishes it calls _End,
	/// which destroys the object.
	/// </summary>
	void EndEffect(){
		TweenAlpha tma = Util.UITweenerPreBegin<TweenAlpha> (TweenAlpha.Begin (gameObject, 0.3f, 0f));
		TweenScale tms = Util.UITweenerPreBegin<TweenScale> (TweenScale.Begin (gameObject, 0.3f, Vector3.zero));
		tms.method = UITweener.Method.BounceOut;
		tma.callWhenFinished = "_End";
		tma.eventReceiver = gameObject;
		GetComponent<Collider> ().enabled = false;
		m_bEnd = true;
	}

	public void ShowGetItem(){
		if (m_iItemID > 0) {
			Debug.Log ("iTemID;" + Item.ID (m_iItemID).name);
			EndEffect ();
			GetItem objGetItem = (GetItem)Instantiate(m_prefGetItem);
			Item item = Item.ID (m_iItemID);
			// The icon type is the item type offset by 3, so item type 2 gives icon value 5.
			GetItem.ICON_TYPE icon = (GetItem.ICON_TYPE)(3 + item.type);
			objGetItem.Begin (m_laboMain.m_goJewelLab.transform.parent.gameObject, item.name, icon, item.rarity, this.gameObject.transform.localPosition + Vector3.up * 20 + Vector3.back * 50, this.gameObject.transform.localPosition);
			Player.instance.addItem (item.id, 1);
			m_laboMain.getItemID = m_iItemID;
			Util.PlaySEofGetItem ();
			Player.instance.AddSpecialTwinkle(m_iSpecialItemType, m_iSpecialItemRank, -1);
		}
	}

}
