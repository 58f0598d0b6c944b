using System.Collections.Generic;
using UnityEngine;

namespace BRAMENIA
{
    /// <summary>
    /// The render settings of a camera, sent by BocsCyclesServer as the camera options, film,
    /// integrator and background of the scene XML, and graph 0, the background shader. The lists
    /// of names are the renderer's words; the matching int fields index them. Angles are in
    /// degrees (the XML sends the field of view in radians).
    /// </summary>
    public class BocsCyclesCamera : BocsCyclesGraphBase
    {
        // camera options
        public float _shuttertime = 0.5f;
        public string[] _motion_positions = new string[] { "start", "center", "end" };
        public int _motion_position = 1;
        public string[] _rolling_shutter_types = new string[] { "none", "top" };
        public int _rolling_shutter_type = 0;
        public float _rolling_shutter_duration = 0.1f;
        public float _aperturesize = 0f;
        public float _focaldistance = 10f;

        /// <summary>
        /// When set, the focus distance is the distance to this object at each send.
        /// </summary>
        public Transform _focalTarget;

        public int _blades = 0;
        public float _bladesrotation = 0f;
        public float _aperture_ratio = 1f;
        public string[] _types = new string[] { "perspective", "orthograph", "panorama" };
        public int _type = 0;
        public string[] _panorama_types = new string[] { "equirectangular", "fisheye_equidistant", "fisheye_equisolid", "mirrorball" };
        public int _panorama_type = 0;
        public float _fisheye_fov = 3.1415927f;
        public float _fisheye_lens = 10.5f;
        public float _fov = 60f;
        public string[] _stereo_eyes = new string[] { "none", "left", "right" };
        public int _stereo_eye = 0;
        public float _interocular_distance = 0.065f;
        public float _convergence_distance = 1.95f;
        public float _nearclip = 0.1f;
        public float _farclip = 100f;

        // film
        public float _exposure = 1f;
        public string[] _filter_types = new string[] { "box", "gaussian", "blackman_harris" };
        public int _filter_type = 1;
        public float _filter_width = 1.5f;
        public float _mist_start = 5f;
        public float _mist_depth = 25f;
        public float _mist_falloff = 2f;
        public bool _use_sample_clamp = false;

        // integrator
        public int _min_bounce = 3;
        public int _max_bounce = 12;
        public int _max_diffuse_bounce = 4;
        public int _max_transmission_bounce = 12;
        public int _max_volume_bounce = 0;
        public int _transparent_min_bounce = 8;
        public int _transparent_max_bounce = 8;
        public bool _transparent_shadows = true;
        public int _volume_max_steps = 1024;
        public float _volume_step_size = 0.1f;
        public bool _caustics_reflective = true;
        public bool _caustics_refractive = true;
        public float _filter_glossy = 0f;
        public float _sample_clamp_direct = 0f;
        public float _sample_clamp_indirect = 10f;
        public bool _motion_blur = false;
        public int _aa_samples = 4;
        public int _diffuse_samples = 1;
        public int _glossy_samples = 1;
        public int _transmission_samples = 1;
        public int _ao_samples = 1;
        public int _mesh_light_samples = 1;
        public int _subsurface_samples = 1;
        public int _volume_samples = 1;
        public bool _sample_all_lights_direct = true;
        public bool _sample_all_lights_indirect = true;
        public string[] _methods = new string[] { "branched_path", "path" };
        public int _method = 1;
        public string[] _sampling_patterns = new string[] { "sobol", "cmj", "pmj" };
        public int _sampling_pattern = 0;
        public int _ao_bounces = 0;
        public float _light_sampling_threshold = 0.01f;
        public float _scrambling_distance = 1f;

        // background
        public bool _use_ao = false;
        public float _ao_factor = 1f;
        public float _ao_distance = 10f;
        public bool _use_shader = true;
        public bool _transparent = false;
        public BocsCyclesMaterial.Visibility _visibility = BocsCyclesMaterial.allvisibility;

        /// <summary>
        /// Takes the lens from the Unity camera on this object (field of view, clip planes,
        /// perspective or orthographic; a VR render is an equirectangular panorama) and rebuilds
        /// the background graph: the first skybox SaveModelTexture cached, else the camera's
        /// background colour. The other settings, exposure among them, keep their values.
        /// </summary>
        public void SJReset()
        {
            Camera cam = GetComponent<Camera>();
            _fov = cam.fieldOfView;
            _nearclip = cam.nearClipPlane;
            _farclip = cam.farClipPlane;
            _type = cam.orthographic ? 1 : 0;
            if (Singleton<RenderManager>.Instance._renderType == EnumList.RenderType.VR)
            {
                _type = 2;
                _panorama_type = 0;
            }

            BocsNodeBase background = new BocsNodeBase("background");
            BocsSlotBase color = background.AddSlot("color", BocsCyclesNodeManager.ColorToString(cam.backgroundColor));
            background.AddSlot("strength", "1");
            BocsNodeBase output = new BocsNodeBase("output");
            background.AddSlot("background").Connect(output.AddSlot("surface"));
            List<BocsNodeBase> nodes = new List<BocsNodeBase> { background };

            List<string> skies = Singleton<SaveModelTexture>.Instance.skyboxNames;
            if (skies.Count > 0)
            {
                BocsNodeBase sky = new BocsNodeBase("environment_texture");
                sky.AddSlot("filename", Singleton<SaveModelTexture>.Instance.CyclePath + "skybox/" + skies[0] + ".jpg");
                sky.AddSlot("color").Connect(color);
                nodes.Add(sky);
            }
            nodes.Add(output);
            SetGraph(0, BocsCyclesNodeManager.SaveGraph(nodes));
        }
    }
}
