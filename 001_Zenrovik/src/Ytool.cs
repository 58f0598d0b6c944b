/*
 * Registers its object as the gizmo's Y part with its starting material color and forwards Unity's
 * mouse callbacks to OperateTool as hover, exit and press, drag and release states 0, 1 and 2;
 * flag is true from the first drag frame until release.
 */
using UnityEngine;


public class Ytool : MonoBehaviour
{
    public static bool flag;
    private void Awake()
    {
        OperateTool.AddDispatch(transform, new LisbaryData()
        {
            toolType = OperateTool.ToolType.Ytool,
            InitColor = (Color32)GetComponent<Renderer>().material.color
        });
    }
    private void OnMouseEnter()
    {
        OperateTool.OnMouseEnter(transform);
    }
    private void OnMouseExit()
    {
        OperateTool.Exit(transform, 0);
    }

    private void OnMouseDown()
    {
        OperateTool.GameCtr(transform, 0);
    }

    private void OnMouseDrag()
    {
        flag = true;
        OperateTool.GameCtr(transform, 1);
    }

    private void OnMouseUp()
    {
        flag = false;
        OperateTool.GameCtr(transform, 2);
    }
    void Update()
    {
        Vector3 target = new Vector3(Camera.main.transform.position.x - transform.position.x, 0, Camera.main.transform.position.z - transform.position.z);
        // Faces the camera horizontally, then tilts 90 degrees about x.
        gameObject.transform.rotation = Quaternion.FromToRotation(Vector3.forward, target) * new Quaternion(0.7071068f, 0.0f, 0.0f, 0.7071068f);
    }
}
