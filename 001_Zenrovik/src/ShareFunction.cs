using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small shared helpers: pointer over UI, ids, layers, screen to canvas positions, the furniture
/// roots, camera capture and a text log.
/// </summary>
public static class ShareFunction
{
    /// <summary>
    /// True while the pointer is over a UI object.
    /// </summary>
    public static bool CursorOnGUI
    {
        get { return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(); }
    }

    public static string GetGUID()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Sets the layer of obj and of everything under it.
    /// </summary>
    public static void SetLayer(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    /// <summary>
    /// Screen point to a local position on the UI canvas, whose centre is the origin; z is 0.
    /// </summary>
    public static Vector3 TurnToUGUI(Vector3 screenPos)
    {
        RectTransform canvas = Singleton<UIManager>.Instance.RectCanvas;
        Rect rect = canvas.rect;
        float x = (screenPos.x / Screen.width - 0.5f) * rect.width;
        float y = (screenPos.y / Screen.height - 0.5f) * rect.height;
        return new Vector3(x, y, 0f);
    }

    /// <summary>
    /// 1 when fwd lies clockwise of target seen from up, -1 when anticlockwise, 0 when in line; a
    /// turn by +angle about up times this brings target onto fwd.
    /// </summary>
    public static float AngleDir(Vector3 fwd, Vector3 target, Vector3 up)
    {
        float dir = Vector3.Dot(Vector3.Cross(target, fwd), up);
        if (dir > 0f)
        {
            return 1f;
        }
        if (dir < 0f)
        {
            return -1f;
        }
        return 0f;
    }

    /// <summary>
    /// Adds callback for one event type to the EventTrigger on obj, adding the trigger if needed.
    /// </summary>
    public static void EventSelf(GameObject obj, EventTriggerType type, Action<BaseEventData> callback)
    {
        EventTrigger trigger = obj.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = obj.AddComponent<EventTrigger>();
        }
        if (trigger.triggers == null)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(callback));
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Adds to result every transform below parent whose name is in names, depth first.
    /// </summary>
    public static void FindChild(Transform parent, HashSet<string> names, ref List<Transform> result)
    {
        if (parent == null)
        {
            return;
        }
        foreach (Transform child in parent)
        {
            if (names.Contains(child.name))
            {
                result.Add(child);
            }
            FindChild(child, names, ref result);
        }
    }

    /// <summary>
    /// The root "Model" that placed furniture goes under, made on first use.
    /// </summary>
    public static Transform CreateModelParent()
    {
        if (DownAssetController.Model == null)
        {
            DownAssetController.Model = new GameObject("Model");
        }
        return DownAssetController.Model.transform;
    }

    /// <summary>
    /// The root "GroupModel" that furniture groups go under, made on first use.
    /// </summary>
    public static Transform CreateGroupModelParent()
    {
        if (DownAssetController.GroupModel == null)
        {
            DownAssetController.GroupModel = new GameObject("GroupModel");
        }
        return DownAssetController.GroupModel.transform;
    }

    /// <summary>
    /// Renders camera once into a texture and reads rect back from it.
    /// </summary>
    public static Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        RenderTexture oldTarget = camera.targetTexture;
        RenderTexture oldActive = RenderTexture.active;
        camera.targetTexture = rt;
        camera.Render();
        RenderTexture.active = rt;
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        camera.targetTexture = oldTarget;
        RenderTexture.active = oldActive;
        UnityEngine.Object.Destroy(rt);
        return tex;
    }

    /// <summary>
    /// Lays top over bottom by top's alpha; the result has bottom's size, top is sampled to fit.
    /// </summary>
    public static Texture2D AlphaBlend(Texture2D bottom, Texture2D top)
    {
        Texture2D result = new Texture2D(bottom.width, bottom.height);
        for (int y = 0; y < bottom.height; y++)
        {
            for (int x = 0; x < bottom.width; x++)
            {
                Color b = bottom.GetPixel(x, y);
                Color t = top.GetPixel(x * top.width / bottom.width, y * top.height / bottom.height);
                Color c = Color.Lerp(b, t, t.a);
                c.a = Mathf.Max(b.a, t.a);
                result.SetPixel(x, y, c);
            }
        }
        result.Apply();
        return result;
    }

    /// <summary>
    /// Sizes a GridLayoutGroup content for count cells, perLine to a line.
    /// </summary>
    public static void SetGridContentLayoutValue(GameObject obj, int count, int perLine)
    {
        GridLayoutGroup grid = obj.GetComponent<GridLayoutGroup>();
        RectTransform rect = obj.GetComponent<RectTransform>();
        perLine = Mathf.Max(1, perLine);
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = perLine;
        int lines = (count + perLine - 1) / perLine;
        float height = lines * (grid.cellSize.y + grid.spacing.y) + grid.padding.top + grid.padding.bottom;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
    }

    /// <summary>
    /// Writes text to dir/file, making dir if needed.
    /// </summary>
    public static void SaveLog(string dir, string file, string text)
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, file), text);
    }
}
