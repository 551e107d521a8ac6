/*
 * Stand-in for NGUI, an outside Unity asset: the texture widget, and the UI camera that sends
 * NGUI's OnClick message to the collider under the pointer when it is released.
 */
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UICamera : MonoBehaviour
{
	public int eventReceiverMask = -1;

	void Update()
	{
		if (!Input.GetMouseButtonUp(0)) return;
		Collider c = Engine.ColliderAt(Input.mousePosition, eventReceiverMask);
		if (c != null) c.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
