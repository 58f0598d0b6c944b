// Stands in for TriLib's model loader (TriLibCore.AssetLoader): plain stand-in, see README.
using System;
using System.IO;
using TriLibCore.Fbx.Reader;
using TriLibCore.Utils;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>
    /// Loads a model from a stream: picks the reader by extension, reads the model tree, builds
    /// the GameObjects (then onLoad), then the materials and textures (then onMaterialsLoad).
    /// Any failure ends in onError; nothing is thrown to the caller.
    /// </summary>
    public static class AssetLoader
    {
        public static AssetLoaderContext LoadModelFromStream(Stream stream, string filename, string fileExtension,
            Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad, Action<AssetLoaderContext, float> onProgress,
            Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null,
            object customContextData = null)
        {
            var context = new AssetLoaderContext
            {
                Options = assetLoaderOptions ?? new AssetLoaderOptions(),
                Filename = filename,
                BasePath = FileUtils.GetFileDirectory(filename),
                CustomData = customContextData,
                WrapperGameObject = wrapperGameObject
            };
            try
            {
                var extension = (fileExtension ?? FileUtils.GetFileExtension(filename) ?? "").TrimStart('.').ToLowerInvariant();
                if (extension != "fbx")
                {
                    throw new NotSupportedException("No reader for the file extension '" + extension + "'.");
                }
                context.RootModel = new FbxReader(context, onProgress).ReadStream(stream);
                var built = ModelBuilder.BuildGameObjects(context);
                onLoad?.Invoke(context);
                ModelBuilder.BuildMaterials(context, built);
                onMaterialsLoad?.Invoke(context);
            }
            catch (Exception exception)
            {
                var error = new ContextualizedError(exception, context);
                if (onError != null)
                {
                    onError(error);
                }
                else
                {
                    Debug.LogError(error);
                }
            }
            return context;
        }
    }
}
