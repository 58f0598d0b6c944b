using System;
using System.IO;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx.Reader
{
    /// <summary>
    /// Reads an FBX file, binary or ASCII, into the node tree, processes it into an
    /// <see cref="FBXDocument"/> and links every model to its parent's Children.
    /// </summary>
    public class FbxReader : ReaderBase
    {
        public FbxReader(AssetLoaderContext assetLoaderContext, Action<AssetLoaderContext, float> onProgress) : base(assetLoaderContext, onProgress)
        {
        }

        /// <inheritdoc />
        public override IModel ReadStream(Stream stream)
        {
            byte[] data;
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                data = memory.ToArray();
            }
            if (data.Length == 0)
            {
                throw new InvalidDataException("The FBX file is empty.");
            }
            var isBinary = FbxBinaryReader.IsBinary(data);
            var rootNode = isBinary ? new FbxBinaryReader(data).ReadDocument() : FbxAsciiReader.ReadDocument(data);
            UpdateLoadingPercentage(0.5f);
            var document = (FBXDocument)new FBXProcessor(this).Process(rootNode, isBinary);
            document.Name = Path.GetFileNameWithoutExtension(AssetLoaderContext.Filename ?? "");
            // Models that no connection placed in the tree hang under the document as well.
            foreach (var model in document.Models)
            {
                var parent = model.Parent ?? document;
                model.Parent = parent;
                parent.Children.Add(model);
            }
            return document;
        }
    }
}
