// Stands in for TriLib's model loader (the step that turns a loaded model into GameObjects): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.IO;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>
    /// Turns a model tree into GameObjects: one per model with its local transform, a Mesh
    /// (one sub-mesh per geometry) in a MeshFilter and a MeshRenderer; then the materials.
    /// </summary>
    internal static class ModelBuilder
    {
        /// <summary>Builds the hierarchy under context.RootGameObject; returns each model with its object.</summary>
        internal static List<KeyValuePair<IModel, GameObject>> BuildGameObjects(AssetLoaderContext context)
        {
            // context.Options is never read in this builder, so ImportMeshes, ImportMaterials,
            // ImportTextures, KeepQuads, UseFileScale and ScaleFactor change nothing in this stub:
            // meshes, materials and textures always load, quads are always split and positions
            // keep the file's values, unlike TriLib, which honours these options.
            var built = new List<KeyValuePair<IModel, GameObject>>();
            var parent = context.WrapperGameObject != null ? context.WrapperGameObject.transform : null;
            var placeholder = new Material(Shader.Find("Standard")) { name = "Default" };
            context.RootGameObject = Build(context.RootModel, parent, placeholder, built);
            return built;
        }

        /// <summary>Renderers start with the placeholder material in every slot until BuildMaterials runs.</summary>
        private static GameObject Build(IModel model, Transform parent, Material placeholder, List<KeyValuePair<IModel, GameObject>> built)
        {
            var gameObject = new GameObject(model.Name);
            var transform = gameObject.transform;
            if (parent != null)
            {
                transform.SetParent(parent, false);
            }
            transform.localPosition = model.LocalPosition;
            transform.localRotation = model.LocalRotation;
            transform.localScale = model.LocalScale;
            if (model.GeometryGroup != null && model.GeometryGroup.Geometries.Count > 0)
            {
                gameObject.AddComponent<MeshFilter>().sharedMesh = BuildMesh(model.GeometryGroup);
                var slots = new Material[model.GeometryGroup.Geometries.Count];
                Array.Fill(slots, placeholder);
                gameObject.AddComponent<MeshRenderer>().sharedMaterials = slots;
            }
            built.Add(new KeyValuePair<IModel, GameObject>(model, gameObject));
            if (model.Children != null)
            {
                foreach (var child in model.Children)
                {
                    Build(child, transform, placeholder, built);
                }
            }
            if (!model.Visibility)
            {
                gameObject.SetActive(false);
            }
            return gameObject;
        }

        /// <summary>Each geometry gets its own block of vertices and one sub-mesh of triangles.</summary>
        private static Mesh BuildMesh(IGeometryGroup group)
        {
            // Only positions, normals and the first two UV sets reach the mesh in this stub; the
            // group's vertex colors, UV3 and UV4, bone weights and blend shapes are never copied,
            // whereas TriLib can import them when its options ask for them.
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uvs = new List<Vector2>();
            var uvs2 = new List<Vector2>();
            var subMeshes = new List<int[]>();
            bool hasNormals = true, hasUVs = true, hasUVs2 = true;
            foreach (var geometry in group.Geometries)
            {
                var first = vertices.Count;
                var corners = new VertexData[geometry.VertexData.Count];
                foreach (var pair in geometry.VertexData)
                {
                    corners[pair.Value] = pair.Key;
                }
                foreach (var corner in corners)
                {
                    vertices.Add(group.Vertices[corner.VertexIndex]);
                    hasNormals &= Take(group.NormalsList, corner.NormalIndex, normals);
                    hasUVs &= Take(group.UVsList, corner.UVIndex, uvs);
                    hasUVs2 &= Take(group.UVsList2, corner.UV2Index, uvs2);
                }
                var triangles = new List<int>();
                var indices = geometry.Indices;
                if (geometry.HasQuads)
                {
                    for (var i = 0; i + 3 < indices.Count; i += 4)
                    {
                        triangles.AddRange(new[] { indices[i], indices[i + 1], indices[i + 2], indices[i + 2], indices[i + 3], indices[i] });
                    }
                }
                else
                {
                    triangles.AddRange(indices);
                }
                for (var i = 0; i < triangles.Count; i++)
                {
                    triangles[i] += first;
                }
                subMeshes.Add(triangles.ToArray());
            }
            var mesh = new Mesh { name = group.Name };
            mesh.vertices = vertices.ToArray();
            if (hasNormals)
            {
                mesh.normals = normals.ToArray();
            }
            if (hasUVs)
            {
                mesh.uv = uvs.ToArray();
            }
            if (hasUVs2)
            {
                mesh.uv2 = uvs2.ToArray();
            }
            mesh.subMeshCount = subMeshes.Count;
            for (var i = 0; i < subMeshes.Count; i++)
            {
                mesh.SetTriangles(subMeshes[i], i);
            }
            if (!hasNormals)
            {
                mesh.RecalculateNormals();
            }
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>Adds list[index] to target; false when the attribute is missing for this corner.</summary>
        private static bool Take<T>(IList<T> list, int index, List<T> target)
        {
            if (list == null || index < 0 || index >= list.Count)
            {
                return false;
            }
            target.Add(list[index]);
            return true;
        }

        /// <summary>Gives every renderer one material per sub-mesh, from the model's materials (placeholder where it has none).</summary>
        internal static void BuildMaterials(AssetLoaderContext context, List<KeyValuePair<IModel, GameObject>> built)
        {
            var made = new Dictionary<IMaterial, Material>();
            foreach (var pair in built)
            {
                var renderer = pair.Value.GetComponent<MeshRenderer>();
                if (renderer == null)
                {
                    continue;
                }
                var geometries = pair.Key.GeometryGroup.Geometries;
                var materials = renderer.sharedMaterials;
                for (var i = 0; i < materials.Length; i++)
                {
                    var index = geometries[i].MaterialIndex;
                    var source = pair.Key.Materials != null && index >= 0 && index < pair.Key.Materials.Count ? pair.Key.Materials[index] : null;
                    if (source != null && !made.TryGetValue(source, out materials[i]))
                    {
                        materials[i] = BuildMaterial(source, context.BasePath);
                        made.Add(source, materials[i]);
                    }
                }
                renderer.sharedMaterials = materials;
            }
        }

        /// <summary>A Standard material from the diffuse color, opacity and diffuse texture.</summary>
        private static Material BuildMaterial(IMaterial source, string basePath)
        {
            var material = new Material(Shader.Find("Standard")) { name = source.Name };
            var color = source.GetProperty("DiffuseColor") ?? source.GetProperty("Diffuse");
            var result = color is Color diffuse ? diffuse : Color.white;
            if (source.GetProperty("Opacity") is float opacity)
            {
                result.a = opacity;
            }
            else if (source.GetProperty("TransparencyFactor") is float transparency)
            {
                result.a = 1f - transparency;
            }
            material.color = result;
            if (source.GetProperty("DiffuseColorTex") is ITexture texture)
            {
                material.mainTexture = LoadTexture(texture, basePath);
            }
            return material;
        }

        /// <summary>The embedded image, or the named file (as given, or in the model's folder); null if neither exists.</summary>
        private static Texture2D LoadTexture(ITexture texture, string basePath)
        {
            var data = texture.Data;
            if (data == null && !string.IsNullOrEmpty(texture.Filename))
            {
                var name = texture.Filename.Replace('\\', '/');
                var candidates = new List<string>();
                if (Path.IsPathRooted(name))
                {
                    candidates.Add(name);
                }
                if (basePath != null)
                {
                    candidates.Add(Path.Combine(basePath, name));
                    candidates.Add(Path.Combine(basePath, Path.GetFileName(name)));
                }
                var found = candidates.Find(File.Exists);
                data = found != null ? File.ReadAllBytes(found) : null;
            }
            if (data == null)
            {
                return null;
            }
            var result = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(texture.Filename ?? "") };
            return result.LoadImage(data) ? result : null;
        }
    }
}
