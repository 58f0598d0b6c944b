/*
 * Creates Unity lights for rendering a house and parks them under RoomsLightParent, which hangs
 * under CreateHouse.Instance.House3D with InRoomParent and OutRoomParent beneath it. Every light
 * made here sees only layer 4 (cullingMask 1 << 4) and gets a BocsCyclesLight on which
 * ShiJiaAddFunc is called. House fixtures come from AddLight.Instance.CreatLights and room lights
 * from DrawHouseUnit regions. Lamp lights come from every PhysicsLightData in the scene, tuned by
 * a per-type RendLightValue asset. EndRendLights destroys the whole tree and clears the flags, so
 * the next RendLightsValue builds afresh.
 */
using System.Collections.Generic;
using BRAMENIA;
using UnityEngine;

/// <summary>
/// Builds the render-only lights under RoomsLightParent; the addEd flags make each step run once
/// until EndRendLights resets them; the lamps' lights alone are built anew at each render.
/// </summary>
public class RenderLights : Singleton<RenderLights>
{
    /// <summary>
    /// The properties below make these parents on first use and reparent them on every read, so a
    /// parent destroyed by EndRendLights is rebuilt once Unity reports it gone.
    /// </summary>
    private Transform _roomsLightParent;
    private Transform inRoomParent;
    private Transform outRoomParent;

    public float roomsLightIntensity = 1.6f;
    /// <summary>
    /// Palette by index: 0 is used by the room and house lights, 1 is put into the sun colour by
    /// the constructor, and 3 is the sun colour's initial value.
    /// </summary>
    public static UnityEngine.Color32[] roomsLightColors = new UnityEngine.Color32[]
    {
        new UnityEngine.Color32(233, 234, 243, 255),
        new UnityEngine.Color32(253, 252, 241, 255),
        new UnityEngine.Color32(215, 165, 118, 255),
        new UnityEngine.Color32(224, 156, 72, 255),
        new UnityEngine.Color32(240, 211, 182, 255)
    };

    public Light senceSunLight;
    public RenderLights()
    {
        // Overwrites the static sun colour shared by every RenderSunLightData, so once this
        // singleton exists LightColor reads colour 1 rather than colour 3.
        var color = roomsLightColors[1];
        RenderSunLightData._color = color;
    }

    /// <summary>
    /// Run-once guards: AddHouseLights and AddRoomLights return early while their flag is set, and
    /// EndRendLights clears them all.
    /// </summary>
    public bool addEdHouseLights = false, addEdSunLights = false, addEdRoomLights = false, addEdPhysicsLight = false;

    private Dictionary<EnumList.RendLightType, RendLightValue> rendLightIdTy;

    /// <summary>
    /// Filled on first read with one RendLightValue per RendLightType member; a missing asset is
    /// stored as null rather than skipped, because of the as cast.
    /// </summary>
    public Dictionary<EnumList.RendLightType, RendLightValue> RendLightIdTy
    {
        get
        {
            if (this.rendLightIdTy is null)
            {
                rendLightIdTy = new Dictionary<EnumList.RendLightType, RendLightValue>();
                foreach (var value in System.Enum.GetValues(typeof(EnumList.RendLightType)))
                {
                    var type = (EnumList.RendLightType) value;
                    // The asset is found by type name, so Spotlight_64 loads
                    // BOCSRender/RendValue/Light/Spotlight_64_Light.
                    var data =  Resources.Load(string.Format("BOCSRender/RendValue/Light/{0}", type.ToString())+"_Light",typeof(RendLightValue)) as RendLightValue;
                    rendLightIdTy.Add(type, data);
                }
            }

            return rendLightIdTy;
        }
    }

    /// <summary>
    /// Created on first read and reattached under House3D on every read, so it sits under whatever
    /// House3D returns at that moment.
    /// </summary>
    public Transform RoomsLightParent
    {
        get
        {
            if (this._roomsLightParent == null)
            {
                this._roomsLightParent = new GameObject("RoomsLightParent").transform;
            }

            this._roomsLightParent.SetParent(CreateHouse.Instance.House3D);
            return this._roomsLightParent;
        }
    }

