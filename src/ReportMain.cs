/*
 * A MonoBehaviour whose Start and Update hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

/** 
 * @brief コントローラークラス
 */
public class ReportMain : MonoBehaviour {

	private void Start() {}
	private void Update() {}
}
