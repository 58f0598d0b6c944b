/*
 * Spins this object's parent about its vertical axis while the left mouse button drags, with the
 * drag measured around the parent's screen point in RenderSet's top camera.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DragRot : MonoBehaviour
{
	IEnumerator OnMouseDown()
    {
		Vector2 objScrPos = RenderSet.renderTopCam.WorldToScreenPoint(this.transform.parent.position);
		
		Vector2 curVec = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
		Vector2 beginVec = curVec - objScrPos;
        float offsetAngle=transform.parent.transform.localEulerAngles.y;
        while (Input.GetMouseButton(0))
		{
			curVec = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			Vector2 tagVec = curVec - objScrPos;
			
			// Gives a signed angle from the press direction to the current one, using Atan2 of the
			// cross and dot products, converts it to degrees and adds it to the yaw held at press
			// time.
			float angl = Mathf.Atan2(Vector3.Dot(Vector3.up, Vector3.Cross(new Vector3(beginVec.x, 1, beginVec.y), new Vector3(tagVec.x, 1, tagVec.y))), Vector3.Dot(new Vector3(beginVec.x, 1, beginVec.y), new Vector3(tagVec.x, 1, tagVec.y))) * 57.29578f+ offsetAngle;
			
			transform.parent.transform.localRotation = Quaternion.AngleAxis(angl, new Vector3(0, 1, 0));
			
			yield return new WaitForEndOfFrame();
		}
	}
}
