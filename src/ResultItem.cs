/*
 * Logs the object's name, then passes press and release events for this item to the ResultMain
 * scene component. Nothing is passed on if no ResultMain is found.
 */
using UnityEngine;

/** 
 * @brief ResultItemコントローラークラス
 */
public class ResultItem : MonoBehaviour {

	private void Start() {}
	private void Update() {}

	public void OnPressed() {
		ResultMain sceneMain;
		Debug.Log("select-" + this.name);
		sceneMain = SceneManager.GetMainSceneComponent<ResultMain>();
		if(sceneMain!=null)	sceneMain.OnPressed(this);
	}

	public void OnReleased() {
		ResultMain sceneMain;
		Debug.Log("select-" + this.name);
		sceneMain = SceneManager.GetMainSceneComponent<ResultMain>();
		if(sceneMain!=null)	sceneMain.OnReleased(this);
	}
}
