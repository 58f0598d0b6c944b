using System.Collections;
using System.IO;
using System.IO.Compression;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Downloads the file named in a goods record (data.file) and reads the model package JSON from
/// it: a zip is opened and its first .json entry read, any other file is read as JSON itself.
/// The result is left in json, null when nothing could be read.
/// </summary>
public class DownloadUnZipManager
{
    private static DownloadUnZipManager instance;

    public static DownloadUnZipManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DownloadUnZipManager();
            }
            return instance;
        }
    }

    public JsonData json;

    public IEnumerator DownloadUnzip(JsonData goods)
    {
        json = null;
        string url = goods["data"]["file"].ToString();
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            CommonUtils.SendHead(www);
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                yield break;
            }
            byte[] bytes = www.downloadHandler.data;
            string text = null;
            // A zip starts with "PK".
            if (bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K')
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith(".json"))
                        {
                            using (StreamReader reader = new StreamReader(entry.Open()))
                            {
                                text = reader.ReadToEnd();
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                text = www.downloadHandler.text;
            }
            if (!string.IsNullOrEmpty(text))
            {
                json = JsonMapper.ToObject(text);
            }
        }
    }
}