    /// <summary>
    /// Lives under RoomsLightParent, so destroying that parent takes this one and every house and
    /// room light with it.
    /// </summary>
    public Transform InRoomParent
    {
        get
        {
            if (this.inRoomParent == null)
            {
                this.inRoomParent = new GameObject("InRoomParent").transform;
            }

            this.inRoomParent.SetParent(this.RoomsLightParent);
            return this.inRoomParent;
        }
    }

    public Transform OutRoomParent
    {
        get
        {
            if (this.outRoomParent == null)
            {
                this.outRoomParent = new GameObject("OutRoomParent").transform;
            }

            this.outRoomParent.SetParent(this.RoomsLightParent);
            return this.outRoomParent;
        }
    }

    /// <summary>
    /// Chooses AddRoomLights' layout: Directional gives one light for all rooms, Spot gives one
    /// light per room.
    /// </summary>
    public MainSunType mainSunType = MainSunType.Spot;

    /// <summary>
    /// Order matters: house lights, then the sun, then user fixtures; the first two are guarded by
    /// their own addEd flag.
    /// </summary>
    public void RendLightsValue()
    {
        this.AddHouseLights(LightType.Spot);
        AddLight.Instance.AddRenderSunLight();
        RendPhysicsLight();
    }

    /// <summary>
    /// The tree is destroyed only when it holds something, and Destroy takes effect at the end of
    /// the frame. The flags are cleared at once, so the next RendLightsValue rebuilds every step.
    /// </summary>
    public void EndRendLights()
    {
        if (this.RoomsLightParent.childCount > 0)
        {
            UnityEngine.Object.Destroy(this.RoomsLightParent.gameObject);
        }

        this.addEdHouseLights = addEdSunLights = addEdRoomLights = addEdPhysicsLight = false;
    }

    /// <summary>
    /// Summarises each DrawHouseUnit region. Its points are lifted to half wall height with the 2D
    /// y as world z, the centre is their mean, and minMaxWidth holds the smallest and largest
    /// distance among the pairs the nested loop visits.
    /// </summary>
    private List<RoomsRenderInfo> RoomsData()
    {
        var roomsInfo = new List<RoomsRenderInfo>();
        for (int i = 0; i < DrawHouseUnit.Instance.regions.Count; i++)
        {
            var centerList = new List<Vector3>();
            var currRegion = DrawHouseUnit.Instance.regions[i];
            for (int j = 0; j < currRegion.Count; j++)
            {
                centerList.Add(new Vector3(currRegion[j].x, DHConfig.WallHeight / 2, currRegion[j].y));
            }

            var center = Vector3.zero;
            for (int j = 0; j < centerList.Count; j++)
            {
                center += centerList[j];
            }

            center /= centerList.Count;
            var minWidth = Mathf.Infinity;
            var maxWidth = Mathf.NegativeInfinity;
            for (int j = 0; j < centerList.Count; j++)
            {
                // Pairs run j < k < Count - 1. For corners (0,0),(4,0),(4,3),(0,3) that gives
                // pairs 0-1, 0-2 and 1-2 with distances 4, 5 and 3, so minMaxWidth is (3, 5).
                for (int k = 1 + j; k < centerList.Count - 1; k++)
                {
                    var dis = Vector3.Distance(centerList[j], centerList[k]);
                    if (dis < minWidth)
                    {
                        minWidth = dis;
                    }

                    if (dis > maxWidth)
                    {
                        maxWidth = dis;
                    }
                }
            }

            var minMaxWidth = new Vector2(minWidth, maxWidth);
            var roomInfo = new RoomsRenderInfo(center, minMaxWidth);
            roomsInfo.Add(roomInfo);
        }

        return roomsInfo;
    }

