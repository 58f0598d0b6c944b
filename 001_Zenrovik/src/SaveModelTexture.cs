/*
 * Caches textures on disk as PNG data under the persistent ImageCache folder. SaveSkybox walks
 * every texture in the Resources skybox folder, records its name and writes any that are not
 * cached yet. ReadModelTextures does the same for the main textures of renderers that have
 * MeshShaderType, and stores each cached file name in that component by material slot. Both yield
 * on SaveRenderTextureToPNG, so they have to run as coroutines. DelAssets empties a folder of its
 * files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BRAMENIA;


/// <summary>
/// 保存模型贴图
/// </summary>
public class SaveModelTexture : Singleton<SaveModelTexture>
{
    public List<string> skyboxNames = new List<string>();
    string cyclePath;
    public string CyclePath
    {
        get
        {

            // Every read rebuilds the path and creates the folder if it is missing, so callers can
            // write into it right away.
            cyclePath = Application.persistentDataPath + "/ImageCache/";

            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/")) //路径下文件夹是否存在
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");

            return cyclePath;
        }
    }
    string skyboxPath;

    /// <summary>
    /// 保存天空盒
    /// </summary>
    /// <returns></returns>
    public IEnumerator SaveSkybox()
    {
        object[] objs = Resources.LoadAll("Render/skybox", typeof(Texture));
        foreach (var item in objs)
        {
            Texture tex = item as Texture;
            skyboxNames.Add(tex.name);

            Texture skyTexture = Resources.Load(string.Format("Render/skybox/{0}", tex.name)) as Texture;
            if (!System.IO.File.Exists(CyclePath + "skybox/" + tex.name + ".jpg"))
            {
                yield return SaveRenderTextureToPNG(tex, CyclePath + "skybox/", tex.name + ".jpg");
            }

        }
    }

    /// <summary>
    /// 保存商品模型贴图
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public IEnumerator ReadModelTextures(GameObject go)
    {
        Renderer[] rends = go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            Material[] mats = rends[i].materials;
            for (int j = 0; j < mats.Length; j++)
            {
                Texture tex = mats[j].mainTexture;
                if (tex != null && rends[i].GetComponent<MeshShaderType>() != null)
                {
                    // Width and height digits are appended: a texture named wood at 1024 by 512
                    // gives wood1024512, so textures that share a name but differ in size get
                    // separate files.
                    string wh = tex.width.ToString() + tex.height.ToString();
                    string texname;
                    if (tex.name.Length == 0)
                    {
                        // An unnamed texture gets a new GUID on every call, so it never matches an
                        // existing cache file and is written again each time.
                        texname = ShareFunction.GetGUID();
                    }
                    else
                    {
                        texname = tex.name + wh;
                    }
                    // The cache file name is the hash of this key plus .png; when that file
                    // already exists it is reused and not written again.
                    int haseCode = texname.GetHashCode();

                    string filename = CyclePath + haseCode + ".png";
                    if (!System.IO.File.Exists(filename))
                    {
                        yield return SaveRenderTextureToPNG(tex, CyclePath, haseCode + ".png");
                    }
                    rends[i].GetComponent<MeshShaderType>().texNames[j] = haseCode + ".png";
                }
            }
        }
    }

    private IEnumerator SaveRenderTextureToPNG(Texture inputTex, string path, string name)
    {
        if (inputTex == null || path == null)
        {
            yield break;
        }
        else
        {
            //创建文件夹
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The texture is blitted into a temporary ARGB32 render texture so its pixels can be
            // read back. The previously active target is restored and the temporary is released
            // afterwards.
            RenderTexture temp = RenderTexture.GetTemporary(inputTex.width, inputTex.height, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(inputTex, temp);
            RenderTexture oldActive = RenderTexture.active;
            RenderTexture.active = temp;

            Texture2D myTexture2D = new Texture2D(temp.width, temp.height, TextureFormat.ARGB32, false);
            // ReadPixels copies from RenderTexture.active, which is why temp was made active
            // first.
            myTexture2D.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
            byte[] bytes = myTexture2D.EncodeToPNG();
            UnityEngine.Object.Destroy(myTexture2D);
            Stream type = new FileInfo(path + name).OpenWrite();
            type.Write(bytes, 0, bytes.Length);
            type.Flush();
            type.Close();
            type.Dispose();

            RenderTexture.active = oldActive;
            RenderTexture.ReleaseTemporary(temp);
            // Waits one frame after each file is written.
            yield return null;
        }
    }

    /// <summary>
    /// 删除path目录下所有文件
    /// </summary>
    /// <param name="path"></param>
    public void DelAssets(string path)
    {
        // Only files directly inside path are deleted; subfolders and their contents stay.
        System.IO.FileInfo[] files = new System.IO.DirectoryInfo(path).GetFiles("*.*", SearchOption.TopDirectoryOnly);
        foreach (System.IO.FileInfo item in files)
        {
            item.Delete();
        }
    }
}
