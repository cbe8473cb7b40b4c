/*
 * Keeps one instance of a prefab parented to this transform, such as a character joint, with
 * zeroed local position and rotation and unit scale. Attach rebuilds only when a different prefab
 * is passed, destroying the previous instance first, and passing null just removes it. It returns
 * the current instance either way.
 */
using UnityEngine;

/// <summary>
/// Inventory attachment point.
/// Attach this script to the character's bone/joint that should hold equipped items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
    public InvBaseItem.Slot slot;
	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach a new child game object to this game object. The child object will be a copy of the specified source.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				GameObject.Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;

				mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform c = mChild.transform;
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
