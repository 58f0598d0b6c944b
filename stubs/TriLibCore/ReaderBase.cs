// Stands in for TriLib's model loader (TriLibCore.ReaderBase): plain stand-in, see README.
using System;
using System.IO;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>A file format reader: turns a stream into a model tree, reporting progress.</summary>
    public abstract class ReaderBase
    {
        private readonly Action<AssetLoaderContext, float> _onProgress;

        protected ReaderBase(AssetLoaderContext assetLoaderContext, Action<AssetLoaderContext, float> onProgress)
        {
            AssetLoaderContext = assetLoaderContext;
            _onProgress = onProgress;
        }

        public AssetLoaderContext AssetLoaderContext { get; }

        /// <summary>Reads the whole stream; throws when the data can't be read.</summary>
        public abstract IModel ReadStream(Stream stream);

        /// <summary>Reports how far the load is, from 0 to 1.</summary>
        public void UpdateLoadingPercentage(float value)
        {
            _onProgress?.Invoke(AssetLoaderContext, value);
        }

        public static void WriteLog(string message)
        {
            Debug.Log("TriLib: " + message);
        }
    }
}
