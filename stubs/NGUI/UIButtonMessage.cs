// Stand-in for NGUI's UIButtonMessage. Written from this game's calls: when its object is clicked
// (the OnClick message) and it is enabled, it sends functionName to target, or to its own object
// where no target is set, with its own GameObject as argument for a receiver that takes one.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject);
	}
}
