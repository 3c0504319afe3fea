using System;
using System.Collections.Generic;
using UnityEngine;


public class SceneManager : MonoBehaviour
{
	public float m_fAspect = 1.5f;
	public bool m_bMain = true;	//メインシーンをマネージャーします

	// シーン切り替えフラグ
	public bool m_bChangeSceneRequest;
	// 次のシーン名
	public string m_strNextSceneName;

	// BackHomeのReset用
	private CommonInfoBar m_commonInfoBar;
	public CommonInfoBar commonInfoBar{get
	{
		if(m_commonInfoBar != null){
			return m_commonInfoBar;
		}
		return m_commonInfoBar = messageSystem.commonInfoBar;
	}}
	
	private bool bFadein = false;
	private bool m_bChangeSceneable = false;

	// すべてのシーンで生きてるメインシーンたち
	private static Dictionary<string, MainSceneBehaviour> residentMainScene = new Dictionary<string, MainSceneBehaviour>();


	// シーンが変わる時に死ぬオブジェクトたち（ローカル変数）
	public static List<MainSceneBehaviour> instantScene = new List<MainSceneBehaviour>();

	// シーンに出現するの全てのオブジェクトを格納するゲームオブジェクト
	private static GameObject _mainScene = null;
	private static GameObject _subScene = null;
	private static GameObject _scenePool = null;


	
	// すべてのシーンで生きてる子シーンたち
	private static ItemSelectView m_itemSelectView = null;	
	public static ItemSelectView itemSelectView{get {return m_itemSelectView;}set
	{
		if(m_itemSelectView == null){
			m_itemSelectView = value;
		}
	}}
	private static bool m_bItemSelectViewCreateRequest = false;
	
	
	// すべてのシーンで生きてる子シーンたち
	private static MessageSystem m_messageSystem = null;
	public static MessageSystem messageSystem{get {return m_messageSystem;}set
	{
		if(m_messageSystem == null){
			m_messageSystem = value;
		}
	}}
	private static bool m_bMessageSystemCreateRequest = false;
	
	

	// 課金pack
	public class RMData
	{
		public int m_iRM;
		public int m_iCrystal;
		
		public RMData(int iRM, int iCrystal)
		{
			m_iRM = iRM;
			m_iCrystal = iCrystal;
		}
	};
	public static readonly RMData[] m_RMDataList = 
	{
		new RMData(100, 10),
		new RMData(500, 60),
		new RMData(1000, 140),
		new RMData(2000, 300),
		new RMData(3500, 550),
		new RMData(5000, 850),
	};


    #region 静的メソッド
	
    /// <summary>
    /// シーンを跨いでずっと生きているメインシーンを取得する
    /// </summary>
	public static MainSceneBehaviour GetResidentMainScene(string key)
	{
        if (residentMainScene.ContainsKey(key))
        {
            return residentMainScene[key];
        }
        else
        {
            return null;
        }
	}

	public static void SetResidentMainScene(string key, MainSceneBehaviour scene)
	{
        residentMainScene.Add(key, scene);
	}

	// メインシーンに出現するGameObjectなど開始の前にに入れ
	public static T GetMainSceneComponent<T>() where T : UnityEngine.Component
	{
		return _mainScene.GetComponentInChildren<T>();
	}
	
	public static void MoveObject2MainScene(GameObject obj)
	{
		obj.transform.parent = _mainScene.transform;
	}

	// サブシーン
	public static T GetSubSceneComponent<T>() where T : UnityEngine.Component
	{
		return _subScene.GetComponentInChildren<T>();
	}
	
	public static void MoveObject2SubScene(GameObject obj)
	{
		obj.transform.parent = _subScene.transform;
	}
	

	// プーリングシーン
	public static T GetScenePoolComponent<T>() where T : UnityEngine.Component
	{
		return _scenePool.GetComponentInChildren<T>();
	}
	
	public static void MoveObject2ScenePool(GameObject obj)
	{
		obj.transform.parent = _scenePool.transform;
	}

