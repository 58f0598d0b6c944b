/*
 * Component holding four 18-element arrays: model shader types, starting materials, texture names
 * and shader types.
 */
using ShaderType = BRAMENIA.ShaderType;
using UnityEngine;

public class MeshShaderType : MonoBehaviour
{
    public ModelShaderType[] modelShaderTypes = new ModelShaderType[18];
    public Material[] startMats = new Material[18];
    public string[] texNames = new string[18];
    public ShaderType[] shaderType = new ShaderType[18];
}
