/*
 * Holds one third-level menu entry; SanJiData fills it in.
 */
using UnityEngine.Networking;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
namespace script.Data
{
    public class Datas
    {
        public string second_name;
        public string third_id;
        public string third_name;

    }
}
