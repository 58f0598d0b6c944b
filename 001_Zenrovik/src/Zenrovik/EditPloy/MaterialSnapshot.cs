/*
 * Renders a material onto a unit quad with a hidden orthographic camera and returns the image as a
 * Texture2D. Init creates the camera, and Shot returns null until it has run. Shot builds a
 * temporary mesh on its own layer and renders it with flat white ambient light and all scene
 * lights off. It then restores the scene state and destroys the temporary objects. Release
 * destroys the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Color = UnityEngine.Color;
using Bounds = UnityEngine.Bounds;
using Plane = UnityEngine.Plane;
using Object = System.Object;

namespace Zenrovik.EditPloy
{
    public class MaterialSnapshot
    {
        private Camera camera_;
        public void Init()
        {
            // With orthographicSize 0.5 and aspect 1, the view spans exactly one unit square,
            // matching the quad from -0.5 to 0.5 that Shot builds. The camera sits at z = -0.1
            // looking along +Z, so the quad at z = 0 lies between the near and far planes.
            camera_ = new GameObject().AddComponent<Camera>();
            camera_.gameObject.hideFlags = HideFlags.HideAndDontSave;
            camera_.backgroundColor = new Color(0.84f, 0.84f, 0.84f, 1.0f);
            camera_.orthographic = true;
            camera_.aspect = 1.0f;
            camera_.orthographicSize = 0.5f;
            camera_.nearClipPlane = 0.001f;
            camera_.farClipPlane = 100.0f;
            camera_.clearFlags = CameraClearFlags.Color;
            camera_.transform.position = new Vector3(0, 0, -0.1f);
            camera_.transform.rotation = Quaternion.identity;
            camera_.renderingPath = RenderingPath.DeferredShading;
            // Disabled so it draws only when Shot calls Render explicitly.
            camera_.enabled = false;
        }

        /// <summary>
        /// Destroys the camera component and its GameObject; Init must run again before the next
        /// Shot.
        /// </summary>
        public void Release()
        {
            GameObject go = camera_.gameObject;
            UnityEngine.Object.DestroyImmediate(camera_);
            UnityEngine.Object.DestroyImmediate(go);
        }

        public Texture2D Shot(Material material, int width, int height)
        {
            if (camera_ == null)
            {
                return null;
            }

            EditablePoly ep = new GameObject().AddComponent<EditablePoly>();
            ep.gameObject.hideFlags = HideFlags.HideAndDontSave;
            ep.gameObject.transform.position = Vector3.zero;
            EditPolyContext context = new EditPolyContext(ep);

            EditablePoly saveActiveObj = EditablePoly.ActiveObj;
            // ActiveObj points at the temporary object only while its quad is built and compiled,
            // then the previous value is restored.
            EditablePoly.ActiveObj = ep;

            List<Vertex> vs = new List<Vertex>();
            vs.Add(new Vertex(new Vector3(0.5f, 0.5f, 0.0f), new Vector2(1.0f, 1.0f), Color.white));
            vs.Add(new Vertex(new Vector3(-0.5f, 0.5f, 0.0f), new Vector2(0.0f, 1.0f), Color.white));
            vs.Add(new Vertex(new Vector3(-0.5f, -0.5f, 0.0f), new Vector2(0.0f, 0.0f), Color.white));
            vs.Add(new Vertex(new Vector3(0.5f, -0.5f, 0.0f), new Vector2(1.0f, 0.0f), Color.white));
            SimplePolygon sp = new SimplePolygon(vs, null, false, EPolygonFlag.UVUnwrapped);
            ep.EditableMesh.AddPolygon(sp);
            ep.Backfaces = true;
            context.CompileModel(-1);

            EditablePoly.ActiveObj = saveActiveObj;

            Renderer ren = ep.GetComponent<Renderer>();
            if (ren)
            {
                // A copy of the material is assigned, so the caller's material is left unchanged;
                // the copy is destroyed after rendering.
                ren.sharedMaterial = UnityEngine.Object.Instantiate(material);
                Shader shader = ren.sharedMaterial.shader;
            }

            // Putting the quad and the camera on a dedicated layer, and culling every other layer,
            // keeps the rest of the scene out of the image.
            int layer = EditorUtil.CreateLayer("UM_snapshotMaterial");
            ep.gameObject.layer = layer;
            camera_.cullingMask = 1 << layer;
            camera_.gameObject.layer = layer;

            Light[] lights = UnityEngine.Object.FindObjectsOfType<Light>();
            bool[] bSaveLight = new bool[lights.Length];

            float fSaveAmbientIntensity = RenderSettings.ambientIntensity;
            Color saveAmbientLight = RenderSettings.ambientLight;
            UnityEngine.Rendering.AmbientMode saveMode = RenderSettings.ambientMode;

            // Ambient light is forced to flat white with every light disabled. Each light's
            // enabled state and the ambient settings are saved first and restored after Render.
            RenderSettings.ambientLight = Color.white;
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            
            for (int i = 0; i < lights.Length; i++)
            {
                bSaveLight[i] = lights[i].enabled;
                lights[i].enabled = false;
            }

            // A temporary render texture with a 24-bit depth buffer receives the render.
            camera_.targetTexture = RenderTexture.GetTemporary(width, height, 24);
            camera_.Render();

            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = bSaveLight[i];
            }

            RenderSettings.ambientIntensity = fSaveAmbientIntensity;
            RenderSettings.ambientLight = saveAmbientLight;
            RenderSettings.ambientMode = saveMode;

            Texture2D t2d = new Texture2D(width, height);
            // ReadPixels copies from the active render texture, so it is set for the copy and
            // cleared afterwards.
            RenderTexture.active = camera_.targetTexture;
            t2d.ReadPixels(new Rect(0.0f, 0.0f, width, height), 0, 0);
            t2d.Apply();
            RenderTexture.active = null;

            RenderTexture.ReleaseTemporary(camera_.targetTexture);
            if (ren)
            {
                if (ren.sharedMaterial != null)
                {
                    UnityEngine.Object.DestroyImmediate(ren.sharedMaterial);
                }
                UnityEngine.Object.DestroyImmediate(ren);

            }
            // The temporary mesh object is destroyed, leaving only the returned texture.
            UnityEngine.Object.DestroyImmediate(ep.gameObject);
            UnityEngine.Object.DestroyImmediate(ep);
            return t2d;
        }
    }
}
