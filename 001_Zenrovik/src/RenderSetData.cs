/*
 * Holds one shared set of render settings (type, resolution, ratio text, light, camera parameters,
 * scene id) that other code reads and writes through the singleton instance.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class RenderSetData : Singleton<RenderSetData>
{
    int type=1;
    int resolution=1;
    string rotio="1";
    string _light="1";
    string camera_params="";
    int scene_id=1;
    public int Type { get => type; set => type = value; }
    public int Resolution { get => resolution; set => resolution = value; }
    public string Rotio { get => rotio; set => rotio = value; }
    /// <summary>
    /// Each property is a plain pass-through with no validation, so callers can store any value.
    /// </summary>
    public string _Light { get => _light; set => _light = value; }
    public string Camera_params { get => camera_params; set => camera_params = value; }
    public int Scene_id { get => scene_id; set => scene_id = value; }
}
