/*
 * Runs one Cycles render of the current view and streams its progress into a UI item. Rending
 * creates the item and gives Cycles components to every camera and light not marked
 * BocsCyclesSkip. It sets exposure on the render camera and starts BostRend. BostRend loads
 * textures and sets material visibility for every MeshRenderer, starts the Cycles server on the
 * CPU, and subscribes RendUpdate to the update event. RendUpdate shows the partial image until all
 * samples are done; EndRender then uploads the result, strips the Cycles components and shuts
 * down. StopRender shuts down without uploading.
 */
using System.Collections;
using System.IO;
using BRAMENIA;
using UnityEngine;
using UnityEngine.UI;

public class BShotRenderManager : Singleton<BShotRenderManager>
{
	public float speed = 1f;

	public int renderX = 800;

	public int renderY = 450;

	public GameObject target;

	/// <summary>
	/// Sample count passed to Cycles.
	/// </summary>
	public int value = 64;

	/// <summary>
	/// Holds the latest partial render read in RendUpdate; EndRender uploads whatever it holds.
	/// </summary>
	public Texture2D renderTexture;

	private float startTime;

	public void Rending()
	{
		Singleton<RendedTexturesList>.Instance.CreateUiItem();
		Camera rendCamera = Singleton<RendCamera>.Instance.rendCamera;
		Camera3D.Init();
		target = Camera3D.target.gameObject;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; i++)
		{
			if (cameras[i].gameObject.GetComponent<BocsCyclesSkip>() == null && cameras[i].gameObject.GetComponent<BocsCyclesCamera>() == null)
			{
				cameras[i].gameObject.AddComponent<BocsCyclesCamera>();
			}
		}
		BocsCyclesCamera component = Singleton<RendCamera>.Instance.rendCamera.gameObject.GetComponent<BocsCyclesCamera>();
		component._exposure = 1.1f;
		component.SJReset();
		Light[] lights = Object.FindObjectsOfType<Light>();
		for (int i = 0; i < lights.Length; i++)
		{
			// Lights tagged "LightDirectional" are left without a Cycles light component.
			if (lights[i].gameObject.GetComponent<BocsCyclesSkip>() == null && !(lights[i].gameObject.tag == "LightDirectional") && lights[i].gameObject.GetComponent<BocsCyclesLight>() == null)
			{
				lights[i].gameObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
			}
		}
		SystemEvt.StartCoroutineAction(BostRend(rendCamera));
	}

	private IEnumerator SetTexturesRender()
	{
		MeshRenderer[] array = Object.FindObjectsOfType<MeshRenderer>();
		for (int i = 0; i < array.Length; i++)
		{
			// Textures are read one object at a time; each wait finishes before that object's
			// Cycles material is set.
			yield return Singleton<SaveModelTexture>.Instance.ReadModelTextures(array[i].gameObject);
			BocsCyclesMaterial component;
			if (!array[i].gameObject.GetComponent<BocsCyclesMaterial>())
			{
				component = array[i].gameObject.AddComponent<BocsCyclesMaterial>();
			}
			else
			{
				component = array[i].gameObject.GetComponent<BocsCyclesMaterial>();
			}
			component._visibility = component._visibility_noShadowFanshe;
			// Objects on the floor furniture layer get full visibility instead of the no-shadow
			// setting.
			if (array[i].gameObject.layer == LyMgr.L_Jiaju_floor)
			{
				component._visibility = BocsCyclesMaterial.allvisibility;
			}
			component.Reset();
		}
		yield return null;
	}

	private IEnumerator BostRend(Camera cam)
	{
		yield return SetTexturesRender();
		BocsCyclesServer.CyclesStart(force_restart: true);
		BocsCyclesServer.CyclesSetDevice("cpu");
		BocsCyclesServer.CyclesSetRenderCamera(cam, cam.GetComponent<BocsCyclesCamera>());
		BocsCyclesServer.CyclesSetRenderSize(renderX, renderY);
		BocsCyclesServer.CyclesSetRenderSamples(value);
		BocsCyclesServer.UpdateScene();
		BocsCyclesServer.UpdateObject(target);
		BocsCyclesServer.CyclesResetSession();
		Singleton<RenderManager>.Instance.isRendeding = false;
		// Removing before adding keeps RendUpdate subscribed once, even if a render is started
		// again.
		InputEvt.updateEvt -= RendUpdate;
		InputEvt.updateEvt += RendUpdate;
		startTime = Time.time;
	}

	public void StopRender()
	{
		BocsCyclesServer.CyclesShutdown();
		InputEvt.updateEvt -= RendUpdate;
	}

	private void EndRender()
	{
		string coverType = "1";
		// The render type maps to cover type codes 1, 2 or 3, and falls back to "1".
		switch (Singleton<RenderManager>.Instance._renderType)
		{
		case EnumList.RenderType.Normal:
			coverType = "1";
			break;
		case EnumList.RenderType.Top:
			coverType = "2";
			break;
		case EnumList.RenderType.VR:
			coverType = "3";
			break;
		}
		// The room index comes from the render camera's position.
		Singleton<RendedTexturesList>.Instance.WriteTextureToServer(coverType, renderTexture, DrawHouseUnit.Instance.CheckIndex(Singleton<RendCamera>.Instance.rendCamera.transform.position));
		Singleton<RenderManager>.Instance.EndRend();
		GameObject[] array = Object.FindObjectsOfType<GameObject>();
		foreach (GameObject gameObject in array)
		{
			Object.DestroyImmediate(gameObject.GetComponent<BocsCyclesMaterial>());
			Object.DestroyImmediate(gameObject.GetComponent<BocsCyclesLight>());
			Object.DestroyImmediate(gameObject.GetComponent<BocsCyclesSkip>());
		}
		BocsCyclesServer.CyclesShutdown();
		InputEvt.updateEvt -= RendUpdate;
		if (Directory.Exists(Singleton<SaveModelTexture>.Instance.CyclePath))
		{
			Singleton<SaveModelTexture>.Instance.DelAssets(Singleton<SaveModelTexture>.Instance.CyclePath);
		}
	}

	private void ResValue()
	{
	}

	private void RendUpdate()
	{
		float num = (float)BocsCyclesServer._sample / (float)BocsCyclesServer._samples;
		// The render ends only when the sample ratio reaches exactly 1, and the last texture read
		// before that is the one uploaded.
		if (num == 1f)
		{
			EndRender();
			return;
		}
		Singleton<RendedTexturesList>.Instance.currRendUiItemGo.GetComponent<RawImage>().texture = (renderTexture = BocsCyclesServer.CyclesGetRender());
		Singleton<RendedTexturesList>.Instance.currRendUiItemGo.transform.Find("Image").gameObject.SetActive(value: true);
		Singleton<RendedTexturesList>.Instance.currRendUiItemGo.transform.Find("Image/Slider").GetComponent<Slider>().value = num;
		if (Time.time - startTime > 3f)
		{
			// Remaining time is elapsed/fraction minus elapsed. For example, 10 s at 0.25 gives 40
			// − 10 = 30 s. It is shown only after 3 s, once the estimate has settled.
			Singleton<RendedTexturesList>.Instance.currRendUiItemGo.transform.Find("Image/SurplusTime").GetComponent<Text>().text = Mathf.Round((Time.time - startTime) / num - (Time.time - startTime)) + "s";
		}
		Singleton<RendedTexturesList>.Instance.currRendUiItemGo.transform.Find("Image/Ratio").GetComponent<Text>().text = Mathf.Round(num * 100f) + "%";
	}
}
