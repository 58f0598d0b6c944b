using UnityEngine;

/// <summary>
/// Page-view analytics. Views are only written to the log; nothing is sent anywhere.
/// </summary>
public class AppInitScript : Singleton<AppInitScript>
{
    public void ReportView(string viewName)
    {
        Debug.Log("ReportView: " + viewName);
    }
}
