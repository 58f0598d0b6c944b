using System.Collections.Generic;
using UnityEngine;
using RendLightType = EnumList.RendLightType;

public class AddPhysicsLight : Singleton<AddPhysicsLight>
{
	/// <summary>
	/// Collects the fixture's glowing parts, found by object or material name and having a mesh,
	/// and tags the fixture by its type code.
	/// </summary>
	public void AddLightData(GameObject obj, string type)
	{
		Transform[] componentsInChildren;
		int j;
		if (!(obj != null))
		{
			return;
		}
		componentsInChildren = obj.GetComponentsInChildren<Transform>();
		List<GameObject> list = new List<GameObject>();
		for (j = 0; j < componentsInChildren.Length; j++)
		{
			Transform transform = componentsInChildren[j];
			// A part matching both the object-name and the material-name test is added twice.
			if (transform.gameObject.name.Contains("lightglow_ixvovik") && transform.GetComponent<MeshFilter>() && transform.GetComponent<MeshRenderer>())
			{
				list.Add(transform.gameObject);
			}
			if (!transform.GetComponent<MeshRenderer>())
			{
				continue;
			}
			if (!transform.GetComponent<MeshRenderer>().material.name.Contains("lightglow_ixvovik"))
			{
				if (transform.GetComponent<MeshRenderer>().material.name.Contains("lightglow") && transform.gameObject.GetComponent<MeshFilter>())
				{
					list.Add(transform.gameObject);
				}
			}
			else if (transform.gameObject.GetComponent<MeshFilter>())
			{
				list.Add(transform.gameObject);
			}
		}
		// One glowing part is used as it is; with none nothing is tagged.
		if (list.Count == 1)
		{
			AddPhysicsLightData(list[0], obj, type);
			AddPhysicsModelLightData(list[0], type);
			return;
		}
		if (list.Count <= 1)
		{
			return;
		}
		Vector3 zero = Vector3.zero;
		// The merged mesh takes the first part's material, so the parts are expected to share one
		// look.
		Material material = list[0].GetComponent<MeshRenderer>().material;
		List<MeshFilter> list2 = new List<MeshFilter>();
		List<MeshRenderer> list3 = new List<MeshRenderer>();
		for (j = 0; j < list.Count; j++)
		{
			MeshFilter component = list[j].GetComponent<MeshFilter>();
			MeshRenderer component2 = list[j].GetComponent<MeshRenderer>();
			if (component && component2)
			{
				list2.Add(component);
				list3.Add(component2);
			}
			zero += list[j].transform.position;
		}
		zero /= list.Count;
		// Meshes are baked in world space before their objects are destroyed; Destroy waits until
		// the end of the frame, so the transforms are still valid here.
		CombineInstance[] array2 = new CombineInstance[list2.Count];
		for (j = 0; j < list2.Count; j++)
		{
			array2[j].mesh = list2[j].sharedMesh;
			array2[j].transform = list2[j].transform.localToWorldMatrix;
			Object.Destroy(list2[j].gameObject);
		}
		GameObject gameObject = new GameObject("lightGlowParent");
		gameObject.transform.position = zero;
		GameObject gameObject2 = new GameObject("lightGlow");
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.AddComponent<MeshFilter>().mesh.CombineMeshes(array2);
		gameObject2.AddComponent<MeshRenderer>().sharedMaterial = material;
		// The parent sits at the average position of all the glowing parts, and the merged mesh
		// inherits the fixture's layer.
		gameObject.transform.SetParent(obj.transform);
		gameObject.layer = (gameObject2.layer = obj.layer);
		AddPhysicsLightData(gameObject, obj, type);
		AddPhysicsModelLightData(gameObject2, type);
	}

	/// <summary>
	/// Unknown type codes leave the default light type.
	/// </summary>
	private void AddPhysicsModelLightData(GameObject glowGo, string type)
	{
		PhysicsModelLightData physicsModelLightData = glowGo.AddComponent<PhysicsModelLightData>();
		switch (type)
		{
		case "61":
			physicsModelLightData.lightType = RendLightType.CraneLight_61;
			break;
		case "62":
			physicsModelLightData.lightType = RendLightType.WallLight_62;
			break;
		case "63":
			physicsModelLightData.lightType = RendLightType.FloorLight_63;
			break;
		case "64":
			physicsModelLightData.lightType = RendLightType.Spotlight_64;
			break;
		}
	}

	private void AddPhysicsLightData(GameObject go, GameObject obj, string type)
	{
		// An existing PhysicsLightData is kept as it is, so the first glow object linked to the
		// fixture stays linked.
		if (!(obj.GetComponent<PhysicsLightData>() != null))
		{
			PhysicsLightData physicsLightData = obj.AddComponent<PhysicsLightData>();
			physicsLightData.glowGo = go;
			switch (type)
			{
			case "61":
				physicsLightData.rendLightType = RendLightType.CraneLight_61;
				break;
			case "62":
				physicsLightData.rendLightType = RendLightType.WallLight_62;
				break;
			case "63":
				physicsLightData.rendLightType = RendLightType.FloorLight_63;
				break;
			case "64":
				physicsLightData.rendLightType = RendLightType.Spotlight_64;
				break;
			}
		}
	}
}