    private void AddRoomLights(List<RoomsRenderInfo> roomsInfo)
    {
        // The flag is set before anything is built, so a second call in the same render does
        // nothing.
        if (roomsInfo.Count <= 0 || this.addEdRoomLights)
        {
            return;
        }

        this.addEdRoomLights = true;
        switch (mainSunType)
        {
            case MainSunType.Directional:
                // One downward light at the mean of all room centres.
                var sumCenter = Vector3.zero;
                for (int i = 0; i < roomsInfo.Count; i++)
                {
                    sumCenter += roomsInfo[i].center;
                }

                sumCenter /= roomsInfo.Count;
                var go = new GameObject("directionalLightGam");
                var goLight = go.AddComponent<Light>();
                goLight.type = LightType.Directional;
                goLight.color = roomsLightColors[0];
                goLight.intensity = this.roomsLightIntensity;
                goLight.shadows = LightShadows.None;
                goLight.cullingMask = 1 << 4;
                go.transform.localEulerAngles = new Vector3(90, 0, 0);
                go.transform.position = sumCenter;
               var goRenderLight = go.AddComponent<BocsCyclesLight>();
                goRenderLight.ShiJiaAddFunc();

                go.transform.SetParent(this.InRoomParent);
                break;
            case MainSunType.Spot:
                for (int i = 0; i < roomsInfo.Count; i++)
                {
                    var r = roomsInfo[i];
                    var go1 = new GameObject("areaLightGam");
                    var goLight1 = go1.AddComponent<Light>();
                    goLight1.type = LightType.Spot;
                    goLight1.color = roomsLightColors[0];
                    goLight1.intensity = this.roomsLightIntensity;
                    goLight1.shadows = LightShadows.None;
                    goLight1.cullingMask = 1 << 4;
                    goLight1.transform.localEulerAngles = new Vector3(90, 0, 0);
                    // Placed at the room centre 0.08 below the ceiling, pointing down with a 179
                    // degree cone. The position is set before SetParent, which keeps world
                    // position, so it stays a world coordinate.
                    go1.transform.localPosition = new Vector3(r.center.x, DHConfig.WallHeight - 0.08f, r.center.z);
                    goLight1.spotAngle = 180 - 1;
                    goLight1.range = DHConfig.WallHeight * 50;
                    var goRenderLight1 = go1.AddComponent<BocsCyclesLight>();
                    goRenderLight1.ShiJiaAddFunc();
                    go1.transform.SetParent(this.InRoomParent);
                }

                break;
        }
    }

