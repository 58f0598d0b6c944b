/*
 * Swaps scene materials to a render look and back. RendResWall and RendResRoof tint wall and
 * ceiling materials, remember each material's prior colour in a dictionary, and put it back when
 * called with rend false. RendModelMats sorts every MeshRenderer material by name and hands it to
 * SaveSetMat. SaveSetMat keeps a copy of the original in a MeshShaderType component, then
 * overwrites the live material with settings from light materials, RendValue assets or fixed
 * per-surface values. EndRendModelMats later copies those saved originals back, so it only
 * restores objects that RendModelMats has already processed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRAMENIA;
using RendLightType = EnumList.RendLightType;

/// <summary>
/// 材质
/// </summary>
public class RenderMaterials : Singleton<RenderMaterials>
{
    /// <summary>
    /// 获取所有房间模板
    /// </summary>
    private List<GameObject> floors;
    /// <summary>
    /// 记录每块地板的原始材质
    /// </summary>
    private List<Material> startFloorMats;
    /// <summary>
    /// 墙的颜色
    /// </summary>
    Color wallStartColor = Color.white;
    /// <summary>
    /// Grey (150,150,150) applied to every wall material while rendering; the original colour of
    /// each material is held in wallStartColors.
    /// </summary>
    Color32 wallRendColor = new Color32(150, 150, 150, 255);
    /// <summary>
    /// Keyed by the Material instance taken from the renderer, so a restore finds a colour only for
    /// the same instance that was recorded while rendering; the roof dictionary below works the
    /// same way.
    /// </summary>
    private Dictionary<Material, Color> wallStartColors = new Dictionary<Material, Color>();
    private Dictionary<Material, Color> roofStartColors = new Dictionary<Material, Color>();
    /// <summary>
    /// 天花板颜色
    /// </summary>
    Color roofStartColor = Color.white;
    Color32 roofRendColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 储存场景灯光材质的字典
    /// </summary>
    private Dictionary<RendLightType, Material> lightMats;
    /// <summary>
    /// 储存场景灯光材质的字典
    /// </summary>
    public Dictionary<RendLightType, Material> LightMats
    {
        get
        {
            // Built on first access: one material for each RendLightType value, loaded from
            // Resources under the Modle folder by the enum name. A missing asset becomes null
            // through the as cast and is still added, so a lookup returns null instead of failing
            // on a missing key.
            if (lightMats == null)
            {
                lightMats = new Dictionary<RendLightType, Material>();
                foreach (RendLightType rendLightType in System.Enum.GetValues(typeof(RendLightType)))
                {
                    Material mat = Resources.Load(string.Format("Render/RendValue/Modle/{0}", rendLightType.ToString()), typeof(Material)) as Material;
                    lightMats.Add(rendLightType, mat);
                }
            }
            return lightMats;
        }
    }

    /// <summary>
    /// 墙面材质
    /// </summary>
    /// <param name="go"></param>
    /// <param name="rend"></param>
    public void RendResWall(GameObject go, bool rend)
    {
        // Objects with no MeshRenderer are left alone here, and so is any object whose name
        // contains Roof; ceilings go through RendResRoof instead.
        if (go.GetComponent<MeshRenderer>() == null || go.name.Contains("Roof")) { return; }

        // The renderer's materials property hands back this renderer's own instances, and these
        // same instances are the dictionary keys.
        Material[] mats = go.GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (rend)
            {
                // Each material's own colour is kept in wallStartColors so restoring puts it back.
                wallStartColor = mats[i].color;
                wallStartColors[mats[i]] = wallStartColor;
                mats[i].SetColor("_Color", wallRendColor);
            }
            else
            {
                Color savedColor;
                // When no colour was recorded for this instance, the fallback is wallStartColor,
                // which holds the colour of the last material tinted, or white if none was.
                mats[i].SetColor("_Color", wallStartColors.TryGetValue(mats[i], out savedColor) ? savedColor : wallStartColor);
            }
        }
    }
    /// <summary>
    /// 天花板材质
    /// </summary>
    /// <param name="go"></param>
    /// <param name="rend"></param>
    public void RendResRoof(GameObject go, bool rend)
    {
        if (go.GetComponent<MeshRenderer>() == null) { return; }
        Material[] mats = go.GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (rend)
            {
                // Same as walls: each ceiling material's own colour is kept for restoring.
                roofStartColor = mats[i].color;
                roofStartColors[mats[i]] = roofStartColor;
                mats[i].SetColor("_Color", roofRendColor);
                // Ceilings also get a faint white glow of 0.2 per channel, giving (0.2, 0.2, 0.2);
                // the restore branch sets it back to black.
                mats[i].SetColor("_EmissionColor", new Color(Color.white.r * 0.2f, Color.white.g * 0.2f, Color.white.b * 0.2f));
            }
            else
            {
                Color savedColor;
                mats[i].SetColor("_Color", roofStartColors.TryGetValue(mats[i], out savedColor) ? savedColor : roofStartColor);
                mats[i].SetColor("_EmissionColor", Color.black);
            }
        }
    }

    /// <summary>
    /// 替换商品模型材质球
    /// </summary>
    public void RendModelMats()
    {
        // Every active MeshRenderer in the scene is processed, not only product models, and each
        // material slot is classified on its own.
        MeshRenderer[] models = GameObject.FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < models.Length; i++)
        {
            Material[] mats = models[i].materials;
            for (int j = 0; j < mats.Length; j++)
            {
                string matName = mats[j].name;
                // Matched by substring of the material name, checked in this order;
                // "lightglow_ixvovik" is tested after "glass_ixvovik" but the two names do not
                // overlap.
                if (matName.Contains("mirror_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.mirror_ixvovik, mats[j], j);
                }
                else if (matName.Contains("glass_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.glass_ixvovik, mats[j], j);
                }
                else if (matName.Contains("metal_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.metal_ixvovik, mats[j], j);
                }
                else if (matName.Contains("plastic_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.plastic_ixvovik, mats[j], j);
                }
                else if (matName.Contains("ceramics_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.ceramics_ixvovik, mats[j], j);
                }
                else if (matName.Contains("paint_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.paint_ixvovik, mats[j], j);
                }
                else if (matName.Contains("lightglow_ixvovik"))
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.lightglow_ixvovik, mats[j], j);
                }
                else
                {
                    SaveSetMat(models[i].gameObject, ModelShaderType.none, mats[j], j);
                }
            }
        }
    }
    /// <summary>
    /// Builds the render version of one material slot. The order matters: the original is copied
    /// into meshShaderType.startMats before the live material is overwritten, because
    /// EndRendModelMats restores from that copy.
    /// </summary>
    private void SaveSetMat(GameObject obj, ModelShaderType type, Material material, int matid)
    {
        // A material with alpha below 1 is treated as glass. On an object with
        // PhysicsModelLightData it is skipped instead: nothing is saved and nothing is changed.
        if (material.color.a < 1)
        {
            if (obj.GetComponent<PhysicsModelLightData>())
            {
                return;
            }
            type = ModelShaderType.glass_ixvovik;
        }

        // Created on demand, so every processed object can hold its saved originals and types.
        MeshShaderType meshShaderType = obj.GetComponent<MeshShaderType>();
        if (!meshShaderType)
        {
            meshShaderType = obj.AddComponent<MeshShaderType>();
        }

        Material startMat = GameObject.Instantiate(Resources.Load<Material>("Materials/Standard"));
        startMat.CopyPropertiesFromMaterial(material);//复制属性
        meshShaderType.startMats[matid] = startMat;
        meshShaderType.modelShaderTypes[matid] = type;

        Texture mainTex = material.mainTexture;
        Vector2 scaleTex = material.mainTextureScale;

        // Glass starts from the transparent template; every other type starts from the opaque
        // Standard one.
        string shaderName = "Standard";
        if (type == ModelShaderType.glass_ixvovik)
        {
            shaderName = "StandardTransparent";
        }

        Material renderMat = GameObject.Instantiate(Resources.Load<Material>(string.Format("Materials/{0}", shaderName)));
        renderMat.mainTexture = mainTex;
        renderMat.mainTextureScale = scaleTex;
        renderMat.SetColor("_Color", material.color);

        // Settings come from the first case that matches: light data, then a named model type,
        // then the object's own shaderType, then the floor, wall and roof defaults, and last the
        // source material's own values.
        PhysicsModelLightData lightData = obj.GetComponent<PhysicsModelLightData>();
        if (lightData != null)
        {
            //灯光材质球
            foreach (KeyValuePair<RendLightType, Material> item in LightMats)
            {
                // Each key occurs once in the dictionary, so at most one light material is copied
                // over the base.
                if (item.Key == lightData.lightType)
                {
                    renderMat.CopyPropertiesFromMaterial(item.Value);//复制属性
                }
            }
        }
        else if (type != ModelShaderType.none)
        {
            // Loaded by the enum name, for example metal_ixvovik, from the Modle folder; the asset
            // is expected to exist, since its fields are read directly.
            RendValue rendValue = Resources.Load(string.Format("Render/RendValue/Modle/{0}", type.ToString()), typeof(RendValue)) as RendValue;
            renderMat.SetFloat("_Metallic", rendValue._Metallic);
            renderMat.SetFloat("_Glossiness", rendValue._Glossiness);
            if (rendValue._Emission > 0)
            {
                renderMat.EnableKeyword("_EMISSION");
                // Emission is colour times strength: an _EmiColor of (0.5, 0.2, 0) with _Emission
                // 4 gives (2, 0.8, 0).
                renderMat.SetColor("_EmissionColor", new Color(rendValue._EmiColor.r * rendValue._Emission, rendValue._EmiColor.g * rendValue._Emission, rendValue._EmiColor.b * rendValue._Emission, 1));
            }
            else
            {
                renderMat.SetColor("_EmissionColor", Color.black);
            }
            // Glass drops its texture and takes light grey (230, 230, 230). It keeps the source
            // alpha when that is below 1; otherwise its alpha is set to 0.5.
            if (type == ModelShaderType.glass_ixvovik)
            {
                renderMat.SetTexture("_MainTex", null);
                renderMat.color = new Color32(230, 230, 230, 255);
                Color color = renderMat.color;
                if (material.color.a < 1)
                {
                    color = new Color(color.r, color.g, color.b, material.color.a);
                }
                else
                {
                    color = new Color(color.r, color.g, color.b, 0.5f);
                }
                renderMat.color = color;
            }
        }
        else if (meshShaderType.shaderType[0] != ShaderType.None_0)
        {
            string mattype = System.Enum.GetName(typeof(ShaderType), meshShaderType.shaderType[0]);
            RendValue rendValue = Resources.Load(string.Format("Render/RendValue/{0}", mattype), typeof(RendValue)) as RendValue;

            renderMat.SetFloat("_Metallic", rendValue._Metallic);
            renderMat.SetFloat("_Glossiness", rendValue._Glossiness);
            if (rendValue._Emission > 0)
            {
                renderMat.EnableKeyword("_EMISSION");
                renderMat.SetColor("_EmissionColor", new Color(rendValue._EmiColor.r * rendValue._Emission, rendValue._EmiColor.g * rendValue._Emission, rendValue._EmiColor.b * rendValue._Emission, 1));
            }
            else
            {
                renderMat.SetColor("_EmissionColor", Color.black);
            }
        }
        else if (obj.GetComponent<MeshShaderType>().shaderType[0] == ShaderType.None_0 && obj.tag == "FLOOR" && obj.layer == LayerMask.NameToLayer("FloorLayer"))
        {
            renderMat.SetFloat("_Metallic", 0.3f);
            renderMat.SetFloat("_Glossiness", 0.78f);
        }
        else if (obj.GetComponent<MeshShaderType>().shaderType[0] == ShaderType.None_0 && obj.layer == LyMgr.L_WallLayer)
        {
            // Outer walls tagged WALL_out get more metallic and smoothness than the other walls on
            // the wall layer.
            if (obj.tag == "WALL_out")
            {
                renderMat.SetFloat("_Metallic", 0.3f);
                renderMat.SetFloat("_Glossiness", 0.6f);
            }
            else
            {
                renderMat.SetFloat("_Metallic", 0.25f);
                renderMat.SetFloat("_Glossiness", 0.5f);
            }
        }
        else if (obj.GetComponent<MeshShaderType>().shaderType[0] == ShaderType.None_0 && obj.tag == "ROOF" && obj.layer == LyMgr.L_RoofLayer)
        {
            renderMat.SetFloat("_Metallic", 0.2f);
            renderMat.SetFloat("_Glossiness", 0.5f);
        }
        else
        {
            if (material.HasProperty("_Metallic"))
            {
                renderMat.SetFloat("_Metallic", material.GetFloat("_Metallic"));
            }
            if (material.HasProperty("_Glossiness"))
            {
                renderMat.SetFloat("_Glossiness", material.GetFloat("_Glossiness"));
            }
            if (material.HasProperty("_EmissionColor"))
            {
                renderMat.SetColor("_EmissionColor", material.GetColor("_EmissionColor"));
            }
        }

        // Written to the renderer's material in slot matid.
        obj.GetComponent<Renderer>().materials[matid].CopyPropertiesFromMaterial(renderMat);//复制属性
    }


    /// <summary>
    /// 还原商品模型材质球
    /// </summary>
    public void EndRendModelMats()
    {
        MeshShaderType[] models = GameObject.FindObjectsOfType<MeshShaderType>();
        for (int i = 0; i < models.Length; i++)
        {
            // Expects each MeshShaderType to sit on an object with a MeshRenderer, and its
            // startMats to have an entry for every slot.
            Material[] mats = models[i].gameObject.GetComponent<MeshRenderer>().materials;
            for (int j = 0; j < mats.Length; j++)
            {
                // A slot with no saved copy keeps its current render settings.
                if (models[i].startMats[j] != null)
                {
                    models[i].gameObject.GetComponent<MeshRenderer>().materials[j].CopyPropertiesFromMaterial(models[i].startMats[j]);
                }
            }
        }
    }
}
