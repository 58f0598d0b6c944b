using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The save-file dialog. On Windows it is the common dialog of Comdlg32.dll; elsewhere it is the
/// program's file browser (SFB.StandaloneFileBrowser), which fills the same OpenFileName.
/// </summary>
public static class LocalDialog
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto, EntryPoint = "GetSaveFileName")]
    private static extern bool NativeGetSaveFileName([In, Out] OpenFileName ofn);

    /// <summary>
    /// Shows the dialog; true with ofn.file and ofn.fileTitle set when a file was chosen.
    /// </summary>
    public static bool GetSaveFileName([In, Out] OpenFileName ofn)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return NativeGetSaveFileName(ofn);
        }
        string path = SFB.StandaloneFileBrowser.SaveFilePanel(ofn.title, ofn.initialDir, "", Filters(ofn.filter));
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }
        ofn.file = path;
        ofn.fileTitle = Path.GetFileName(path);
        return true;
    }

    /// <summary>
    /// Turns "Name|*.a;*.b|Name2|*.*" into the browser's filters ("a", "b"; "*" for all files).
    /// </summary>
    private static SFB.ExtensionFilter[] Filters(string filter)
    {
        List<SFB.ExtensionFilter> list = new List<SFB.ExtensionFilter>();
        string[] parts = (filter ?? "").Split('|', '\0');
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            string[] patterns = parts[i + 1].Split(';');
            for (int j = 0; j < patterns.Length; j++)
            {
                patterns[j] = patterns[j].Trim().Replace("*.", "");
            }
            list.Add(new SFB.ExtensionFilter(parts[i], patterns));
        }
        return list.ToArray();
    }
}
