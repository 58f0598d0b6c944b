/*
 * Pastes one texture into another, centered horizontally and 160 pixels from the bottom. It then
 * saves the result as a PNG under the persistent data path and returns the changed source.
 */
using UnityEngine;
using System.IO;


public class TuZhiEx : MonoBehaviour
{
    public static Texture2D TwoToOne(Texture2D source , Texture2D target)
    {
        int x = source.width / 2 - target.width / 2;

        int y = 160;

        source.SetPixels32(x, y, target.width, target.height, target.GetPixels32());
        source.Apply();
        File.WriteAllBytes(Application.persistentDataPath + "/" + "1111" + ".png", source.EncodeToPNG());

        return source;
    }
    public static void TakeScreenShot(Texture2D sp)
    {

    }
}
