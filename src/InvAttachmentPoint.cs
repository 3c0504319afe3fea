using UnityEngine;

/// <summary>
/// Component that will be able to attach meshes to other meshes.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot; // What slot is being equipped
	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab keeps the existing child. Null removes it without making a new one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
				Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform myTrans = mChild.transform;
				// Parent first, then reset the local transform, so the child sits exactly on the
				// point at unit scale.
				myTrans.parent = t;
				myTrans.localPosition = Vector3.zero;
				myTrans.localRotation = Quaternion.identity;
				myTrans.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
