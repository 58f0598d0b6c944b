using UnityEngine;

/// <summary>
/// Called with the loaded model's root and the data given to AssetDownloadMgr.LoadModel.
/// </summary>
public delegate void LoadModelCpl(GameObject obj, object data);
