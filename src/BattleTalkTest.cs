/*
 * Inspector-driven harness that plays quest floor event conversations over a mock battle field.
 * LoadCSVData builds three ally actors and maps each event ID to the first QuestFloor that
 * references it. Update turns Inspector checkboxes into ID steps, and each ID change goes through
 * ChangeData, which refreshes the labels and rebuilds the enemies. Ticking 会話開始 runs EventAction,
 * a phase machine timed by m_fActionTimer: 0 check, 1 show balloon, 2 wait for input, 3 advance, 4
 * finish. Event IDs are 1-based while questIDList is 0-based, hence the m_ID-1 indexing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトル演出テストシーン
/// Inspectorから特定のシーンを再生
/// シーン終了まで連続再生も可能
/// </summary>
public class BattleTalkTest : MonoBehaviour
{
	//背景
	public UISprite m_spriteField;
	//味方キャラクター
	public GameObject m_prefCharBattler;
	/// <summary>
	/// Row n-1 holds the scene object names of the anchors used when n enemies appear; null fills
	/// unused slots.
	/// </summary>
	private static string[,] ENEMY_POINT = new string[,] {
		{ "EnemyPoint11", null, null},
		{ "EnemyPoint21", "EnemyPoint22", null},
		{ "EnemyPoint31", "EnemyPoint32", "EnemyPoint33"},
	};
	private List<GameObject> m_goCharPoint;
	private List<CharacterActor> m_charActor;
	//敵キャラクター
	public GameObject m_prefEnemyBattler;
	/// <summary>
	/// PrepChar reads only row 2, so allies always use the three-slot layout.
	/// </summary>
	private static string[,] CHAR_POINT = new string[,] {
		{ "CharPoint11", null, null},
		{ "CharPoint21", "CharPoint22", null},
		{ "CharPoint31", "CharPoint32", "CharPoint33"},
	};
	private List<GameObject> m_goEnemyPoint;
	private List<EnemyActor  > m_enemyActor;

	//Inspectorのダイアログ用
	public string m_name = string.Empty;
	public string m_caption = string.Empty;
	/// <summary>
	/// Entry i-1 is the QuestFloor index that uses event i, or -1 when no floor does.
	/// </summary>
	private List<int> questIDList = new List<int>();
	private bool m_bReload;
	public bool  会話開始;
	public int   m_ID;
	private int  _iId;
	public bool  m_前のIDへ;
	public bool  m_次のIDへ;
	public int   データ最大数;

	private bool _bTalkStart;
	public int   会話番号;
	public bool  連続再生;
	public bool  キャプチャー;
	public bool  はみ出しのみ;

	//イベントフェイズ
	private int				m_iActionPhase;
	// シーンを構成するアクションクラス。(基底クラス)
	private QuestFloorEvent	m_event;
	//演出タイマー
	private float			m_fActionTimer;

	//初期設定
	void Start()
	{
		//読み込み
		m_ID = 0;
		_iId = 0;
		LoadCSVData();
	}
	//更新処理
	void Update()
	{
		//リロード（inspector上でreloadにチェック入れる)
		if(m_bReload) {
			m_bReload = false;
			LoadCSVData();
		}
		//IDの更新
		if(m_次のIDへ) {
			m_ID++;
			m_次のIDへ = false;
			// Valid IDs run 1..データ最大数-1, so stepping past the top wraps to 1 and stepping below 1
			// wraps to the last ID.
			if(m_ID >= データ最大数) {
				m_ID = 1;
			}
		}
		if(m_前のIDへ) {
			m_ID--;
			m_前のIDへ = false;
			if(m_ID <= 0) {
				m_ID = データ最大数-1;
			}
		}
		//IDが更新されたらデータを更新する
		if(m_ID != _iId) {
			ChangeData(m_ID);
		}
		//会話が開始したらの処理
		if(!_bTalkStart && 会話開始) {
			_bTalkStart = true;
			m_iActionPhase = 0;
			m_event = null;
			// Events no floor references leave m_event null, and phase 0 then jumps straight to
			// phase 4.
			if(0 <= questIDList[m_ID-1]) {
				m_event = QuestFloorEvent.ID(m_ID);
			}
			Debug.Log("m_event:"+m_event);
			会話番号 = 0;

			m_fActionTimer = 0;
		}
		//会話中
		if(_bTalkStart) {
			//会話中のイベント処理
			EventAction();
		}
	}
	
	/// <summary>
	/// CSVデータを読み込む
	/// </summary>
	private void LoadCSVData() {
		PrepChar();

		DBcsvData csv = CSVManager.instance.GetDBcsvData("DB - QuestFloorEvent");
		if(csv==null) {
			CSVManager.instance.LoadDBData("DB - QuestFloorEvent");
			csv = CSVManager.instance.GetDBcsvData("DB - QuestFloorEvent");
		}
		// Setting m_ID 1 and _iId 0 makes the next Update apply event 1 through ChangeData.
		データ最大数 = csv.ColumnSize;
		m_ID = 1;
		_iId = 0;

		//どのQuestFloorに使われるか（0は敵のEnemyにより判定）
		DBcsvData dbFloor = CSVManager.instance.GetDBcsvData("DB - QuestFloor");
		if(dbFloor == null) {
			CSVManager.instance.LoadDBData("DB - QuestFloor");
			dbFloor = CSVManager.instance.GetDBcsvData("DB - QuestFloor");
		}
		questIDList.Clear();
		for (int i=1; i<=データ最大数; i++) {
			int questID = -1;
			// Stops at the first matching floor; if floors 3 and 7 both use event 2,
			// questIDList[1] becomes 3.
			for(int j=0;(j<dbFloor.ColumnSize) && (questID<0);j++) {
				QuestFloor questFloor = QuestFloor.ID(j);
				if((questFloor.afterEventId==i) || (questFloor.beforeEventId==i)) {
					questID = j;
				}
			}
			questIDList.Add(questID);
		}
	}
	/// <summary>
	/// CSVデータを設定する
	/// </summary>
	private void ChangeData(int iD) {
		//何も変わらないなら何もしない
		if ((iD <= 0)  || (データ最大数 <= iD)) {
			// Out-of-range IDs are rejected by restoring the last applied ID.
			m_ID = _iId;
			return;
		}
		//何かしらのデータ処理
		QuestFloorEvent qe = QuestFloorEvent.ID(iD);
		m_name = qe.name;
		m_caption = qe.caption;
		if (questIDList[iD-1]<0) {
			m_name = "未使用";
		}
		//Enemyの数によって作り直し
		PrepEnemy();
		//保存
		_iId = iD;
	}

	/// <summary>
	/// charのメモリ確保、初期化
	/// </summary>
	private void PrepChar()
	{
		if (Player.instance.getCurrentQuestInv() == null) {
			Player.instance.addQuest(1, 1);
		}

		//point用にメモリ確保する
		if(m_goCharPoint!=null) {
			m_goCharPoint.Clear();
		}
		else {
			m_goCharPoint = new List<GameObject>();
		}

		//メモリ確保
		if(m_charActor!=null) {
			// Destroys actors from an earlier load so a reload does not stack duplicates.
			foreach(CharacterActor actor in m_charActor) {
				Destroy(actor.gameObject);
			}
			m_charActor.Clear();
		}
		else {
			m_charActor = new List<CharacterActor>();
		}

		// char と char UIの作成
		for (int i=0; i<3; i++) {
			//座標を保存
			m_goCharPoint.Add( GameObject.Find( CHAR_POINT[2, i]  ) );
			//味方キャラ作成
			CharacterActor characterActor = ( Instantiate(m_prefCharBattler) as GameObject ).GetComponent<CharacterActor>();
			//座標の位置にコピーする(親の子にする）
			Util.SetParent(characterActor, m_goCharPoint[i]);
			//内容は初期化処理を行ってから表示
			characterActor.SetCharID(i);
			characterActor.Show(0f);
			characterActor.HealHP(999);
			//味方キャラクタを保存する
			m_charActor.Add(characterActor);
		}
	}

	/// <summary>
	/// 敵キャラのメモリ削除
	/// </summary>
	private void ClearEnemy()
	{
		//point用にメモリ確保する
		if(m_goEnemyPoint!=null) {
			m_goEnemyPoint.Clear();
		}
		else {
			m_goEnemyPoint = new List<GameObject>();
		}

		//メモリ確保
		if(m_enemyActor!=null) {
			foreach(EnemyActor actor in m_enemyActor) {
				Destroy(actor.gameObject);
			}
			m_enemyActor.Clear();
		}
		else {
			m_enemyActor = new List<EnemyActor  >();
		}
	}

	/// <summary>
	/// 敵キャラのメモリ確保, 削除, 初期化
	/// </summary>
	private void PrepEnemy()
	{
		//まずは今ある物の削除
		ClearEnemy();
		foreach(EnemyActor actor in m_enemyActor) {
			Destroy(actor.gameObject);
		}
		m_enemyActor.Clear();
		// Events without a floor show no enemies.
		if (questIDList[m_ID-1]<0) {
			return;
		}
		//必要なものがでてきたか
		QuestFloor questFloor = QuestFloor.ID(questIDList[m_ID-1]);
		// The floor's after-event shows no enemies; otherwise all of the floor's enemies appear on
		// row n-1, so 2 enemies go to EnemyPoint21 and EnemyPoint22.
		int n = ((questFloor.afterEventId==m_ID) ? 0 : questFloor.enemyIds.Length);
		for(int i=0; i<n; i++) {
			//wave系
			m_goEnemyPoint.Add( GameObject.Find( ENEMY_POINT[n-1 , i]  ) );
			EnemyActor ea = ( Instantiate(m_prefEnemyBattler) as GameObject ).GetComponent<EnemyActor>();
			Util.SetParent(ea, m_goEnemyPoint[i]);
			ea.SetEnemyID(questFloor.enemyIds[i],i);
			m_enemyActor.Add(ea);
			ea.Show(0.3f);
		}
	}

	/// <summary>
	/// 会話シーン進行
	/// シーン再生状況をチェックし、シーンを終了させる。
	/// </summary>
	private void EventAction ()
	{
		//他のアクションを処理する
		MessageSystem messageSystem = SceneManager.messageSystem;
		m_fActionTimer += Time.deltaTime;
		Debug.Log(m_event);
		switch( m_iActionPhase ) {
		case 0:
			会話番号 = 0;
			//会話があるか
			if( m_event != null && m_event.talkLength > 0 ) {
				m_iActionPhase ++;
			}
			else {
				m_iActionPhase = 4;
			}
			break;
		case 1:
			// Entry [0] is the speaker and [1] the text; speakers 0-2 pick an ally slot and 3-5 an
			// enemy slot via %3, so 4 means enemy slot 1.
			int talkTarget     = (int)m_event.getTalk(会話番号)[0];
			string talkContent = (string)m_event.getTalk(会話番号)[1];
			// Turns literal backslash-n sequences stored in the table into real line breaks.
			talkContent = talkContent.Replace("\\n","\n");
			Vector3 balloonPos;
			if(talkTarget/3==0) {
				balloonPos = m_charActor[talkTarget%3].transform.position;
			}
			else {
				balloonPos = m_enemyActor[talkTarget%3].transform.position;
			}
			// The position is scaled by 480, lifted 128, then 60 more for allies or 100 for
			// enemies; an ally at (0.5,-0.2) gives (240,92).
			balloonPos.x*=480;
			balloonPos.y*=480;
			balloonPos.y+=128;
			if(talkTarget/3!=0) {
				balloonPos.y+=100;
			}
			else {
				balloonPos.y+=60;
			}
			balloonPos.z=-1f;
			bool bLeft = talkTarget/3==0;
			messageSystem.StartBalloon( talkContent , balloonPos, bLeft );
			m_iActionPhase ++;
			m_fActionTimer = 0;
			// WAIT
			break;

		case 2:
			//クリックされたら
			if(Util.IsClick() || (!Util.IsPressed()&&連続再生) ) {
				if(m_fActionTimer>0.4f) {					
					if(キャプチャー) {
					}
					Util.PlaySEofDecision();
					messageSystem.EndBalloon();
					m_iActionPhase ++;
					m_fActionTimer = 0;
				}
			}
			break;
			
		case 3:
			// Leaves a 0.2 second gap before the next line or the finish.
			if(m_fActionTimer>0.2f) {
				会話番号 ++;
				if(m_event.talkLength > 会話番号) {
					m_iActionPhase = 1;
				}
				else {
					m_iActionPhase ++;
				}
			}
			break;
		case 4:
			会話開始 = false;
			_bTalkStart = false;
			// In continuous mode the next ID is applied by ChangeData before the talk restarts;
			// after the last ID, m_ID 0 is rejected by ChangeData and reverts to the last applied
			// ID.
			if(連続再生) {
				m_ID++;
				if(m_ID < データ最大数) {
					会話開始 = true;
				}
				else {
					m_ID = 0;
				}
			}
			break;
		}
	}

	/// <summary>
	/// 描画
	/// 描画してデバックする際には、GViewボタンを押下し、
	/// ゲーム画面を表示させること。
	/// </summary>
	void OnGUI()
	{
		//名前と内容を描画する
		GUILayout.Space(500);
		GUILayout.Label( "name:"+m_name );
		GUILayout.Label( "cap:"+m_caption );
	}
}