    #endregion


	
	// Use this for initialization
	void Start()
	{
		CreateSceneBox();
		
		if(m_bMain){
			// 通知を取り消す。
			ClearNotification();
		}

		// 画面サイズ　
		float w = Screen.width;
		float h = Screen.height;

		// カメラ
		Camera[] camlist = gameObject.GetComponentsInChildren<Camera>();
		foreach(Camera cam in camlist){
			
			if(h / w > m_fAspect){
				cam.orthographicSize = h / (w * m_fAspect);
			}
			
			// 黒く塗る
			cam.backgroundColor = new Color(0, 0, 0, 1);
		}

		CreateCheckMessageSystem();
		CreateCheckItemListView();
		
		// フェードインが終わっている
		if(messageSystem != null && messageSystem.IsEndBlackout ()){
			// 画面が見えるようにする
			messageSystem.BeginBlackin ();
		}
    }

	void CreateSceneBox()
	{
		if (_scenePool == null) {
			_scenePool = new GameObject ();
			_scenePool.name = "__ScenePoolBox";
			DontDestroyOnLoad (_scenePool);
			_scenePool.SetActive(false);
		}

		if (_subScene == null) {
			_subScene = new GameObject ();
			_subScene.name = "__SubSceneBox";
			DontDestroyOnLoad (_subScene);
		}
		
		if (_mainScene == null) {
			_mainScene = new GameObject ();
			_mainScene.name = "__MainSceneBox";
			DontDestroyOnLoad (_mainScene);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		//判定実行
		CreateCheckMessageSystem();
		CreateCheckItemListView();
				
		
		// メインシーンの場合だけバックキーを押したときメニューに戻る
		if(m_bMain){
			// デバッグじゃないとき
			// メニューへ戻る処理がこのシーンで可能な場合
			if(Util.IsAndroidMenuDebug() && Util.IsAndroidBackDebug(false)){
				// メニューへ戻る
				SceneManager scenemanager = GetMainSceneComponent<SceneManager>();
				if(scenemanager != null){
					scenemanager.ChangeSceneTitle();
				}
			}
		
			// アプリケーションシーン移行が終了したとき
			if(bFadein && !Application.isLoadingLevel){
				bFadein = false;
				// 画面が見えるようにする
				messageSystem.BeginBlackin ();
			}
		}

		
		// シーン非メインの場合BackHomeが押されたらトップへ戻る
		if(messageSystem != null && commonInfoBar != null){
			// アイテム選択画面起動時はBackHome押下を拒否する
			if(itemSelectView != null && itemSelectView.IsRunning()){
				// バックキーキャンセル
				commonInfoBar.ResetBackHome();
			}
			
			// メッセージウインドウ起動時はBackHome押下を拒否する
			if(messageSystem.commonMessageWindow.isRunning){
				// バックキーキャンセル
				commonInfoBar.ResetBackHome();
			}
			
			if(commonInfoBar.isBackHome && !m_bChangeSceneRequest && m_bMain){
				Util.PlaySEofCancel ();
				ChangeSceneMenu();
			}
		}
		
		// フェード中はシーン切り替えしない
		if(m_bChangeSceneRequest == true && !messageSystem.IsFadeRunning()){
			ChangeScene();
		}
		
		// ★課金
		UpdateRMList();
	}
	
	// 選択画面の生成処理を行う
	void CreateCheckItemListView()
	{
		// なくて
		if(itemSelectView == null && !m_bItemSelectViewCreateRequest){
			m_bItemSelectViewCreateRequest = true;
			// 生成
			Application.LoadLevelAdditive("ItemSelectView");
			Debug.Log("ceate-ItemSelectView");
		}
	}
	
	// MessageSystemの生成処理を行う
	static void CreateCheckMessageSystem()
	{
		// なくて
		if(messageSystem == null && !m_bMessageSystemCreateRequest){
			m_bMessageSystemCreateRequest = true;
			// 生成
			Application.LoadLevelAdditive("MessageSystem");
			Debug.Log("ceate-MessageSystem");
		}
	}

	//シーンをスイッチさせる
	void ChangeScene()
	{
		// 事前に排出されたシーンの設定
		if(m_bChangeSceneRequest){
			
			// セッティング・シーンタイトル
			commonInfoBar.SetSceneTitle(Util.GetSceneTitle(m_strNextSceneName), Util.GetSceneTitleSprite(m_strNextSceneName));
			
			// セッティング・シーンタイトル表示切替
			SettingSceneTitle();
			
			// セッティング・バックホーム表示切替
			SettingBackHome();
			
			// セッティング・所持金表示切替
			SettingTotecounter();
			
			// セッティング・キャンセルとシーンタイトル表示切替
			SettingCommonInfoBar();
			
			// BGMを入れ替え
			SetBGM();
		}
		
		// フェードアウト完了時に発生
		if(m_bChangeSceneable){
			
			// シーンを変更する
			SettingNextScene();

			// フェードインを実行
			bFadein = true;
		}
		
		// リセット
		m_bChangeSceneRequest = false;
		m_strNextSceneName = string.Empty;
		commonInfoBar.ResetBackHome();
		
		m_bChangeSceneable = false;
		
	}
	
	// シーンタイトルのオブジェクトをシーンに応じておく
	void SettingSceneTitle()
	{
		switch(m_strNextSceneName){
			case "Result":
			case "Menu":
			case "Compo":
			case "Quest":
			case "Report":
			case "Status":
			case "Shop":
			case "Laboratory":
			case "Dungeon":
				commonInfoBar.ShowSceneTitle();
				break;
			default :
				commonInfoBar.HideSceneTitle();
				break;
		}
	}

	// バックホームのオブジェクトをシーンに応じておく
	void SettingBackHome()
	{
		switch(m_strNextSceneName){
			case "Compo":
			case "Quest":
			case "Report":
			case "Status":
			case "Shop":
			case "Laboratory":
				commonInfoBar.ShowBackHome();
				commonInfoBar.HideRetire();
				break;
			case "Dungeon":
				commonInfoBar.HideBackHome();
				commonInfoBar.ShowRetire();
				break;
			default :
				commonInfoBar.HideBackHome();
				commonInfoBar.HideRetire();
				break;
		}
	}
	
	// トータカウンターのオブジェクトをシーンに応じておく
	void SettingTotecounter()
	{
		switch(m_strNextSceneName){
			case "Menu":
			case "Compo":
			case "Quest":
			case "Report":
			case "Shop":
			case "Laboratory":
				commonInfoBar.ShowTotecounter();
				break;
			case "Dungeon":
				commonInfoBar.ShowDungeonInfo();
				break;
			default :
				commonInfoBar.HideTotecounter();
				commonInfoBar.HideDungeonInfo();
				break;
		}
	}
	
	void SettingCommonInfoBar()
	{
		switch(m_strNextSceneName){
			case "Dungeon":
			case "Result":
			case "Menu":
			case "Compo":
			case "Quest":
			case "Report":
			case "Status":
			case "Shop":
			case "Laboratory":
				commonInfoBar.Show();
				break;
			default :
				commonInfoBar.Hide();
				break;
		}
	}
	
	void SetBGM()
	{
		// SoundManagerが終了しているのに処理を行っているので
		SoundManager soundManager = SoundManager.Instance;
		if (soundManager == null)
		{
			return;
		}
		
		// 次のシーンに応じて、BGMを変化させる
		switch(m_strNextSceneName){
			case "Dungeon":
				Util.StopBGM();
				break;
			case "Quest":
			case "Menu":
			case "Compo":
			case "Report":
			case "Status":
			case "Shop":
			case "Laboratory":
				Util.PlayBGMofMenu ();
				break;
			case "Result":
				// メニューにすべえて
				Util.PlayBGMofMenu();
				break;
			case "Title":
				Util.PlayBGMofTitle();
				break;
			default :
				Util.PlayBGMofMenu();
				break;
		}
	}

	// シーンを変える
	void SettingNextScene()
	{
		if(m_bChangeSceneable){
			
			// 常駐可能なメインシーンと子シーンを捨てる
			foreach(var residentScene in residentMainScene.Values){
				residentScene.Hide();
			}
			
			
			// ローカルシーンを捨てる
			foreach(var localScene in instantScene){
				localScene.Suicide();
			}
			instantScene.Clear();

			MainSceneBehaviour scene = null;

			// シーンに応じてフレームの表示を設定
			switch(m_strNextSceneName){
			
			// ★メニュー
			case "Menu":
			case "Shop":
			case "Status":
			case "Quest":
			case "Laboratory":
			case "Compo":
				scene = GetResidentMainScene(m_strNextSceneName);
				// 居る
				if(scene == null){
					Application.LoadLevelAsync(m_strNextSceneName);
				}else{
					scene.Show();
				}
				break;
				// ★
				default :
				// ロード
				Application.LoadLevelAsync(m_strNextSceneName);
				Debug.Log("Application.:"+Application.isLoadingLevel);
				break;
			}
		}
	}


	//シーンをリクエスト
	void ChangeSceneRequest(string strName, bool bForceChange = false)
	{
		// すでに要求中
		if(m_bChangeSceneRequest) return;
		
		// シーン切り替え作業フラグ立てる
		m_bChangeSceneRequest = true;
		m_strNextSceneName = strName;
		
		messageSystem.BeginBlackout ();
		
		messageSystem.EndTutorialArrow ();
		messageSystem.EndBalloon ();
		
		messageSystem.EndPrologue ();
		
		messageSystem.imageTalk.EndText ();	
		messageSystem.imageTalk.ScreenOutImageL ();
		messageSystem.imageTalk.ScreenOutImageR ();
		if(messageSystem.commonMessageWindow.isRunning){
			// ウインドウ破棄
			messageSystem.commonMessageWindow.EndMessageWindow ();
		}
		
		// メインじゃないときは、フェードアウトを待たずすぐ変更(BACK DOOR)
		// または強制的にシーン変更
		if(m_bMain || bForceChange ){
			// シーンを変更できる
			m_bChangeSceneable = true;
		}
	}
	
	
	/// <summary>
	/// シーンをスイッチさせる：タイトル
	/// </summary>
	public void ChangeSceneTitle()
	{
		ChangeSceneRequest("Title");
	}
	public void ForceChangeSceneTitle()
	{
		ChangeSceneRequest("Title", true);
	}

	/// <summary>
	/// シーンをスイッチさせる：メニュー
	/// </summary>
	public void ChangeSceneMenu()
	{
		ChangeSceneRequest ("Menu");
	}
	
	/// <summary>
	/// シーンをスイッチさせる：ステータス
	/// </summary>
	public void ChangeSceneStatus()
	{
		ChangeSceneRequest ("Status");
		// ★音追加
		Util.PlaySEofDecision ();
	}
	
	/// <summary>
	/// シーンをスイッチさせる：クエスト
	/// </summary>
	public void ChangeSceneQuest()
	{
		// クエスト中にアイテムがいっぱいになったケアがあるので、アイテム処理できないるようにしておく
		if(Player.instance.getCurrentQuestInv() == null){
			// 所持数オーバーしているか？
			if(
				Player.instance.equipInvs.Count > Player.instance.equipMax ||
				Player.instance.itemInvs.Count > Player.instance.itemMax
			){
				int eOver = Player.instance.equipInvs.Count - Player.instance.equipMax;
				int iOver = Player.instance.itemInvs.Count  - Player.instance.itemMax;
				
				string strMessage = "";
				
				if(eOver > 0){
					strMessage += string.Format("The maximum quantity of your current Equipment over {0}.\n\n", eOver);
				}
				if(iOver > 0){
					strMessage += string.Format("The maximum quantity of your current Consumables over {0}.\n\n", iOver);
				}
				
				// 所持しすぎの場合クエストに行けない
				strMessage += "Cannot explore\n at the moment.";
				
				// メッセージ
				messageSystem.commonMessageWindow.SetMessage
				( 
					strMessage, 
					520f,
					520f
				);
				messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
				// メッセージウインドウを起動
				messageSystem.commonMessageWindow.BeginMessageWindow();
				
				return;
			}
		}
		
		ChangeSceneRequest ("Quest");
		// ★音追加
		Util.PlaySEofDecision ();
	}
	
	/// <summary>
	/// シーンをスイッチさせる：報告
	/// </summary>
	public void ChangeSceneReport()
	{
		
		ChangeSceneRequest ("Report");
		// ★音追加
		Util.PlaySEofDecision ();
	}
	
	/// <summary>
	/// シーンをスイッチさせる：コンポジット
	/// </summary>
	public void ChangeSceneCompo()
	{
		ChangeSceneRequest ("Compo");
		// ★音追加
		Util.PlaySEofDecision ();
	}
	
	
	/// <summary>
	/// シーンをスイッチさせる：ショップ
	/// </summary>
	public void ChangeSceneShop()
	{
		ChangeSceneRequest ("Shop");
		// ★音追加
		Util.PlaySEofDecision ();
	}
	
	
	/// <summary>
	/// シーンをスイッチさせる：ダンジョン
	/// </summary>
	public void ChangeSceneDungeon()
	{
		ChangeSceneRequest ("Dungeon");
	}
	public void ForceChangeSceneDungeon()
	{
		ChangeSceneRequest ("Dungeon", true);
	}
	
	/// <summary>
	/// シーンをスイッチさせる：リザルト
	/// </summary>
	public void ChangeSceneResult()
	{
		ChangeSceneRequest ("Result");
	}
	
	public void ChangeSceneLaboratory()
	{
		ChangeSceneRequest ("Laboratory");
		// ★音追加
		Util.PlaySEofDecision ();		
	}
	
	void OnGUI()
	{
	}

	static void debugGUISceneNameDraw(int x, int y, int w=200, int h=200)
	{
	}

	static void debugGUIScreenSizeDraw(int x, int y, int w=200, int h=200)
	{
	}

	static void debugGUIStringDraw(string str, int x, int y, int w=200, int h=200)
	{
	}
	
    #region メソッド

	#region ストップウォッチ

	
	#if DEBUG
		static System.Diagnostics.Stopwatch _stopWatch;
		static float _fStart;
		static float _fEnd;
	#endif
	
	static void debugStartStopwatch()
	{
		#if DEBUG
			_stopWatch = System.Diagnostics.Stopwatch.StartNew();
			_stopWatch.Start();
		
			_fStart = (float)_stopWatch.Elapsed.TotalSeconds;
			_fEnd = 0f;
		#endif
	}
	static void debugEndStopwatch()
	{
		#if DEBUG
			_stopWatch.Stop();
			_fEnd = (float)_stopWatch.Elapsed.TotalSeconds;
		#endif
	}
	static float debugGetStopwatchTime()
	{
		#if DEBUG
			return (float)_stopWatch.Elapsed.TotalSeconds;
		#else
			return 0f;
		#endif
	}
	static float debugGetStopwatchStartTime()
	{
		#if DEBUG
			return _fStart;
		#else
			return 0f;
		#endif
	}
	static float debugGetStopwatchEndTime()
	{
		#if DEBUG
			return _fEnd;
		#else
			return 0f;
		#endif
	}
	
	#endregion
	
	#region アイテムごとのUI動かすスクリプト。SceneManager へ
		
	//------------------------------------------------------------------------------
	// 課金
	//------------------------------------------------------------------------------
	// 課金を確認している途中
	bool m_bSuggest	= false;
	// 課金可能かを確認するモード
	bool m_bRMShop = false;
	// 選択しているモード
	int m_iSelectID = -1;
	
	// 課金リストの更新
	public void UpdateRMList()
	{
		if(m_bSuggest && !messageSystem.commonMessageWindow.isRunning){
			if(messageSystem.commonMessageWindow.IsSelectResultOK()){
				m_bSuggest = false;

				// 課金リスト起動
				BeginRMShopList();
			}
			else{
				m_bSuggest = false;
			}
		}
		
		// 課金モード
		if(m_bRMShop){
			
			// 選択されていない
			if(!m_itemSelectView.IsRunning()){
				
				// 選択されている
				if(m_itemSelectView.SelectedItemCount() > 0 && !messageSystem.commonMessageWindow.isRunning){
					// 選択ID記録
					m_iSelectID = m_itemSelectView.GetSelectedItem(0).m_iID;
					// 課金する
					RMData rmData = m_RMDataList[m_iSelectID];
					InfectionGoogleIABEventListener.Instance.BuyCrystal(m_iSelectID);
					// メッセージ変更
					messageSystem.commonMessageWindow.SetSelectTypeNon();
					messageSystem.commonMessageWindow.SetMessage
					( 
						"Purchase processing.",
						520f,
						520f
					);
					messageSystem.commonMessageWindow.BeginMessageWindow();
					
					// クリアする
					m_itemSelectView.ClearSelectItems();
				}
				
				// 選択されていて選択中
				if(m_iSelectID != -1){
					// 課金確認中
					if(!InfectionGoogleIABEventListener.Instance.IsRunning()){
						// 課金成功確認
						if(InfectionGoogleIABEventListener.Instance.IsBuySuccess()){
							// クリスタルの増加できる
							if(InfectionGoogleIABEventListener.Instance.IsAddSuccess()){
								// 増加できたから成功したフラグを元に戻す
								InfectionGoogleIABEventListener.Instance.ResetSuccessFlag();
								
								// 増加する
								RMData rmData = m_RMDataList[m_iSelectID];
								// RMから追加
								Player.instance.AddRMCount(rmData.m_iRM);
								Player.instance.addExCoin(rmData.m_iCrystal);
								
								// 課金モード解除
								m_bRMShop = false;
								
								// おｋメッセージ
								messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
								messageSystem.commonMessageWindow.SetMessage
								( 
									"Purchase successful.",
									520f,
									520f
								);
								messageSystem.commonMessageWindow.BeginMessageWindow();
							}
							// クリスタルの増加できなかった
							else{
								// 祖チャレンジ
								InfectionGoogleIABEventListener.Instance.AddCrystal(m_iSelectID);
							}
						}
						// 課金失敗した
						else{
							// おｋメッセージ
							messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
							messageSystem.commonMessageWindow.SetMessage
							( 
								"You canceled the purchase of Crystal.\n\nPlease try again if you fail to purchase.",
								520f,
								520f
							);
							messageSystem.commonMessageWindow.BeginMessageWindow();
							
							m_bRMShop = false;
							
							// 課金リスト起動
							BeginRMShopList();
						}
					}
					// 課金確認まち
					else{
						
					}
				}
				// 選択されていない
				else{
					// おｋメッセージでこｋあれが表示されるまで
					if(!messageSystem.commonMessageWindow.isRunning){
						// 課金モード解除
						m_bRMShop = false;
					}
				}
			}
			// 選択されている
			else{
				
			}
			
		}
	}
	
	// 起動
	public void BeginRMShopList()
	{
		if(!InfectionGoogleIABEventListener.Instance.IsBillingSupported()){
			// おｋメッセージ
			messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
			messageSystem.commonMessageWindow.SetMessage
			( 
				"Cannot use purchase system. Please confirm your account.",
				520f,
				520f
			);
			messageSystem.commonMessageWindow.BeginMessageWindow();
			return;
		}
		
		// 課金モードにする
		m_iSelectID = -1;
		m_bRMShop = true;
		// アイテム選択リストを開く
		m_itemSelectView.ClearItems();
		m_itemSelectView.SetHideGameObject(_mainScene);
		m_itemSelectView.Begin("Purchase Crystal",false,true);
		
		// アイテム追加ここから
		for( int i = 0; i < m_RMDataList.Length; i++ )
		{
			RMData rmData = m_RMDataList[i];
			ItemSelectViewCellData data = new ItemSelectViewCellData( i );
			
			data.m_iID = i;
			m_itemSelectView.AddItem(data);
		}

		m_itemSelectView.ItemReposition();
	}
	
	// ★クリスタル購入確認
	public void SuggestRMShopList()
	{
		// 確認中
		m_bSuggest = true;
		// メッセージ
		messageSystem.commonMessageWindow.SetSelectTypeYesNo("Yes", "No");
		messageSystem.commonMessageWindow.SetMessage
		( 
			"Not enough Crystal.\n\n Purchase?",
			520f,
			520f
		);
		messageSystem.commonMessageWindow.BeginMessageWindow();
	}
	
	
	// 課金画面中
	public bool IsRMShoping()
	{
		return m_bSuggest || m_bRMShop || messageSystem.commonMessageWindow.isRunning;
	}
	#endregion

#region アプリケーションを抜けて行くとき
	
	// アプリケーションを止めるとき
	// ゲームをやめても発生
	void OnApplicationPause(bool bPause)
	{
		Debug.Log("OnApplicationPause:"+bPause);
		
		if(m_bMain){
			// 通知を取り消す。
			ClearNotification();
			
			// デバッグ以外のときに戻ってくるとき
			if(bPause){
				
				// 通知を送信する。
				SendNotification();
			
				// セーブ
				Player.instance.saving(true);
			}
		}
	}
	
	// アプリケーションを閉じるとき
	// ゲームをやめたときだけ発生
	void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit");
		// 通知を送信する。
		OnApplicationPause(true);
	}


	
	// 通知を送信する。
	// OnApplicationPauseには内容あるので注意
	void SendNotification()
	{
		// ここから、通知機能
		{
			// 通知オンか
			if(Player.instance.mm_bOnNotification){
				
				QuestInv inv = Player.instance.getCurrentQuestInv ();
				
				// クエスト中
				if(inv != null){
					
					// クエスト終わったか
					if(inv.timeLeft.TotalSeconds > 0d){
						// 終わる秒を取得
						System.Int32 iSeconds = 0;
						iSeconds = (int)inv.timeLeft.TotalSeconds;
						
						string strNotificatSubject = Const.NOTIFICATION_QUESTFINISH_SUBJECT;
						string strNotificatBody = Const.NOTIFICATION_QUESTFINISH_SENTENCE;
						
						// ツール　デバイスを起動する前にメッセージも動くから、アプリを起動することも同じ状態になる
						SetNotification(strNotificatSubject, strNotificatBody, iSeconds);
					}
				}
				
				// 研究室実験終わったか
				if(Util.IsGameStepTutorialEnd(true)){
					// 実験回数を計算
					System.Int32 iCount = 0;
					for(int i=0; i<Const.ITEM_TYPE_MAX; i++)
					{
						// 今のレベル
						int lvl = Player.instance.getResearchLevel(i);
						// まだ溜まっていない研究室実験Max
						int labo_count = (Const.RESEARCH_POINT_CAPACITY[lvl] - Player.instance.GetTwinkleCount(i));
						
						// 実験回数加算
						iCount = iCount + labo_count;
					}
					
					// 実験回数0
					if(iCount != 0){
						// ★
						// とりあえず５分で１ポイント
						iCount = (int)(300f * iCount);
						
						string strNotificatSubject = Const.NOTIFICATION_LABOMAX_SUBJECT;
						string strNotificatBody = Const.NOTIFICATION_LABOMAX_SENTENCE;
						
						// ツール　デバイスを起動する前にメッセージも動くから、アプリを起動することも同じ状態になる
						SetNotification(strNotificatSubject, strNotificatBody, iCount);
					}
				}

				
			}
			
		}
		// ここまで	
	}
	
	
	// 指定秒後に通知を送る
	void SetNotification(string strNotificatSubject, string strNotificatBody, int iRestTimeSecond)
	{
		Debug.Log (string.Format("{0}:{1}:{2}:{3}","SetNotification", strNotificatSubject, strNotificatBody, iRestTimeSecond));
		ELANManager.SendNotification(strNotificatSubject, strNotificatBody, iRestTimeSecond);
	}
	
