using UnityEngine;

/// <summary>
/// Empty component; it has no effect.
/// </summary>
public class KDCUndo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
