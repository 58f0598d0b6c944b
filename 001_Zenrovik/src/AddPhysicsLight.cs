/*
 * Finds the glowing parts of a light model and tags the model and its glow with render light
 * types. AddLightData collects descendants whose object name or material name marks them as glow.
 * A single glow part is used as is; several are merged into one mesh under a new parent at their
 * average position; none adds nothing. AddPhysicsLightData puts PhysicsLightData on the model,
 * pointing at the glow object, unless the model already has one. AddPhysicsModelLightData adds
 * PhysicsModelLightData to the glow mesh. Both map codes 61 to 64 to types, and any other code
 * leaves the type field as the component starts.
 */
using System.Collections.Generic;
using UnityEngine;
using RendLightType = EnumList.RendLightType;

public class AddPhysicsLight : Singleton<AddPhysicsLight>
{
	public void AddLightData(GameObject obj, string type)
	{
		Transform[] componentsInChildren;
		int j;
		if (!(obj != null))
		{
			return;
		}
		// GetComponentsInChildren also returns obj's own transform, so the root can count as a
		// glow part.
		componentsInChildren = obj.GetComponentsInChildren<Transform>();
		List<GameObject> glowParts = new List<GameObject>();
		for (j = 0; j < componentsInChildren.Length; j++)
		{
			Transform part = componentsInChildren[j];
			if (part.gameObject.name.Contains("lightglow_ixvovik") && part.GetComponent<MeshFilter>() && part.GetComponent<MeshRenderer>())
			{
				glowParts.Add(part.gameObject);
			}
			if (!part.GetComponent<MeshRenderer>())
			{
				continue;
			}
			// Together the two branches accept any material whose name contains "lightglow", as
			// long as a MeshFilter exists.
			if (!part.GetComponent<MeshRenderer>().material.name.Contains("lightglow_ixvovik"))
			{
				if (part.GetComponent<MeshRenderer>().material.name.Contains("lightglow") && part.gameObject.GetComponent<MeshFilter>())
				{
					glowParts.Add(part.gameObject);
				}
			}
			else if (part.gameObject.GetComponent<MeshFilter>())
			{
				glowParts.Add(part.gameObject);
			}
		}
		if (glowParts.Count == 1)
		{
			AddPhysicsLightData(glowParts[0], obj, type);
			AddPhysicsModelLightData(glowParts[0], type);
			return;
		}
		if (glowParts.Count <= 1)
		{
			return;
		}
		Vector3 center = Vector3.zero;
		// The merged mesh reuses the first glow part's material for all pieces.
		Material material = glowParts[0].GetComponent<MeshRenderer>().material;
		List<MeshFilter> meshFilters = new List<MeshFilter>();
		List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
		for (j = 0; j < glowParts.Count; j++)
		{
			MeshFilter meshFilter = glowParts[j].GetComponent<MeshFilter>();
			MeshRenderer meshRenderer = glowParts[j].GetComponent<MeshRenderer>();
			if (meshFilter && meshRenderer)
			{
				meshFilters.Add(meshFilter);
				meshRenderers.Add(meshRenderer);
			}
			// The centre is averaged over every glow part, including any skipped for lacking a
			// filter or renderer.
			center += glowParts[j].transform.position;
		}
		center /= glowParts.Count;
		CombineInstance[] combine = new CombineInstance[meshFilters.Count];
		for (j = 0; j < meshFilters.Count; j++)
		{
			combine[j].mesh = meshFilters[j].sharedMesh;
			// World matrices are baked into the combined mesh.
			combine[j].transform = meshFilters[j].transform.localToWorldMatrix;
			// Object.Destroy takes effect after the current frame, so sharedMesh stays usable for
			// CombineMeshes below.
			Object.Destroy(meshFilters[j].gameObject);
		}
		GameObject glowParent = new GameObject("lightGlowParent");
		glowParent.transform.position = center;
		GameObject glow = new GameObject("lightGlow");
		glow.transform.SetParent(glowParent.transform);
		glow.AddComponent<MeshFilter>().mesh.CombineMeshes(combine);
		glow.AddComponent<MeshRenderer>().sharedMaterial = material;
		glowParent.transform.SetParent(obj.transform);
		// Both new objects take obj's layer so they match the model's layer.
		glowParent.layer = (glow.layer = obj.layer);
		AddPhysicsLightData(glowParent, obj, type);
		AddPhysicsModelLightData(glow, type);
	}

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
		// An existing PhysicsLightData is left untouched, including its glowGo and type.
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
