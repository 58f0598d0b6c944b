/*
 * Prepares a light belt from a path and a profile. It flattens the path to XZ, offsets it by a
 * small fixed amount, and lifts it a third of the profile's first side above the first point's
 * height. It replaces the profile with a closed square whose side is a third of the shorter of the
 * first two profile sides. It then loads a tinted material named lightglow_ixvovik, the marker
 * that AddPhysicsLight searches for.
 */
using UnityEngine;

public class AddLightBeltModel : Singleton<AddLightBeltModel>
{
	public void CreatLightBeltMd(Vector3[] path, Vector3 hitnormal, string name, Vector2[] profile)
	{
		// The profile must have at least five points because its first three are read below; a
		// null profile throws here.
		if (path == null || profile.Length < 5)
		{
			return;
		}
		float y = path[0].y;
		Vector2[] path2D = new Vector2[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			path2D[i] = new Vector2(path[i].x, path[i].z);
		}
		Vector2[] offsetPath = Polygon.PolygonOffset(path2D, -0.002f);
		path = null;
		path = new Vector3[offsetPath.Length];
		float firstSide = Vector2.Distance(profile[0], profile[1]);
		float secondSide = Vector2.Distance(profile[1], profile[2]);
		float shorterSide = Mathf.Min(firstSide, secondSide);
		for (int j = 0; j < offsetPath.Length; j++)
		{
			path[j] = new Vector3(offsetPath[j].x, y + firstSide / 3f, offsetPath[j].y);
		}
		Vector2[] square = new Vector2[5];
		square[0] = new Vector2(0f, 0f);
		square[1] = new Vector2(shorterSide / 3f, 0f);
		square[2] = new Vector2(shorterSide / 3f, shorterSide / 3f);
		square[3] = new Vector2(0f, shorterSide / 3f);
		// The fifth point repeats the first, closing the square outline.
		square[4] = square[0];
		profile = null;
		profile = square;
		Material material = Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		material.color = new Color(0.8f, 0.8f, 0.8f);
		material.SetFloat("_Metallic", 0.33f);
		material.SetFloat("_Glossiness", 0.6f);
		material.name = "lightglow_ixvovik";
	}
}
