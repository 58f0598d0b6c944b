// Stands in for the Aliyun OSS SDK (Aliyun.OSS.OssClient, PutObjectResult): plain stand-in, see README.
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace Aliyun.OSS
{
    /// <summary>
    /// Object storage client. Objects go to the backend stand-in: PUT and GET on
    /// {base}/oss/{bucket}/{key}. The base is the endpoint when it is a loopback http(s) address,
    /// else the environment variable ZENROVIK_OSS (default http://127.0.0.1:5080).
    /// </summary>
    public class OssClient
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly string baseAddress;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            Uri uri;
            if (Uri.TryCreate(endpoint, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
            {
                baseAddress = endpoint.TrimEnd('/');
            }
            else
            {
                string env = Environment.GetEnvironmentVariable("ZENROVIK_OSS");
                baseAddress = (string.IsNullOrEmpty(env) ? "http://127.0.0.1:5080" : env).TrimEnd('/');
            }
        }

        /// <summary>Uploads the file at fileToUpload as object key of the bucket.</summary>
        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, ObjectUri(bucketName, key));
            request.Content = new ByteArrayContent(File.ReadAllBytes(fileToUpload));
            HttpResponseMessage response = http.Send(request);
            response.EnsureSuccessStatusCode();
            PutObjectResult result = new PutObjectResult();
            result.HttpStatusCode = response.StatusCode;
            result.ETag = response.Headers.ETag != null ? response.Headers.ETag.Tag : null;
            return result;
        }

        /// <summary>An address from which the object can be read with a plain GET.</summary>
        public Uri GeneratePresignedUri(string bucketName, string key)
        {
            return ObjectUri(bucketName, key);
        }

        private Uri ObjectUri(string bucketName, string key)
        {
            string[] parts = key.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Uri.EscapeDataString(parts[i]);
            }
            return new Uri(baseAddress + "/oss/" + Uri.EscapeDataString(bucketName) + "/" + string.Join("/", parts));
        }
    }

    /// <summary>
    /// The answer to a put: status and the stored object's tag.
    /// </summary>
    public class PutObjectResult
    {
        public HttpStatusCode HttpStatusCode { get; internal set; }

        public string ETag { get; internal set; }
    }
}