    /// <summary>
    /// Each group from CreatLights becomes a "house{i}" object at its 2D centre (y mapped to z)
    /// under InRoomParent. Each of the group's positions gets one light built as lightType says;
    /// RendLightsValue asks for Spot.
    /// </summary>
    public void AddHouseLights(LightType lightType)
    {
        if (addEdHouseLights)
        {
            return;
        }

        addEdHouseLights = true;
        var lightPoss = AddLight.Instance.CreatLights();
        for (int i = 0; i < lightPoss.Count; i++)
        {
        
            var c2 = lightPoss[i].center;
            var house = new GameObject("house" + i).GetComponent<Transform>();
            house.position = new Vector3(c2.x, 0, c2.y);
            for (int j = 0; j < lightPoss[i].pos.Count; j++)
            {
                var go = new GameObject("roomLight");
                var goLight = go.AddComponent<Light>();
                switch (lightType)
                {
                    case LightType.Point:
                        goLight.type = LightType.Point;
                        goLight.color = roomsLightColors[0];
                        goLight.intensity = this.roomsLightIntensity;
                        // Point: hangs at WallHeight / 2.2 with a range of 1.5 wall heights, about
                        // 1.27 and 4.2 for a wall height of 2.8.
                        goLight.range = DHConfig.WallHeight * 1.5f;
                        goLight.shadows = LightShadows.None;
                        goLight.cullingMask = 1 << 4;
                        go.transform.position = new Vector3(lightPoss[i].pos[j].x, DHConfig.WallHeight / 2.2f,
                            lightPoss[i].pos[j].y);
                        go.transform.SetParent(house);
                        var goRenderLight = go.AddComponent<BocsCyclesLight>();
                        goRenderLight.ShiJiaAddFunc();
                        break;
                    case LightType.Spot:
                        goLight.type = LightType.Spot;
                        goLight.color = roomsLightColors[0];
                        goLight.intensity = this.roomsLightIntensity;
                        // Spot: soft shadows and a 176 degree downward cone, 0.05 below the
                        // ceiling.
                        goLight.shadows = LightShadows.Soft;
                        goLight.cullingMask = 1 << 4;
                        go.transform.localEulerAngles = new Vector3(90, 0, 0);
                        goLight.spotAngle = 180 - 4;
                        goLight.range = DHConfig.WallHeight * 50;
                        go.transform.position = new Vector3(lightPoss[i].pos[j].x, DHConfig.WallHeight - 0.05f,
                            lightPoss[i].pos[j].y);
                        // The DianLight prefab is the visible fitting. Its own Light is removed
                        // with DestroyImmediate so that it is gone before the copy below is
                        // cloned, and its UpdatePos component is disabled.
                        var goInit = UnityEngine.Object
                            .Instantiate(
                                Resources.Load<GameObject>("Prefabs/Rendering/Light/DianLight"));
                        var goInitLight = goInit.GetComponent<Light>();
                        if (goInitLight)
                        {
                            UnityEngine.Object.DestroyImmediate(goInitLight);
                        }

                        var goInitUpdatePos = goInit.GetComponent<UpdatePos>();
                        if (goInitUpdatePos)
                        {
                            goInitUpdatePos.enabled = false;
                        }

                        // Names use the house's child count, and each Spot position adds two
                        // children (fitting and copy), so the names run SpotLight0, SpotLight2,
                        // SpotLight4.
                        goInit.name = "SpotLight" + house.childCount;
                        goInit.transform.position = go.transform.position;
                        go.transform.SetParent(goInit.transform);
                        goInit.transform.SetParent(house);
                        var goRenderLightSub = go.AddComponent<BocsCyclesLight>();
                        goRenderLightSub.ShiJiaAddFunc();
                        // The copy clones the fitting together with its light child and is turned
                        // to face up from 0.08 above the floor. That light loses its shadows and
                        // runs at half intensity (0.8 at the default 1.6), and ShiJiaAddFunc is
                        // called again on the clone's BocsCyclesLight.
                        var goInitCopy = UnityEngine.Object.Instantiate(goInit);
                        goInitCopy.transform.localEulerAngles = new Vector3(-90, 0, 0);
                        goInitCopy.transform.localPosition = new Vector3(goInit.transform.position.x,
                            0.08f, goInit.transform.position.z);
                        var goInitCopyLight = goInitCopy.transform.GetChild(0).GetComponent<Light>();
                        goInitCopyLight.shadows = LightShadows.None;
                        goInitCopyLight.intensity *= 0.5f;
                        goInitCopy.transform.GetChild(0).GetComponent<BocsCyclesLight>().ShiJiaAddFunc();
                        goInitCopy.transform.SetParent(house);
                        break;
                    case LightType.Area:
                        // Area: colour from RenderSunLightData, intensity 100 times the room value
                        // (160 at 1.6) and range 200 wall heights, 0.02 below the ceiling. It is
                        // wrapped in a DianLight fitting like Spot, but with no upward copy.
                        goLight.type = LightType.Area;
                        goLight.color = RenderSunLightData.Instance.LightColor;
                        goLight.intensity = this.roomsLightIntensity*100;
                        goLight.shadows = LightShadows.None;
                        goLight.cullingMask = 1 << 4;
                        go.transform.localEulerAngles = new Vector3(90, 0, 0);
                        goLight.range = DHConfig.WallHeight * 200;
                        go.transform.position = new Vector3(lightPoss[i].pos[j].x, DHConfig.WallHeight - 0.02f,
                            lightPoss[i].pos[j].y);
                        var goInit2 = UnityEngine.Object
                            .Instantiate(
                                Resources.Load<GameObject>("Prefabs/Rendering/Light/DianLight"));
                        var goInitLight2 = goInit2.GetComponent<Light>();
                        if (goInitLight2)
                        {
                            UnityEngine.Object.DestroyImmediate(goInitLight2);
                        }

                        var goInitUpdatePos2 = goInit2.GetComponent<UpdatePos>();
                        if (goInitUpdatePos2)
                        {
                            goInitUpdatePos2.enabled = false;
                        }

                        goInit2.name = "SpotLight" + house.childCount;
                        goInit2.transform.position = go.transform.position;
                        go.transform.SetParent(goInit2.transform);
                        goInit2.transform.SetParent(house);
                        var goRenderLight2 = go.AddComponent<BocsCyclesLight>();
                        goRenderLight2.ShiJiaAddFunc();
                        break;
                }
            }


            house.transform.SetParent(this.InRoomParent.transform);
        }
    }

