using UnityEngine;

/// <summary>
/// Has no behaviour beyond FloorActor.
/// </summary>
public class TreasureActor : FloorActor {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
