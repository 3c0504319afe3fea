/*
 * Drives a loading screen from `Update` through one integer phase, `m_iloadPhase`, that the
 * handlers below read and advance. Phases 0 to 11 load the six resident scenes additively, one at
 * a time, hiding each scene once it finishes. The store phases then initialize Google billing,
 * query the inventory, copy product text into the crystal labels and grant pending purchases one
 * at a time. When the phase reaches COMPLETED, the UI systems exist and the minimum time has
 * passed, control goes to the title scene and the phase becomes IGNORE.
 */
using UnityEngine;

public class LoadingMain : MonoBehaviour {

	//最短読み込み時間 秒
	const float LOADING_MIN_TIME = 3f;

	public UILabel log;

	//シーン格納
	LoadScene[] scenes = new LoadScene[6] {
		new LoadScene("Menu"),
		new LoadScene("Shop"),
		new LoadScene("Status"),
		new LoadScene("Quest"),
		new LoadScene("Laboratory"),
		new LoadScene("Compo")
	};

	Player m_player;

	//アセットバックグラウンドロード用パラメータ
	AsyncOperation m_loadAO;
	float fTime;

	/// <summary>
	/// Kept as an int so it can be incremented and halved. It starts at STORE_LISTENER_INIT (12),
	/// which is outside the scene range 0 to 11.
	/// </summary>
	int m_iloadPhase = (int)LOAD_MAIN_PHASE.STORE_LISTENER_INIT;

	//Store打ち消し用変数
	int iCheckNum = -1;

	void Start() {
		fTime = 0f;
		Application.targetFrameRate = 60;
		m_player = Player.instance;

		//printはここから非表示
		log.enabled = false;
	}

	void Update() {
		TimeUpdate();
		LogUpdate();
		LoadPhaseUpdate();

		AndroidStoreUpdate();
		IOSStoreUpdate();

		// Runs after the store handlers, so a COMPLETED phase set this frame can switch scenes in
		// the same frame.
		ChangeSceneUpdate();

		OtherUpdate();

		Debug.Log(fTime);
	}

	// -------------------------------------------
	// 処理
	// -------------------------------------------

	//時間計算
	void TimeUpdate() {
		fTime += Time.deltaTime;
	}

	void LogUpdate() {
		log.text = string.Empty;
		for (int i = 0; i < scenes.Length; i++) {
			string strLine = scenes[i].strSceneName;
			strLine += " : ";
			strLine += (scenes[i].iProgress == 100) ? "完了" : scenes[i].iProgress + "%%";
			strLine += " : ";
			strLine += scenes[i].fLoadTime * 1000 + "ms";

			log.text += strLine + "\n";
		}
		log.text += "総経過時間 : " + fTime * 1000 + "ms" + "\n";

		log.text += "phase:" + (LOAD_MAIN_PHASE)m_iloadPhase;
	}

	void OtherUpdate() {
		if (SceneManager.messageSystem != null && SceneManager.messageSystem.commonInfoBar != null) {
			SceneManager.messageSystem.commonInfoBar.Hide();
		}
	}

	/// <summary>
	/// (内部用)アセットバックグラウンドロード
	/// </summary>
	void LoadPhaseUpdate()
	{
		if (m_iloadPhase == (int)LoadingMain.LOAD_MAIN_PHASE.IGNORE) {
			return;
		}

		// No loading step runs until every resident sub scene reports loaded.
		if (!SceneManager.IsResidentSubSceneAllLoaded()) {
			return;
		}

		if (!IsAllSceneLoaded()) {
			// Worked example: phase 4 starts scene 4/2 = 2 (Status) and moves to 5, then phase 5
			// polls scene (5-1)/2 = 2.
			if (m_iloadPhase % 2 == 0) {
				int iSceneNum = m_iloadPhase / 2;
				scenes[iSceneNum].fLoadTime = 0f;
				m_loadAO = Application.LoadLevelAdditiveAsync(scenes[iSceneNum].strSceneName);
				ChangeNextPhase();
			}
			else {
				int iSceneNum = (m_iloadPhase - 1) / 2;
				scenes[iSceneNum].fLoadTime += Time.deltaTime;
				// The fraction is truncated, so 0.95 shows as 95.
				scenes[iSceneNum].iProgress = (int)(m_loadAO.progress * 100);
				//読み込み完了
				if (m_loadAO.progress >= 1f)
				{
					scenes[iSceneNum].iProgress = 100;

					//表示したままにしておくと重くなるので非表示にする
					MainSceneBehaviour mainScene = SceneManager.GetResidentMainScene(scenes[iSceneNum].strSceneName);
					mainScene.Hide();


					// Moving from odd phase 2i+1 to 2i+2 starts the next scene. After COMPO_LOADED
					// (11) the phase becomes 12, so the store sequence begins.
					ChangeNextPhase();
				}
			}
		}
	}

