using UnityEngine;

public class AddLightBeltModel : Singleton<AddLightBeltModel>
{
	/// <summary>
	/// Needs a profile of at least five points; the path is pulled 2 mm in from the room outline
	/// and raised by a third of the first profile side.
	/// </summary>
	public void CreatLightBeltMd(Vector3[] path, Vector3 hitnormal, string name, Vector2[] profile)
	{
		if (path == null || profile.Length < 5)
		{
			return;
		}
		float y = path[0].y;
		Vector2[] array = new Vector2[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			array[i] = new Vector2(path[i].x, path[i].z);
		}
		Vector2[] array2 = Polygon.PolygonOffset(array, -0.002f);
		path = null;
		path = new Vector3[array2.Length];
		float num = Vector2.Distance(profile[0], profile[1]);
		float num2 = Vector2.Distance(profile[1], profile[2]);
		float num3 = Mathf.Min(num, num2);
		for (int j = 0; j < array2.Length; j++)
		{
			path[j] = new Vector3(array2[j].x, y + num / 3f, array2[j].y);
		}
		// Replaces the given profile with a closed square a third of its shorter side wide; the
		// last point repeats the first.
		Vector2[] array3 = new Vector2[5];
		array3[0] = new Vector2(0f, 0f);
		array3[1] = new Vector2(num3 / 3f, 0f);
		array3[2] = new Vector2(num3 / 3f, num3 / 3f);
		array3[3] = new Vector2(0f, num3 / 3f);
		array3[4] = array3[0];
		profile = null;
		profile = array3;
		Material material = Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		material.color = new Color(0.8f, 0.8f, 0.8f);
		material.SetFloat("_Metallic", 0.33f);
		material.SetFloat("_Glossiness", 0.6f);
		material.name = "lightglow_ixvovik";
	}
}
