/*
 * Keeps a text key on a Unity component; OnLangText replaces it only when given a non-null value,
 * so the call in Start leaves it unchanged.
 */
using UnityEngine;

public class LocalizationLab : MonoBehaviour
{
    public string key = " ";

    // Use this for initialization
    void Start()
    {
        OnLangText();
    }

    private void OnDestroy()
    {

    }

    public void OnLangText(string m_key = null)
    {
        if (m_key != null)
        {
            key = m_key;
        }
    }
}
