/*
 * Uploads a local file to an Aliyun OSS bucket and returns a link to the stored object. The class
 * is a lazily created singleton whose private constructor builds the one `OssClient` that every
 * call reuses. `OssAb` derives a date-based object key, uploads the file at `path + "/" + name`
 * under that key, and asks the client for a presigned URI. It then keeps only the part of that URI
 * that ends at ".json", dropping the signature query.
 */
using Aliyun.OSS;
using System;
using System.Text;
using UnityEngine;

public class AliyunOss
{
    private OssClient client;
    private string endpoint = "oss-cn-beijing.aliyuncs.com";
    private string accessKeyId = "YOUR_ACCESS_KEY_ID";
    private string accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
    private string bucketName = "example-bucket";

    /// <summary>
    /// Created on first access to `Instance`, with no locking.
    /// </summary>
    private static AliyunOss mSelf;
    public static AliyunOss Instance
    {
        get
        {
            if (mSelf == null)
            {
                mSelf = new AliyunOss();
            }
            return mSelf;
        }
    }

    private char[] constant = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
    private AliyunOss()
    {
        client = new OssClient(endpoint, accessKeyId, accessKeySecret);
    }
    public string OssAb(string path, string name)
    {
        try
        {
            // The key is year/month/day folders, then a file stem of year, month, day, hour,
            // minute and second. None of these is zero-padded. Eight random digits follow, so two
            // uploads in the same second still get different keys.
            string target_path = System.DateTime.Now.Year + "/" + System.DateTime.Now.Month + "/" + System.DateTime.Now.Day + "/" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + GenerateRandomNumber(8) + ".json";
            client.PutObject(bucketName, target_path, path + "/" + name);
            // Text before the first match of the pattern is kept and ".json" is re-appended,
            // leaving the object URL without the presign query.
            return System.Text.RegularExpressions.Regex.Split(client.GeneratePresignedUri(bucketName, target_path).ToString(), ".json?", System.Text.RegularExpressions.RegexOptions.IgnoreCase)[0] + ".json";
        }
        catch (Exception)
        {
            throw;
        }
    }

    private string GenerateRandomNumber(int Length)
    {
        StringBuilder sb = new StringBuilder(10);
        // A new `Random` is created on every call. Each loop step appends one of the ten digit
        // characters, so `Length` 8 gives an 8-digit string.
        System.Random r = new System.Random();
        for (int i = 0; i < Length; i++)
        {
            sb.Append(constant[r.Next(10)]);
        }
        return sb.ToString();
    }
}
