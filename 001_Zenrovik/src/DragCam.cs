/*
 * Lets the user drag this object's parent across the top render camera's view while the left
 * button is held. On mouse down it records the offset between the parent and the cursor's world
 * point at the parent's screen depth. Each fixed update then moves the parent to the cursor plus
 * that offset, clamped to a square around RenderManager's centre.
 */
using System.Collections;
using UnityEngine;

public class DragCam : MonoBehaviour
{
	private Vector3 mousePos;

	private Vector3 CurPosition;

	private IEnumerator OnMouseDown()
	{
		Vector3 vector = RenderSet.renderTopCam.WorldToScreenPoint(base.transform.parent.position);
		// Keeping the grab offset stops the parent from jumping its pivot to the cursor.
		Vector3 vector2 = base.transform.parent.position - RenderSet.renderTopCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, vector.z));
		while (Input.GetMouseButton(0))
		{
			CurPosition = RenderSet.renderTopCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, vector.z)) + vector2;
			// Clamping uses orthographicSize as the half-width on both x and z.
			CurPosition.x = Mathf.Clamp(CurPosition.x, Singleton<RenderManager>.Instance.xCenter - RenderSet.renderTopCam.orthographicSize, Singleton<RenderManager>.Instance.xCenter + RenderSet.renderTopCam.orthographicSize);
			CurPosition.z = Mathf.Clamp(CurPosition.z, Singleton<RenderManager>.Instance.yCenter - RenderSet.renderTopCam.orthographicSize, Singleton<RenderManager>.Instance.yCenter + RenderSet.renderTopCam.orthographicSize);
			base.transform.parent.position = CurPosition;
			yield return new WaitForFixedUpdate();
		}
	}
}
