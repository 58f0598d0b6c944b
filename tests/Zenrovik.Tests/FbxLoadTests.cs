/*
 * Loads FBX data through the loader's stream and download entry points and checks the resulting
 * GameObject tree against the fixed scene FbxTestFile writes. The ASCII test loads from disk with
 * a PNG beside the file, so the material gets a texture. The binary tests serve their bytes from a
 * one-shot local HTTP listener and pump engine frames until a callback fires, since the download
 * runs as a coroutine on a helper component. A truncated file must end in the error callback.
 * CheckScene holds the expectations shared by every successful load.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using TriLibCore;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>Loads FBX files through TriLib's front end, as the catalogue model download does.</summary>
    public class FbxLoadTests
    {
        /// <summary>Runs the loader's coroutine, as SystemEvt does for the application.</summary>
        private class FbxCoroutineHost : MonoBehaviour
        {
        }

        /// <summary>Checks the hierarchy, meshes, transforms and first material of the test scene.</summary>
        private static void CheckScene(GameObject root, bool textured)
        {
            // Pent is a child of Box, so its local position is relative to Box.
            var box = root.transform.Find("Box");
            var pent = box.Find("Pent");
            Assert.Equal(new Vector3(1f, 2f, 3f), box.localPosition);
            Assert.Equal(new Vector3(-4f, 0f, 5f), pent.localPosition);
            var boxMesh = box.GetComponent<MeshFilter>().sharedMesh;
            // Box has 24 vertices, 4 per face for 6 faces, and 12 triangles, 2 per face, so 36
            // indices.
            Assert.Equal(24, boxMesh.vertexCount);
            Assert.Equal(12 * 3, boxMesh.triangles.Length);
            var pentMesh = pent.GetComponent<MeshFilter>().sharedMesh;
            // The pentagon has 5 vertices and 3 triangles, 5 minus 2, so 9 indices.
            Assert.Equal(5, pentMesh.vertexCount);
            Assert.Equal(3 * 3, pentMesh.triangles.Length);
            var material = box.GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Equal("Red", material.name);
            Assert.Equal(Color.red, material.color);
            Assert.Equal(textured, material.mainTexture != null);
            // A mesh with no material of its own gets one named Default.
            Assert.Equal("Default", pent.GetComponent<MeshRenderer>().sharedMaterial.name);
        }

        [Fact]
        public void AsciiFileLoadsWithItsTexture()
        {
            var folder = Directory.CreateTempSubdirectory("fbx").FullName;
            var path = Path.Combine(folder, "scene.fbx");
            // The ASCII text is written to a file the stream then reads.
            File.WriteAllText(path, FbxTestFile.Ascii());
            var texture = new Texture2D(2, 2);
            // A blank 2 x 2 image saved as red.png beside the file, so only the ASCII load has a
            // texture.
            File.WriteAllBytes(Path.Combine(folder, "red.png"), texture.EncodeToPNG());
            AssetLoaderContext loaded = null, materials = null;
            using (var stream = File.OpenRead(path))
            {
                // Errors are rethrown so a failed load fails the test; both callbacks have already
                // run when the call returns.
                AssetLoader.LoadModelFromStream(stream, path, null, c => loaded = c, c => materials = c, null, e => throw e.GetInnerException());
            }
            Assert.NotNull(loaded);
            // The load and materials callbacks get the same context.
            Assert.Same(loaded, materials);
            // The root is named after the file, without extension.
            Assert.Equal("scene", loaded.RootGameObject.name);
            CheckScene(loaded.RootGameObject, true);
            UnityEngine.Object.DestroyImmediate(loaded.RootGameObject);
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(7400, false)]
        [InlineData(7500, true)]
        public void BinaryFileLoadsFromUri(int version, bool deflate)
        {
            var data = FbxTestFile.Binary(version, deflate);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Binding port 0 lets the system pick a free port, which is released for the HTTP
            // listener to take.
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serves one request only, in the background.
            Task.Run(() =>
            {
                var request = listener.GetContext();
                request.Response.OutputStream.Write(data, 0, data.Length);
                request.Response.Close();
            });
            GameObject root = null;
            IContextualizedError error = null;
            var host = new GameObject("FbxHost").AddComponent<FbxCoroutineHost>();
            // The root is named from the last path part, chair, with the query string left out.
            var request = AssetDownloader.CreateWebRequest("http://127.0.0.1:" + port + "/models/chair.fbx?v=1", AssetDownloader.HttpRequestMethod.GET, null, 2000);
            host.StartCoroutine(Load(AssetDownloader.LoadModelFromUri(request, c => root = c.RootGameObject, null, null, e => error = e)));
            // Up to 500 frames about 10 ms apart, around five seconds, until one callback fires.
            for (var i = 0; i < 500 && root == null && error == null; i++)
            {
                EngineHost.RunFrames(1);
                System.Threading.Thread.Sleep(10);
            }
            listener.Stop();
            Assert.Null(error);
            Assert.Equal("chair", root.name);
            CheckScene(root, false);
            UnityEngine.Object.DestroyImmediate(root);
            UnityEngine.Object.DestroyImmediate(host.gameObject);
        }

        /// <summary>The application yields the loader's coroutine inside its own.</summary>
        private static IEnumerator Load(IEnumerator loader)
        {
            yield return loader;
        }

        [Fact]
        public void CorruptFileEndsInOnError()
        {
            var data = FbxTestFile.Binary(7400, false);
            // Cutting the file to half its length leaves it truncated.
            Array.Resize(ref data, data.Length / 2);
            IContextualizedError error = null;
            var loaded = false;
            AssetLoader.LoadModelFromStream(new MemoryStream(data), "broken.fbx", "fbx", c => loaded = true, null, null, e => error = e);
            Assert.False(loaded);
            Assert.NotNull(error);
            // The error callback receives the loader's context, whose inner exception is an
            // InvalidDataException.
            Assert.IsType<InvalidDataException>(error.GetInnerException());
        }
    }
}