    /// <summary>
    /// Walks the whole subtree depth first and keeps descending past matches. On every transform
    /// that carries SpriteRenderer, BoxCollider and TuoDongLight together, it turns the sprite and
    /// collider on or off.
    /// </summary>
    public void SetCustomLightSprite(Transform trans, bool showHild)
    {
        if (trans.GetComponent<SpriteRenderer>() && trans.GetComponent<BoxCollider>() &&
            trans.GetComponent<TuoDongLight>())
        {
            trans.GetComponent<SpriteRenderer>().enabled = showHild;
            trans.GetComponent<BoxCollider>().enabled = showHild;
        }

        if (trans.childCount > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                var t = trans.GetChild(i);
                SetCustomLightSprite(t, showHild);
            }
        }
    }

    public void BShotInit()
    {
        // Needs an active scene object named "Directional Light"; GameObject.Find returns null
        // otherwise, and GetComponent then throws.
        senceSunLight = GameObject.Find("Directional Light").GetComponent<Light>();
        senceSunLight.shadows = LightShadows.None;
    }

    private void RendPhysicsLight()
    {
        // The lamps' render lights follow the lamps that stand at each render: those built for an
        // earlier render go first.
        var parent = this.RoomsLightParent;
        // Walks backwards because DestroyImmediate removes a child at once, which would shift the
        // indices still to visit.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            if (parent.GetChild(i).name == "TheLight")
            {
                UnityEngine.Object.DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        this.addEdPhysicsLight = true;
        // FindObjectsOfType returns only active objects, so inactive lamps get no render light.
        var physicsLight = UnityEngine.Object.FindObjectsOfType<PhysicsLightData>();
        foreach (var lightData in physicsLight)
        {
            var go = new GameObject("TheLight");
            var pos = lightData.glowGo.transform.position;
            go.transform.position = pos;
            var light = go.AddComponent<Light>();
            // Per-type settings give intensity, colour and shadow mode to every lamp, and range
            // and cookie to the ceiling and spot types.
            var lightData2 = this.RendLightIdTy[lightData.rendLightType];
            light.intensity = lightData2.lightIntensity;
            light.color = lightData2.lightColor;
            switch (lightData2.lightShadowType)
            {
                case PhysicsLightShadowType.NoShadows:
                    light.shadows = LightShadows.None;
                    break;
                case PhysicsLightShadowType.SoftShadows:
                    light.shadows = LightShadows.Soft;
                    break;
                case PhysicsLightShadowType.HardShadows:
                    light.shadows = LightShadows.Hard;
                    break;
            }


            // Types not listed here keep the type, range and cookie that the new Light component
            // starts with.
            switch (lightData.rendLightType)
            {
                case EnumList.RendLightType.Ceilinglight_16:
                case EnumList.RendLightType.Ceilinglight_32:
                case EnumList.RendLightType.Ceilinglight_48:
                {
                    light.type = LightType.Point;
                    light.range = lightData2.lightRange;
                    light.cookie = lightData2.cookieTex;
                }
                    break;
                case EnumList.RendLightType.Spotlight_64:
                {
                    light.type = LightType.Spot;
                    light.range = lightData2.lightRange;
                    light.cookie = lightData2.cookieTex;
                    light.spotAngle = lightData2.lightAngle;
                    go.transform.localEulerAngles = new Vector3(90, 0, 0);
                }
                    break;
            }
            go.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
            go.transform.SetParent(this.RoomsLightParent);
        }
    }
}

/// <summary>
/// Per-room result of RoomsData: the mean of the region's points and, in minMaxWidth, the smallest
/// (x) and largest (y) pairwise distance found.
/// </summary>
internal class RoomsRenderInfo
{
    public Vector3 center;
    public Vector2 minMaxWidth;

    public RoomsRenderInfo(Vector3 c, Vector2 mMW)
    {
        center = c;
        minMaxWidth = mMW;
    }
}
