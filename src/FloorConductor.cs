/*
 * An empty MonoBehaviour: Start and Update do nothing.
 */
using UnityEngine;

public class FloorConductor : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}
}