	void AndroidStoreUpdate() {
		if (!IsAllSceneLoaded()) {
			return;
		}

		InfectionGoogleIABEventListener store = InfectionGoogleIABEventListener.Instance;
		if (store == null) {
			return;
		}

		// Each store step waits while the listener is busy, so a query finishes before the next
		// phase reads its results.
		if (store.IsRunning()) {
			return;
		}
		switch (m_iloadPhase) {
			case (int)LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_INIT:
			{
				Debug.Log("InfectionGoogleIABEventListener.Instance.Init -> start");
				store.Init();
				ChangeNextPhase();
				break;
			}
			case (int)LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_CHECK1:
			{
				// Without billing, the phase jumps straight to COMPLETED (999) and skips the later
				// checks.
				if (!store.IsBillingSupported()) {
					ChangeCompletedPhase();
					break;
				}

				//所持アイテムの確認
				Debug.Log("InfectionGoogleIABEventListener.Instance.queryInventory -> start");
				store.queryInventory();
				ChangeNextPhase();
				break;

			}

			case (int)LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_CHECK2:
			{
				if (!store.IsBillingSupported()) {
					ChangeCompletedPhase();
					break;
				}

				int iSkusInfoCount = store.GetSkusInfoCount();
				if (iSkusInfoCount <= 0) {
					//クリスタル情報が取得できないのでそれを見せないようにしてしまう
					store.ForceNotBillingSupported();

					ChangeCompletedPhase();
					break;
				}

				//上記のGoogle Play確認が完了したら、クリスタル情報を更新
				if (iSkusInfoCount > Const.STORE_PRODUCT_ID.Length) {
					iSkusInfoCount = Const.STORE_PRODUCT_ID.Length;
				}

				for (int i = 0; i < iSkusInfoCount; i++) {
					GoogleSkuInfo skuInfo = store.GetSkusInfo(i);
					Debug.LogError(skuInfo.title);
					// The title is cut before its first "(": "Pack (X)" becomes "Pack ". With no
					// "(", the whole title is kept.
					int tmp = skuInfo.title.IndexOf("(");
					if (tmp < 0) {
						tmp = skuInfo.title.Length;
					}
					Const.CRYSTAL_LABEL_ITEM[i, 0] = skuInfo.title.Substring(0, tmp);
					Const.CRYSTAL_LABEL_ITEM[i, 1] = skuInfo.description;
					Const.CRYSTAL_LABEL_ITEM[i, 2] = skuInfo.price;
				}
				ChangeNextPhase();
				break;
			}

			case (int)LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_CHECK3:
			{

				//購入された物が無ければ次へ
				if ((store.GetPurchases() == null) || (store.GetPurchases().Count == 0)) {
					ChangeCompletedPhase();
					break;
				}

				//購入された物がある場合、アイテム追加実行
				if (store.GetPurchases()[0].purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {

					//ここで各アイテムIDの判定を行う必要がある
					iCheckNum = store.GetSkusID(store.GetPurchases()[0].productId);
					// When the product ID is unknown (negative), the phase stays at CHECK3 and the
					// next purchase is tried.
					if (iCheckNum >= 0) {
						store.AddCrystal(iCheckNum);
						ChangeNextPhase();
					}
				}

				//購入リストからはずす
				store.GetPurchases().RemoveAt(0);
				break;
			}

			case (int)LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_CHECK4:
			{
				//追加が完了したら
				if (InfectionGoogleIABEventListener.Instance.IsAddSuccess()) {
					InfectionGoogleIABEventListener.Instance.ResetSuccessFlag();

					//課金情報を取得
					SceneManager.RMData tempData;
					tempData = SceneManager.m_RMDataList[iCheckNum];

					//RMとクリスタルを追加
					m_player.AddRMCount(tempData.m_iRM);
					m_player.addExCoin(tempData.m_iCrystal);
					ChangePhase(LoadingMain.LOAD_MAIN_PHASE.STORE_LISTENER_CHECK3);
				}
				break;
			}
			default:
			{
				break;
			}
		}
	}

	void IOSStoreUpdate() {
		if (!IsAllSceneLoaded()) {
			return;
		}
	}

	void ChangeSceneUpdate() {
		if ((IsCompletedPhase()) && (SceneManager.itemSelectView != null) && (SceneManager.messageSystem != null) &&
			(fTime > LOADING_MIN_TIME)
		) {
			Debug.Log(log.text);

			// next scene
			SceneManager sceneManager = GetComponent<SceneManager>();
			sceneManager.ChangeSceneTitle();
			// IGNORE stops `LoadPhaseUpdate` and keeps this transition from firing again on later
			// frames.
			ChangeIgnorePhase();
		}
	}

	// -------------------------------------------
	// ユーティリティ
	// -------------------------------------------

	bool IsNowPhase(LoadingMain.LOAD_MAIN_PHASE phase) {
		return m_iloadPhase == (int)phase;
	}

	void ChangePhase(LoadingMain.LOAD_MAIN_PHASE phase) {
		m_iloadPhase = (int)phase;
	}

	/// <summary>
	/// 処理完了してるか
	/// </summary>
	bool IsCompletedPhase() {
		return IsNowPhase(LoadingMain.LOAD_MAIN_PHASE.COMPLETED);
	}

	void ChangeNextPhase() {
		// Correct only while the enum values between phases are consecutive.
		m_iloadPhase++;
	}

	void ChangeCompletedPhase() {
		// Completion never overrides IGNORE, so a finished loader stays inactive.
		if (!IsNowPhase(LoadingMain.LOAD_MAIN_PHASE.IGNORE)) {
			ChangePhase(LoadingMain.LOAD_MAIN_PHASE.COMPLETED);
		}
	}

	void ChangeIgnorePhase() {
		if (!IsNowPhase(LoadingMain.LOAD_MAIN_PHASE.IGNORE)) {
			ChangePhase(LoadingMain.LOAD_MAIN_PHASE.IGNORE);
		}
	}

	bool IsAllSceneLoaded() {
		bool b = true;
		//0から11はシーンロードに使います。
		if (m_iloadPhase >= (int)LoadingMain.LOAD_MAIN_PHASE.MENU_LOAD && m_iloadPhase <= (int)LoadingMain.LOAD_MAIN_PHASE.COMPO_LOADED) {
			b = false;
		}
		return b;
	}


	/// <summary>
	/// (内部用)ロードシーンパラメータ
	/// </summary>
	class LoadScene {
		public string strSceneName = null;
		public float fLoadTime = 0f;
		public int iProgress = 0;

		public LoadScene(string sceneName) {
			this.strSceneName = sceneName;
		}
	}

	/// <summary>
	/// (内部用)ロード画面でのフェーズ管理
	/// </summary>
	enum LOAD_MAIN_PHASE:int
	{
		IGNORE = -1,
		MENU_LOAD,
		MENU_LOADED,
		SHOP_LOAD,
		SHOP_LOADED,
		STATUS_LOAD,
		STATUS_LOADED,
		QUEST_LOAD,
		QUEST_LOADED,
		LABORATORY_LOAD,
		LABORATORY_LOADED,
		COMPO_LOAD,
		COMPO_LOADED,
		STORE_LISTENER_INIT,
		STORE_LISTENER_CHECK1,
		STORE_LISTENER_CHECK2,
		STORE_LISTENER_CHECK3,
		STORE_LISTENER_CHECK4,	
		COMPLETED = 999
	}
}
