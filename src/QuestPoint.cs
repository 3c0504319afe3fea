/*
 * Marks a quest location: it fades in an arrow when the point leaves a rectangle around the origin
 * and aims that arrow at it, shows a "New" icon based on game-step checks, and forwards clicks to
 * QuestMain. Awake must run first, since it creates the arrow and finds the "New" child.
 */
using UnityEngine;

public class QuestPoint : MonoBehaviour
{
	private TweenScale m_tweenScale;
	public GameObject m_prefbQestArrow;		// 画面外にいる時に矢印を出す
	public GameObject m_goQestArrowBase;	// ↑の親
	private GameObject m_goQuestArrow;
	private GameObject m_goNewIcon;			// 「New」の絵
	private bool m_bInScreen = true;		// 画面内に入っているか


	#region implementation
	void Awake()
	{
		// 画面外矢印作成
		m_goQuestArrow = (GameObject)GameObject.Instantiate( m_prefbQestArrow );
		Util.SetParent( m_goQuestArrow, m_goQestArrowBase );
		// The near-zero duration sets the new arrow to alpha 0 at once, which matches m_bInScreen
		// starting as true.
		Util.UITweenerPreBegin( TweenAlpha.Begin( m_goQuestArrow, 0.00001f, 0.0f ) );
		m_goNewIcon = this.transform.FindChild ("New").gameObject;
	}

	/// <summary> クエストポイントを表示しない情報にする </summary>
	public void HidePoint()
	{
		Util.UITweenerPreBegin( TweenAlpha.Begin( m_goQuestArrow, 0.00001f, 0.0f ) );
		m_goNewIcon.gameObject.SetActive( false );
		this.gameObject.SetActive( false );
	}

	/// <summary> クエスト番号 </summary>
	public void SetQuestNum( int iNum )
	{
		// This is skipped once HidePoint has deactivated the object, so the icon stays off.
		if ( this.gameObject.activeSelf ){
			if( ( Util.IsGameStepDungeonAdvent( iNum, true ) && !Util.IsGameStepDungeonEnd( iNum, true ) ) || ( iNum == 1 && Util.IsGameStepQuestTutorial( false ) ) ){
				m_goNewIcon.gameObject.SetActive( true );
			}else{
				m_goNewIcon.gameObject.SetActive( false );
			}
		}
	}

	void Update()
	{
		// カメラに写っているかチェック
		float fX = this.transform.parent.localPosition.x + this.transform.localPosition.x;
		float fY = this.transform.parent.localPosition.y + this.transform.localPosition.y + 50.0f;
		if ( (Mathf.Abs( fX ) < 420.0f ) && (Mathf.Abs( fY ) < 430.0f ) ){
			// 写っているので画面外矢印を消す
			if ( m_bInScreen == false ){
				m_bInScreen = true;
				Util.UITweenerPreBegin( TweenAlpha.Begin( m_goQuestArrow, 0.2f, 0.0f ) );
			}
		}else{
			// 写ってないので画面外矢印を見せる
			if ( m_bInScreen == true ){
				m_bInScreen = false;
				Util.UITweenerPreBegin( TweenAlpha.Begin( m_goQuestArrow, 0.2f, 1.0f ) );
			}
		}
		// 見えていないなら矢印を位置合わせ
		if( ( m_bInScreen == false )&&( m_goQuestArrow != null ) ){
			float angle = Vector3.Angle( Vector3.down,  this.transform.position.normalized );
			// Vector3.Angle has no sign, so the sign of the cross product's z picks the turn
			// direction.
			if ( 0 < Vector3.Cross( Vector3.down, this.transform.position.normalized ).z ) angle *= -1;
			m_goQuestArrow.transform.rotation = Quaternion.AngleAxis( angle, Vector3.back );
			// Places the arrow 250 units from the world origin, in the direction of the point.
			Util.SetPos( m_goQuestArrow.transform, this.transform.position.normalized * 250.0f	);
		}
	}

	void OnButton( )
	{
		QuestMain main = SceneManager.GetMainSceneComponent<QuestMain>();
		if ( main != null ){
			main.OnQuestSelectButon( this.gameObject);
		}
	}

	#endregion
}
