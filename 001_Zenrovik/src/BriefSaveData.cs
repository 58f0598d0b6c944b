/*
 * Posts the current design plan to the service as a form from a coroutine. It sends the order id
 * and token, the value that AliyunOss.OssAb returns for save_forNow.json, the user, phone, CAD
 * image, plan name, style and zone, plus model ids and room data as JSON. It posts to the create
 * or edit URL. On code 200 it stores the returned id (on create only), shows the server's message,
 * and rebuilds the rendering panel if that panel exists.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class BriefSaveData : Singleton<BriefSaveData>
{
	public IEnumerator UpToService(bool edit = false, string saveType = "0")
	{
		WWWForm wWWForm = new WWWForm();
		string value = "";
		value = AliyunOss.Instance.OssAb(Application.dataPath, "save_forNow.json");
		wWWForm.AddField("id", script.loginRegister.LoginSucces.OrderID);
		wWWForm.AddField("token", script.loginRegister.LoginSucces.tokens);
		wWWForm.AddField("content", value);
		wWWForm.AddField("address", "");
		if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.UserName))
		{
			wWWForm.AddField("user", PlaneUIMgr.BaseInfo.UserName);
		}
		else
		{
			wWWForm.AddField("user", "");
		}
		if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.telphone))
		{
			wWWForm.AddField("phone", PlaneUIMgr.BaseInfo.telphone);
		}
		else
		{
			wWWForm.AddField("phone", "");
		}
		wWWForm.AddField("comment", "");
		wWWForm.AddField("img", OrderMgr.CadData);
		if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName))
		{
			wWWForm.AddField("name", PlaneUIMgr.BaseInfo.planeName);
		}
		else
		{
			// An empty plan name is replaced by a fixed default name.
			wWWForm.AddField("name", "未命名方案");
		}
		wWWForm.AddField("type", saveType);
		wWWForm.AddField("style", PlaneUIMgr.BaseInfo.fengge ?? "");
		wWWForm.AddField("zone", PlaneUIMgr.BaseInfo.houseType ?? "");
		wWWForm.AddField("model_ids", JsonMapper.ToJson(OrderMgr.GetAllModelGuidOnRoom()));
		wWWForm.AddField("room", JsonMapper.ToJson(Singleton<CreateHouse>.Instance.SaveData()));
		string url = IUrl._instance.service;
		if (edit)
		{
			url = IUrl._instance.editService;
		}
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(url, wWWForm);
		CommonUtils.SendHead(unityWebRequest);
		unityWebRequest.SendWebRequest();
		// This loop waits without yielding, so the request finishes before the coroutine's only
		// yield.
		while (!unityWebRequest.isDone)
		{
		}
		if (unityWebRequest.isDone && unityWebRequest.error == null)
		{
			JsonData jsonData = JsonMapper.ToObject(unityWebRequest.downloadHandler.text);
			// The code is compared as a string, so any value other than "200", or a failed
			// request, does nothing.
			if (((object)jsonData["code"]).ToString() == "200")
			{
				if (!edit)
				{
					// Only a new save takes the server's id; an edit keeps the current OrderID.
					script.loginRegister.LoginSucces.OrderID = ((object)jsonData["id"]).ToString();
				}
				CommonUtils.SetTips(ison: true, ((object)jsonData["show"]).ToString());
				if (XuanRanPanel.isCreateRenderingPanel)
				{
					XuanRanPanel.InitialRender();
					RenderSet.CreateRenderPlane();
				}
			}
		}
		yield return null;
	}
}