	// 通知を取り消す。
	void ClearNotification()
	{
		ELANManager.CancelAllNotifications();
	}
	
	
	
#endregion

	#endregion

    #region 静的メソッド

    /// <summary>
    /// 常駐シーンが全てロードされているかチェック
    /// </summary>
    /// <returns>
    /// 全てのシーンがロードされていればtrue
    /// </returns>
    public static bool IsResidentMainSceneAllLoaded()
    {
        bool everyResidentMainSceneLoaded = true;

        if (SceneManager.GetResidentMainScene("Menu") == null)
            everyResidentMainSceneLoaded = false;
        if (SceneManager.GetResidentMainScene("Status") == null)
            everyResidentMainSceneLoaded = false;
        if (SceneManager.GetResidentMainScene("Shop") == null)
            everyResidentMainSceneLoaded = false;
        if (SceneManager.GetResidentMainScene("Quest") == null)
            everyResidentMainSceneLoaded = false;
        if (SceneManager.GetResidentMainScene("Compo") == null)
            everyResidentMainSceneLoaded = false;
        if (SceneManager.GetResidentMainScene("Laboratory") == null)
            everyResidentMainSceneLoaded = false;

        return everyResidentMainSceneLoaded;
    }

    /// <summary>
    /// 常駐サブシーンが全てロードされているかチェック
    /// </summary>
    /// <returns>
    /// 全てのシーンがロードされていればtrue
    /// </returns>
    public static bool IsResidentSubSceneAllLoaded()
    {
        bool everyResidentSubSceneLoaded = true;

        if (messageSystem == null)
            everyResidentSubSceneLoaded = false;
        if (itemSelectView == null)
            everyResidentSubSceneLoaded = false;

        return everyResidentSubSceneLoaded;
    }

    #endregion
}
