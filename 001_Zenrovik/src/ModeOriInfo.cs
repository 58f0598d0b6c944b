using UnityEngine;

/// <summary>
/// Keeps a placed model's original size and pose, so the product panel can put it back.
/// </summary>
public class ModeOriInfo : MonoBehaviour
{
    public ModelOriData modelOriData;
}
