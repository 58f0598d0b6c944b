/*
 * Component pairing a render light type, CraneLight_61 by default, with a glow object.
 */
using UnityEngine;
using RendLightType = EnumList.RendLightType;

public class PhysicsLightData : MonoBehaviour
{
    public RendLightType rendLightType = RendLightType.CraneLight_61;
    public GameObject glowGo;
}
