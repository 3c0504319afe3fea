using UnityEngine;

/// <summary>
/// シーンにアタッチするビヘイビア
/// </summary>
public abstract class MainSceneBehaviour : MonoBehaviour, IReusable {
	// ScenwManager
	protected SceneManager thisSceneManager;

	// Objectの表示、非表示
	private bool _show = false;

	// Objectの登録 (SceneManagerに登録されていないとShow、Hide不可)
	private bool _register = false;


	/// <summary>
	/// 初期化して表示する
	/// </summary>
	public void Show() {
		// Unregistered objects are never moved. The flag toggles only on a real change, so
		// repeated calls do nothing.
		if (!_show && _register) {
			SceneManager.MoveObject2MainScene(this.gameObject);
			// Reinitialize runs here, not Initialize. Registration leaves the object shown without
			// calling either.
			Reinitialize();
			_show = !_show;
		}
	}

	/// <summary>
	/// クリアして非表示にする
	/// </summary>
	public void Hide() {
		if (_show && _register) {
			Cleanup();
			SceneManager.MoveObject2ScenePool(this.gameObject);
			_show = !_show;
		}
	}
	/// <summary>
	/// メモリから消去し存在自体を無くしてしまう
	/// </summary>
	public void Suicide() {
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// シーンマネージャーに登録
	/// </summary>
	protected void RegisterSceneManager(string sceneName = null) {
		// A name files this as a resident scene looked up by that name, while null adds it to the
		// instant scene list.
		if (sceneName != null) SceneManager.SetResidentMainScene(sceneName, this);	// 常駐シーン
		else SceneManager.instantScene.Add(this);
		SceneManager.MoveObject2MainScene(this.gameObject);
		_register = true;
		_show = true;
		thisSceneManager = GetComponent<SceneManager>();
	}


	/// <summary>
	/// 初期化時の処理
	/// </summary>
	public abstract void Initialize();

	/// <summary>
	/// 再初期化時の処理 (初めて生成されたときは呼び出さない)
	/// </summary>
	public abstract void Reinitialize();

	/// <summary>
	/// クリア時の処理
	/// </summary>
	public abstract void Cleanup();

}
