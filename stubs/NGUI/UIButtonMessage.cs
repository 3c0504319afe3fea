// Stand-in for NGUI's UIButtonMessage. Written from this game's calls: when its object is clicked
// (the OnClick message), or pressed (OnPress(true)) for the OnPress trigger, and it is enabled, it
// sends functionName to target, or to its own object where no target is set, with its own
// GameObject as argument for a receiver that takes one.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (isPressed && trigger == Trigger.OnPress) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject);
	}
}
