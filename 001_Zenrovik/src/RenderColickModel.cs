/*
 * Lets a click give a model a shader type. The constructor keys every ShaderType member by the
 * text after its first underscore. SetModelMatType looks the pending layer string up in that map
 * and writes the match into slot 0 of the clicked object's MeshShaderType, adding that component
 * when it is absent. The layer is cleared after each call, so one selection is spent on one click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RenderColickModel : Singleton<RenderColickModel>
{
    public string layer;
    public Dictionary<string, BRAMENIA.ShaderType> layerNames=new Dictionary<string, BRAMENIA.ShaderType>();
    private Dictionary<BRAMENIA.ShaderType, List<GameObject>> shaderTyGoDict =new Dictionary<BRAMENIA.ShaderType, List<GameObject>>();
    public RenderColickModel()
    {
        this.layerNames.Clear();
        var enumNames = Enum.GetNames(typeof(BRAMENIA.ShaderType));
        int i = 0;
        foreach (var enumName in enumNames )
        {
            // The key is the second underscore-separated piece, so a member named A_B_C is keyed
            // "B"; two members with the same piece make Add throw.
            var s = enumName.Split('_')[1];
            if (s!=null)
            {
                this.layerNames.Add(s,(BRAMENIA.ShaderType)i);
            }
            i++;
        }
    }
    public void SetModelMatType(GameObject clickGo)
    {
        
        if (this.layer == null||clickGo==null)
        {
            return;
        }
        foreach (var keyValue in this.layerNames)
        {
            if (keyValue.Key==this.layer)
            {
                if (clickGo.GetComponent<MeshShaderType>())
                {
                    var shaderType = clickGo.GetComponent<MeshShaderType>();
                    if (shaderType.shaderType[0] ==keyValue.Value)
                    {
                        break;
                    }
                    else
                    {
                        shaderType.shaderType[0] = keyValue.Value;
                        break;
                    }
                }
                else
                {
                    var shaderType = clickGo.AddComponent<MeshShaderType>();
                    shaderType.shaderType[0] = keyValue.Value;
                    break;
                }
                
            }
        }
        this.layer = null;
    }

}
