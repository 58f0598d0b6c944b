/*
 * Component that marks a model with a render light type.
 */
using UnityEngine;
using RendLightType = EnumList.RendLightType;

public class PhysicsModelLightData : MonoBehaviour
{
    public RendLightType lightType;
}
