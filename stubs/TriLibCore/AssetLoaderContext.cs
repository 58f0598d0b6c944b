// Stands in for TriLib's model loader (TriLibCore.AssetLoaderContext): plain stand-in, see README.
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>Everything about one load: what is read, with which options, and what came out.</summary>
    public class AssetLoaderContext
    {
        public AssetLoaderOptions Options;

        /// <summary>The file name or URL the model came from.</summary>
        public string Filename;

        /// <summary>The folder where the model's texture files are looked for (null: none).</summary>
        public string BasePath;

        public object CustomData;

        /// <summary>The object the loaded model is placed under (null: the scene root).</summary>
        public GameObject WrapperGameObject;

        /// <summary>The model tree the reader produced.</summary>
        public IModel RootModel;

        /// <summary>The loaded model's top GameObject.</summary>
        public GameObject RootGameObject;
    }
}
