/*
 * Draws measurement overlays for a selected object with Unity's immediate-mode GL lines: a box
 * outline, rays cast from its faces or corners to the nearest surrounding geometry, and on-screen
 * integer input fields and drag handles that follow those rays. MStrokeCube handles one object and
 * MStrokeCommbinaryCube a group measured in the first transform's local space; both set up the
 * shared line material and matrix, then choose helpers from the GLType level and CabinetType. The
 * corner getters feed Case1 or CaseCommbinary, which turn eight corners into box edges, while
 * Case2 casts up to six rays whose lengths GLlineAndIptxt draws and writes into InputList slots
 * ordered forward, right, back, left, up, down. InputList, the drag-button container parent and
 * JieGouRayline.dragList are static and outlive each call: they are built on the first call that
 * finds them empty, only repositioned on later calls, and removed or toggled by UnabelText,
 * Destroy and Display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StrokeMgr
{
    /// <summary>
    /// Levels of overlay detail, each adding to the last: outline only, outline plus measuring
    /// rays, rays plus editable distance fields, and all of that plus drag handles and the
    /// scale/rotate hook in MBtnCtr.
    /// </summary>
    public enum GLType
    {
        STROKE,
        STROKE_RAY,
        STROKE_RAY_INPUT,
        STROKE_RAY_INPUT_DRAGPOINT
    };

    /// <summary>
    /// Selects the corner and ray layout; for the single-object outline only HOME_DESIGN draws the
    /// box, while HOME_CUSTOMIZATION is handled in Case2 and GetConerPoint1.
    /// </summary>
    public enum CabinetType
    {
        HOME_DESIGN,
        HOME_CUSTOMIZATION
    }

    public enum Direction
    {
        Forward,
        Right,
        Back,
        Left,
        Up,
        Down
    }

    /// <summary>
    /// Center casts rays from the centres of the box faces; Vertex casts them from box corners (see
    /// GetConerPoint1 and Case2).
    /// </summary>
    public enum DrawLineWay
    {
        Center,
        Vertex
    }

    /// <summary>
    /// Holds the text of the most recently ended edit of any distance field; it is overwritten by
    /// every field's onEndEdit listener.
    /// </summary>
    private static string str = null;
    /// <summary>
    /// Created lazily by CreateLineMaterial and shared by every draw call in this class.
    /// </summary>
    private static Material lineMaterial;

    /// <summary>
    /// Canvas container for the eight drag buttons; created by DragPointMgr and destroyed by
    /// UnabelText or the STROKE_RAY_INPUT path of MStrokeCube.
    /// </summary>
    static GameObject parent = null;
    /// <summary>
    /// Always filled with six fields by CreateInputUI, so index i matches ray slot i in Case2: 0
    /// forward, 1 right, 2 back, 3 left, 4 up, 5 down.
    /// </summary>
    public static List<InputField> InputList = new List<InputField>(); //输入框列表
    /// <summary>
    /// Because GL.MultMatrix loads trans.localToWorldMatrix, every vertex emitted by the helpers is
    /// in trans's local space, which is why GLlineAndIptxt converts world ray points back with
    /// InverseTransformPoint. GL immediate-mode calls draw only when issued during rendering, such
    /// as from OnRenderObject.
    /// </summary>
    public static void MStrokeCube(Transform trans, GLType gLType, CabinetType cabinetType, DrawLineWay dlWay, Color m_color)
    {
        CreateLineMaterial();
        //从这里开始绘制  
        lineMaterial.SetPass(0);
        // Must come after SetPass and before GL.Begin so the corners from GetConerPoint0 and
        // GetConerPoint1, which are local to trans, land in world space.
        GL.MultMatrix(trans.localToWorldMatrix);
        GL.Begin(GL.LINES);

        GL.Color(m_color);

        // With HOME_CUSTOMIZATION only the two input levels draw anything, and then only rays and
        // fields from Case2, never the box outline.
        switch (gLType)
        {
            case GLType.STROKE:
                switch (cabinetType)
                {
                    case CabinetType.HOME_DESIGN:
                        UnabelText();
                        Case1(trans, gLType);
                        break;
                    case CabinetType.HOME_CUSTOMIZATION:
                        break;
                }

                break;

            case GLType.STROKE_RAY:
                switch (cabinetType)
                {
                    case CabinetType.HOME_DESIGN:
                        UnabelText();
                        Case1(trans, gLType);
                        Case2(trans, gLType, cabinetType, dlWay);
                        break;
                    case CabinetType.HOME_CUSTOMIZATION:
                        break;
                }

                break;

            // Input level: for HOME_DESIGN the drag buttons are removed but the input fields kept;
            // Case2 then runs for both cabinet types before CreateInputUI, so on the very first
            // call the fields do not exist yet and are only positioned from the next frame on.
            case GLType.STROKE_RAY_INPUT:

                switch (cabinetType)
                {
                    case CabinetType.HOME_DESIGN:
                        // Unity's overloaded bool test on a UnityEngine.Object returns false once
                        // the object is destroyed.
                        if (parent)
                        {
                            GameObject.Destroy(parent);
                        }

                        JieGouRayline.dragList.Clear();
                        Case1(trans, gLType);
                        break;
                    case CabinetType.HOME_CUSTOMIZATION:
                        break;
                }

                Case2(trans, gLType, cabinetType, dlWay);
                CreateInputUI(trans, cabinetType, dlWay);

                break;
            // Drag-point level: here CreateInputUI runs before Case2, so the fields already exist
            // when their labels are first placed. Case1 also triggers DragPointMgr through
            // GetConerPoint0.
            case GLType.STROKE_RAY_INPUT_DRAGPOINT:
                CreateInputUI(trans, cabinetType, dlWay);
                switch (cabinetType)
                {
                    case CabinetType.HOME_DESIGN:
                        Case1(trans, gLType);
                        Case2(trans, gLType, cabinetType, dlWay);
                        break;
                    case CabinetType.HOME_CUSTOMIZATION:
                        break;
                }

                break;
        }

        GL.End();
    }


    /// <summary>
    /// Draws one bounding box around several objects, all measured in trans[0]'s local space. Only
    /// STROKE, STROKE_RAY and STROKE_RAY_INPUT emit lines; the drag-point level falls through and
    /// draws nothing, and no rays are cast for groups.
    /// </summary>
    public static void MStrokeCommbinaryCube(List<Transform> trans, DrawLineWay dlWay, Color m_color, CabinetType cabinetType = CabinetType.HOME_DESIGN, GLType gLType = GLType.STROKE_RAY_INPUT)
    {
        // Fewer than two transforms draws nothing; a single object goes through MStrokeCube
        // instead.
        if (trans.Count < 2)
        {
            return;
        }

        CreateLineMaterial();
        //从这里开始绘制  
        lineMaterial.SetPass(0);
        GL.MultMatrix(trans[0].localToWorldMatrix);
        GL.Begin(GL.LINES);
        // GL.Color sets the colour for following vertices, and no vertex is emitted between the
        // two calls, so the lines use m_color.
        GL.Color(ColorMgr.strokeColor);
        GL.Color(m_color);

        switch (gLType)
        {
            case GLType.STROKE:
                UnabelText();
                CaseCommbinary(trans, gLType);
                break;

            case GLType.STROKE_RAY:
                UnabelText();
                CaseCommbinary(trans, gLType);
                break;

            case GLType.STROKE_RAY_INPUT:
                CaseCommbinary(trans, gLType);
                break;
        }


        GL.End();
    }


    /// <summary>
    /// Removes every input field, the drag-button container and the drag-button list, leaving the
    /// next input-level draw to rebuild them.
    /// </summary>
    public static void UnabelText()
    {
        // Returns early when no fields exist, so in that state parent and JieGouRayline.dragList
        // are left untouched as well.
        if (InputList.Count == 0)
        {
            return;
        }

        for (var i = 0; i < InputList.Count; i++)
        {
            GameObject.Destroy(InputList[i].gameObject);
        }

        if (parent)
        {
            GameObject.Destroy(parent);
        }

        // The list is cleared here as well because destroying parent also destroys the buttons it
        // holds; DragPointMgr rebuilds them when it finds the list empty.
        JieGouRayline.dragList.Clear();
        InputList.Clear();
    }


    /// <summary>
    /// Emits the box edges from GetConerPoint0's eight corners: indices 0–3 form the top ring and
    /// 4–7 the bottom ring, in the same x/z order.
    /// </summary>
    static void Case1(Transform trans, GLType gLType)
    {
        List<Vector3> m_conerPoints = GetConerPoint0(trans, gLType);
        // Runs i from 0 to 6 for eight corners; a null transform gives an empty list and nothing
        // is drawn. The i < Count - 1 check below always holds inside this loop.
        for (int i = 0; i + 1 < m_conerPoints.Count; i++)
        {
            if (i < m_conerPoints.Count - 1)
            {
                GL.Vertex3(m_conerPoints[i].x, m_conerPoints[i].y, m_conerPoints[i].z);
                // The end point takes its y from point i, so each segment stays at the height of
                // its starting ring. At i = 3 this lands on point 0's position at the top height
                // instead of dropping to the bottom ring, giving no diagonal.
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                if (i < 4)
                {
                    GL.Vertex3(m_conerPoints[i].x, m_conerPoints[i].y, m_conerPoints[i].z);
                    GL.Vertex3(m_conerPoints[i + 4].x, m_conerPoints[i + 4].y, m_conerPoints[i + 4].z);
                }
            }

            // Closes the top ring from point 3 back to point 0; with i < 4 above, i = 0..3 also
            // draws the four vertical edges i to i+4.
            if (i == 2)
            {
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                GL.Vertex3(m_conerPoints[0].x, m_conerPoints[0].y, m_conerPoints[0].z);
            }

            // At i = 6 this closes the bottom ring from point 7 back to point 4, completing the
            // twelve box edges.
            if (i == m_conerPoints.Count - 2)
            {
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                GL.Vertex3(m_conerPoints[4].x, m_conerPoints[4].y, m_conerPoints[4].z);
            }
        }
    }

    /// <summary>
    /// Same edge pattern as Case1, fed by the combined bounds from GetCommbinaryConerPoint, so it
    /// expects eight corners in that same order.
    /// </summary>
    static void CaseCommbinary(List<Transform> trans, GLType gLType)
    {
        List<Vector3> m_conerPoints = GetCommbinaryConerPoint(trans, gLType);
        for (int i = 0; i + 1 < m_conerPoints.Count; i++)
        {
            if (i < m_conerPoints.Count - 1)
            {
                GL.Vertex3(m_conerPoints[i].x, m_conerPoints[i].y, m_conerPoints[i].z);
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                if (i < 4)
                {
                    GL.Vertex3(m_conerPoints[i].x, m_conerPoints[i].y, m_conerPoints[i].z);
                    GL.Vertex3(m_conerPoints[i + 4].x, m_conerPoints[i + 4].y, m_conerPoints[i + 4].z);
                }
            }

            if (i == 2)
            {
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                GL.Vertex3(m_conerPoints[0].x, m_conerPoints[0].y, m_conerPoints[0].z);
            }

            if (i == m_conerPoints.Count - 2)
            {
                GL.Vertex3(m_conerPoints[i + 1].x, m_conerPoints[i].y, m_conerPoints[i + 1].z);
                GL.Vertex3(m_conerPoints[4].x, m_conerPoints[4].y, m_conerPoints[4].z);
            }
        }
    }

    /// <summary>
    /// Casts up to six measuring rays from the anchor points of GetConerPoint1, draws each hit as a
    /// line with end ticks, records whether each slot hit and its distance, then shows a field only
    /// where a ray hit far enough away.
    /// </summary>
    static void Case2(Transform trans, GLType gLType, CabinetType cbType, DrawLineWay dlWay)
    {
        List<Vector3> m_conerPoints = GetConerPoint1(trans, gLType, cbType, dlWay);
        // An empty anchor list returns before any ray or field update.
        if (m_conerPoints.Count == 0)
        {
            return;
        }

        RaycastHit hit = new RaycastHit();

        // The anchors are local to trans and Physics.Raycast works in world space, so each is
        // transformed; index i here feeds the ray whose result is stored in slot i, except in the
        // Vertex layout below.
        Vector3 p6 = trans.TransformPoint(m_conerPoints[0]);
        Vector3 p7 = trans.TransformPoint(m_conerPoints[1]);
        Vector3 p8 = trans.TransformPoint(m_conerPoints[2]);
        Vector3 p9 = trans.TransformPoint(m_conerPoints[3]);
        Vector3 p10 = trans.TransformPoint(m_conerPoints[4]);
        Vector3 p11 = trans.TransformPoint(m_conerPoints[5]);


        // Multiplying by localScale.z before normalising keeps forward's direction when the z
        // scale is positive and flips F and B when it is negative.
        Vector3 F = (trans.forward * trans.localScale.z).normalized;
        Vector3 R = trans.right;

        Vector3 B = (-trans.forward * trans.localScale.z).normalized;
        Vector3 L = -trans.right;

        Vector3 U = trans.up;
        Vector3 D = -trans.up;

        // Slot i stays 0 and its distance 0 unless the ray for that slot hits; both arrays are
        // indexed like InputList.
        int[] rayStatusList = new int[6] { 0, 0, 0, 0, 0, 0 };
        float[] rayDistanceList = new float[6] { 0, 0, 0, 0, 0, 0 };
        // HOME_DESIGN rays only see colliders in this mask and only in the four horizontal
        // directions; slots 4 and 5 stay unset.
        int staticFZXMask = LyMgr.Mask_FZX;
        switch (cbType)
        {
            case CabinetType.HOME_DESIGN:
                if (Physics.Raycast(p6, F, out hit, float.PositiveInfinity, staticFZXMask))
                {
                    rayStatusList[0] = 1;
                    rayDistanceList[0] = GLlineAndIptxt(hit, p6, 0, trans, gLType);
                }

                if (Physics.Raycast(p7, R, out hit, float.PositiveInfinity, staticFZXMask))
                {
                    rayStatusList[1] = 1;
                    rayDistanceList[1] = GLlineAndIptxt(hit, p7, 1, trans, gLType);
                }

                if (Physics.Raycast(p8, B, out hit, float.PositiveInfinity, staticFZXMask))
                {
                    rayStatusList[2] = 1;
                    rayDistanceList[2] = GLlineAndIptxt(hit, p8, 2, trans, gLType);
                }

                if (Physics.Raycast(p9, L, out hit, float.PositiveInfinity, staticFZXMask))
                {
                    rayStatusList[3] = 1;
                    rayDistanceList[3] = GLlineAndIptxt(hit, p9, 3, trans, gLType);
                }

                break;

            // Customization rays take no layer mask except the downward Vertex ray.
            case CabinetType.HOME_CUSTOMIZATION:
                switch (dlWay)
                {
                    // Center layout starts the rays at face centres pulled 0.01 inside the box and
                    // casts slots 1 to 5; slot 0 is not cast here.
                    case DrawLineWay.Center:
                        if (Physics.Raycast(p7, R, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[1] = 1;
                            rayDistanceList[1] = GLlineAndIptxt(hit, p7, 1, trans, gLType);
                        }

                        if (Physics.Raycast(p8, B, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[2] = 1;
                            rayDistanceList[2] = GLlineAndIptxt(hit, p8, 2, trans, gLType);
                        }

                        if (Physics.Raycast(p9, L, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[3] = 1;
                            rayDistanceList[3] = GLlineAndIptxt(hit, p9, 3, trans, gLType);
                        }

                        if (Physics.Raycast(p10, U, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[4] = 1;
                            rayDistanceList[4] = GLlineAndIptxt(hit, p10, 4, trans, gLType);
                        }

                        if (Physics.Raycast(p11, D, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[5] = 1;
                            rayDistanceList[5] = GLlineAndIptxt(hit, p11, 5, trans, gLType);
                        }

                        break;
                    // Vertex layout: right, forward and up all start from the top front-right
                    // corner (anchor 0); forward is stored in slot 2, so it fills the field named
                    // "back".
                    case DrawLineWay.Vertex:
                        if (Physics.Raycast(p6, R, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[1] = 1;
                            rayDistanceList[1] = GLlineAndIptxt(hit, p6, 1, trans, gLType);
                        }

                        if (Physics.Raycast(p6, F, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[2] = 1;
                            rayDistanceList[2] = GLlineAndIptxt(hit, p6, 2, trans, gLType);
                        }

                        if (Physics.Raycast(p8, L, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[3] = 1;
                            rayDistanceList[3] = GLlineAndIptxt(hit, p8, 3, trans, gLType);
                        }


                        if (Physics.Raycast(p6, U, out hit, float.PositiveInfinity))
                        {
                            rayStatusList[4] = 1;
                            rayDistanceList[4] = GLlineAndIptxt(hit, p6, 4, trans, gLType);
                        }

                        // The downward ray only counts a hit on the layer named "FloorLayer" whose
                        // collider is also tagged "FLOOR"; any other hit leaves slot 5 unset.
                        int layerMask = 1 << LayerMask.NameToLayer("FloorLayer");
                        if (Physics.Raycast(p9, D, out hit, float.PositiveInfinity, layerMask)
                            && hit.collider.tag == "FLOOR")
                        {
                            rayStatusList[5] = 1;
                            rayDistanceList[5] = GLlineAndIptxt(hit, p9, 5, trans, gLType);
                        }

                        break;
                }

                break;
        }


        // Visibility is only managed while fields exist and no field is being edited; after
        // OnPointer switches to enter, fields keep their current state.
        if (InputList.Count != 0)
        {
            if (JieGouRayline.keyModel == JieGouRayline.KeyModel.canle)
            {
                for (var i = 0; i < rayStatusList.Length; i++)
                {
                    // Distances are in the 1000× units from UpdateInputLabelPos, so the cut-off is
                    // 0.2 world units: a hit 0.15 away gives 150 and hides its field. Non-input
                    // levels return float.MinValue and therefore always hide.
                    if (rayStatusList[i] == 1 && rayDistanceList[i] > 200)
                    {
                        if (!InputList[i].gameObject.activeSelf)
                        {
                            InputList[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (InputList[i].gameObject.activeSelf)
                        {
                            InputList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }


        // hit holds whatever the last Raycast call in the chosen branch wrote into it.
        MBtnCtr(trans, p7, hit, gLType);
    }

    /// <summary>
    /// Only the drag-point level hands the object to JieGouMgr for scaling and rotation each frame;
    /// other levels do nothing here.
    /// </summary>
    static void MBtnCtr(Transform transform, Vector3 p1, RaycastHit hit, GLType gLType)
    {
        if (gLType == GLType.STROKE_RAY_INPUT_DRAGPOINT)
        {
            JieGouMgr.ScaleMgr(transform, hit);
            JieGouMgr.mRoation(transform);
        }
    }

    /// <summary>
    /// Emits one measurement line plus a short tick at each end, all in trans's local space to
    /// match the matrix set by the caller, and returns the field value for input levels or
    /// float.MinValue otherwise.
    /// </summary>
    static float GLlineAndIptxt(RaycastHit hit, Vector3 vv, int id, Transform trans, GLType gLType)
    {
        // Both points go into local space because the GL matrix is trans.localToWorldMatrix; world
        // coordinates here would be transformed twice.
        Vector3 p0 = (trans).transform.InverseTransformPoint(vv);
        Vector3 p1 = (trans).transform.InverseTransformPoint(hit.point);


        // Start ticks are 0.2 local units tall, 0.1 above and below the ray origin.
        Vector3 endP0 = new Vector3(p0.x, p0.y + 0.1f, p0.z);
        Vector3 endP1 = new Vector3(p0.x, p0.y - 0.1f, p0.z);
        //对特殊情况进行排除针对天花:建模的天花板碰撞体和其网格大小不相匹配需要特殊处理

        Vector3 endP2;
        Vector3 endP3;

        // Any hit object whose name contains "roof" gets its end tick along local x instead of y.
        if (hit.collider.gameObject.name.Contains("roof"))
        {
            endP2 = new Vector3(p1.x + 0.1f, p1.y, p1.z);
            endP3 = new Vector3(p1.x - 0.1f, p1.y, p1.z);
        }
        else
        {
            endP2 = new Vector3(p1.x, p1.y + 0.1f, p1.z);
            endP3 = new Vector3(p1.x, p1.y - 0.1f, p1.z);
        }


        GL.Vertex3(p0.x, p0.y, p0.z);
        GL.Vertex3(p1.x, p1.y, p1.z);
        GL.Vertex3(endP0.x, endP0.y, endP0.z);
        GL.Vertex3(endP1.x, endP1.y, endP1.z);
        GL.Vertex3(endP2.x, endP2.y, endP2.z);
        GL.Vertex3(endP3.x, endP3.y, endP3.z);

        // float.MinValue marks "no value", which fails the > 200 check in Case2 and hides the
        // field.
        float a = float.MinValue;
        switch (gLType)
        {
            case GLType.STROKE:
                break;
            case GLType.STROKE_RAY:
                break;
            case GLType.STROKE_RAY_INPUT:
            case GLType.STROKE_RAY_INPUT_DRAGPOINT:
                a=UpdateInputLabelPos(p0, p1, id, trans);
                break;
        }

        return a;
    }


    /// <summary>
    /// Places field i at the screen position of the ray's midpoint and, while no field is being
    /// edited, writes the length there; returns the length times 1000 or float.MinValue.
    /// </summary>
    static float UpdateInputLabelPos(Vector3 vv, Vector3 hh, int i, Transform trans)
    {
        if (trans != null)
        {
            if (InputList.Count != 0)
            {
                if (i < InputList.Count)
                {
                    // vv and hh arrive in local space from GLlineAndIptxt, so they are turned back
                    // into world points for the camera projection and the distance.
                    Vector3 p0 = (trans).transform.TransformPoint(vv);
                    Vector3 p1 = (trans).transform.TransformPoint(hh);
                    GameObject obj = InputList[i].gameObject;


                    // Example: world points (0,0,0) and (1,0,0) give the midpoint (0.5,0,0), which
                    // Camera.main projects to screen pixels before ShareFunction.TurnToUGUI
                    // converts them for the field's localPosition.
                    Vector2 newP = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint((p0 + p1) / 2));


                    obj.transform.localPosition = newP;

                    // Only in canle mode is the text overwritten; in enter mode the user's typing
                    // is left alone and the method returns float.MinValue.
                    if (JieGouRayline.keyModel == JieGouRayline.KeyModel.canle)
                    {
                        float wordValue = Vector3.Distance(p0, p1);
                        // Example: a world distance of 0.7504 becomes 750.4 and is shown as "750",
                        // since "F0" formats with no decimals; the unrounded 750.4 is returned.
                        obj.GetComponent<InputField>().text = (wordValue * 1000).ToString("F0");

                        return wordValue*1000;
                    }
                }
            }
        }
        return float.MinValue;
    }

    /// <summary>
    /// Pressing on any distance field switches to enter mode, which stops UpdateInputLabelPos
    /// overwriting text and Case2 toggling fields.
    /// </summary>
    private static void OnPointer(BaseEventData data)
    {
        JieGouRayline.keyModel = JieGouRayline.KeyModel.enter;
    }

    /// <summary>
    /// Builds the six distance fields only when InputList is empty; later calls do nothing, even
    /// with a different cabinetType or dlWay.
    /// </summary>
    public static void CreateInputUI(Transform transformObj, CabinetType cabinetType, DrawLineWay dlWay)
    {
        if (InputList.Count == 0)
        {
            GameObject inputPrefab = Resources.Load<GameObject>("Prefabs/JieGou/myInputField");
            Resources.UnloadUnusedAssets();
            // The order of these names fixes the slot order used by Case2 and the ray index passed
            // to GLlineAndIptxt.
            string[] names = { "forward", "right", "back", "left", "up", "down" };
            for (int i = 0; i < names.Length; i++)
            {
                var obj = GameObject.Instantiate(inputPrefab);
                // Fields start at the parent's origin, hidden, until Case2 shows them and
                // UpdateInputLabelPos moves them.
                obj.transform.SetParent(CommonUtils.IsImportObj());
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(false);
                obj.name = names[i];

                var ip0 = obj.GetComponent<InputField>();
                // IntegerNumber restricts typing to whole numbers, matching the "F0" values
                // written by UpdateInputLabelPos.
                ip0.contentType = InputField.ContentType.IntegerNumber;
                InputList.Add(ip0);
                obj.AddComponent<InputFiledValue>();
                ShareFunction.EventSelf(obj, EventTriggerType.PointerDown, OnPointer);

                #region  输入框监听事件

                //输入框监听事件
                ip0.onEndEdit.AddListener((string o) =>
                {
                    // The lambda captures cabinetType and dlWay from the CreateInputUI call that
                    // built the fields, so edits always report those values. An edit that leaves
                    // the text equal to InputFiledValue.currValue is ignored; otherwise the text
                    // and the field name (its direction) go to JieGouRayline.InputValue.
                    str = obj.GetComponent<InputField>().text;
                    if (str == InputFiledValue.currValue)
                    {
                        return;
                    }

                    JieGouRayline.InputValue(str, obj.name, cabinetType, dlWay);
                });

                #endregion
            }
        }
    }


    /// <summary>
    /// Returns the eight box corners in trans's local space, top ring first (−x+z, +x+z, +x−z,
    /// −x−z) then bottom ring in the same order; a null transform gives an empty list.
    /// </summary>
    static List<Vector3> GetConerPoint0(Transform transform, GLType gLType)
    {
        List<Vector3> points = new List<Vector3>();


        if (transform)
        {
            Vector3 hitCenterPoint = Vector3.zero;
            Vector3 hitBoxSize;
            // With a MeshCollider the half size comes from the mesh bounds, otherwise from the
            // BoxCollider size; both are local sizes, while the centre comes from world-space
            // collider bounds and is converted below.
            if (transform.GetComponent<MeshCollider>())
            {
                hitCenterPoint = transform.GetComponent<MeshCollider>().bounds.center;
                hitBoxSize = transform.GetComponent<MeshFilter>().mesh.bounds.size / 2;
            }
            else
            {
                hitCenterPoint = transform.GetComponent<BoxCollider>().bounds.center;
                hitBoxSize = transform.GetComponent<BoxCollider>().size / 2;
            }


            // Converts the world bounds centre into trans's local space so it matches the local
            // half size and the GL matrix.
            hitCenterPoint = transform.InverseTransformPoint(hitCenterPoint);

            // Pushes the front and back faces 0.001 outward in z.
            float flowValue = 0.001f;

            // The top height is clamped to 0..2.4 local units; example: centre y 1.0 with half
            // height 1.5 gives 2.5, drawn at 2.4. The bottom ring is not clamped.
            Vector3 v0 = new Vector3(hitCenterPoint.x - hitBoxSize.x,
                Mathf.Clamp(hitCenterPoint.y + hitBoxSize.y, 0, 2.4f), hitCenterPoint.z + hitBoxSize.z + flowValue);
            Vector3 v1 = new Vector3(hitCenterPoint.x + hitBoxSize.x,
                Mathf.Clamp(hitCenterPoint.y + hitBoxSize.y, 0, 2.4f), hitCenterPoint.z + hitBoxSize.z + flowValue);
            Vector3 v2 = new Vector3(hitCenterPoint.x + hitBoxSize.x,
                Mathf.Clamp(hitCenterPoint.y + hitBoxSize.y, 0, 2.4f), hitCenterPoint.z - hitBoxSize.z - flowValue);
            Vector3 v3 = new Vector3(hitCenterPoint.x - hitBoxSize.x,
                Mathf.Clamp(hitCenterPoint.y + hitBoxSize.y, 0, 2.4f), hitCenterPoint.z - hitBoxSize.z - flowValue);

            Vector3 v6 = new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y - hitBoxSize.y,
                hitCenterPoint.z + hitBoxSize.z + flowValue);
            Vector3 v7 = new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y - hitBoxSize.y,
                hitCenterPoint.z + hitBoxSize.z + flowValue);
            Vector3 v8 = new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y - hitBoxSize.y,
                hitCenterPoint.z - hitBoxSize.z - flowValue);
            Vector3 v9 = new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y - hitBoxSize.y,
                hitCenterPoint.z - hitBoxSize.z - flowValue);


            points.Add(v0);
            points.Add(v1);
            points.Add(v2);
            points.Add(v3);
            points.Add(v6);
            points.Add(v7);
            points.Add(v8);
            points.Add(v9);


            // Creating or positioning the drag buttons is a side effect of fetching the corners at
            // the drag-point level.
            if (gLType == GLType.STROKE_RAY_INPUT_DRAGPOINT)
            {
                DragPointMgr(transform);
            }
        }

        return points;
    }

    /// <summary>
    /// Returns the eight corners, in GetConerPoint0's order, of one box covering all the given
    /// objects in trans[0]'s local space. Each object needs both a MeshCollider (for its centre)
    /// and a BoxCollider (for its half size).
    /// </summary>
    static List<Vector3> GetCommbinaryConerPoint(List<Transform> transformlist, GLType gLType)
    {
        List<Vector3> points = new List<Vector3>();
        // min and max start at the origin, so the box always contains trans[0]'s local origin;
        // min.y is never updated, so the bottom always sits at y = 0.
        Vector3 min = new Vector3(0, 0, 0);
        Vector3 max = new Vector3(0, 0, 0);

        for (int i = 0; i < transformlist.Count; i++)
        {
            Vector3 hitCenterPoint = transformlist[i].GetComponent<MeshCollider>().bounds.center;
            Vector3 hitBoxSize = transformlist[i].GetComponent<BoxCollider>().size / 2;

            // Every centre is converted into trans[0]'s space, while each BoxCollider size is used
            // as-is in its own object's local units.
            hitCenterPoint = transformlist[0].InverseTransformPoint(hitCenterPoint);

            float minx = hitCenterPoint.x - hitBoxSize.x;
            float minz = hitCenterPoint.z - hitBoxSize.z;

            float maxx = hitCenterPoint.x + hitBoxSize.x;
            float maxy = hitCenterPoint.y + hitBoxSize.y;
            float maxz = hitCenterPoint.z + hitBoxSize.z;

            if (minx < min.x)
            {
                min.x = minx;
            }

            if (minz < min.z)
            {
                min.z = minz;
            }


            if (maxx > max.x)
            {
                max.x = maxx;
            }

            if (maxy > max.y)
            {
                max.y = maxy;
            }

            if (maxz > max.z)
            {
                max.z = maxz;
            }
        }

        // Example: centres (0.5,0.4,0) and (2,0.4,0), each with half size (0.5,0.4,0.3), give min
        // (0,0,−0.3) and max (2.5,0.8,0.3), so the centre is (1.25,0.4,0) and the half size
        // (1.25,0.4,0.3).
        Vector3 center = (min + max) / 2;
        Vector3 ViaHalfSize = (max - min) / 2;

        Vector3 v0 = new Vector3(center.x - ViaHalfSize.x, center.y + ViaHalfSize.y, center.z + ViaHalfSize.z);
        Vector3 v1 = new Vector3(center.x + ViaHalfSize.x, center.y + ViaHalfSize.y, center.z + ViaHalfSize.z);
        Vector3 v2 = new Vector3(center.x + ViaHalfSize.x, center.y + ViaHalfSize.y, center.z - ViaHalfSize.z);
        Vector3 v3 = new Vector3(center.x - ViaHalfSize.x, center.y + ViaHalfSize.y, center.z - ViaHalfSize.z);


        Vector3 v6 = new Vector3(center.x - ViaHalfSize.x, center.y - ViaHalfSize.y, center.z + ViaHalfSize.z);
        Vector3 v7 = new Vector3(center.x + ViaHalfSize.x, center.y - ViaHalfSize.y, center.z + ViaHalfSize.z);
        Vector3 v8 = new Vector3(center.x + ViaHalfSize.x, center.y - ViaHalfSize.y, center.z - ViaHalfSize.z);
        Vector3 v9 = new Vector3(center.x - ViaHalfSize.x, center.y - ViaHalfSize.y, center.z - ViaHalfSize.z);

        points.Add(v0);
        points.Add(v1);
        points.Add(v2);
        points.Add(v3);
        points.Add(v6);
        points.Add(v7);
        points.Add(v8);
        points.Add(v9);

        return points;
    }

    /// <summary>
    /// Computes the same combined bounds as GetCommbinaryConerPoint and returns only their centre,
    /// in trans[0]'s local space.
    /// </summary>
    public static Vector3 GetCommbinaryConer(List<Transform> transformlist)
    {
        Vector3 min = new Vector3(0, 0, 0);
        Vector3 max = new Vector3(0, 0, 0);

        for (int i = 0; i < transformlist.Count; i++)
        {
            Vector3 hitCenterPoint = transformlist[i].GetComponent<MeshCollider>().bounds.center;
            Vector3 hitBoxSize = transformlist[i].GetComponent<BoxCollider>().size / 2;

            hitCenterPoint = transformlist[0].InverseTransformPoint(hitCenterPoint);

            float minx = hitCenterPoint.x - hitBoxSize.x;
            float minz = hitCenterPoint.z - hitBoxSize.z;

            float maxx = hitCenterPoint.x + hitBoxSize.x;
            float maxy = hitCenterPoint.y + hitBoxSize.y;
            float maxz = hitCenterPoint.z + hitBoxSize.z;

            if (minx < min.x)
            {
                min.x = minx;
            }

            if (minz < min.z)
            {
                min.z = minz;
            }


            if (maxx > max.x)
            {
                max.x = maxx;
            }

            if (maxy > max.y)
            {
                max.y = maxy;
            }

            if (maxz > max.z)
            {
                max.z = maxz;
            }
        }

        return (min + max) / 2;
    }

    /// <summary>
    /// Returns six ray anchors in trans's local space, read by Case2 as indices 0–5 for the layout
    /// given by cbType and dlWay.
    /// </summary>
    static List<Vector3> GetConerPoint1(Transform trans, GLType gLType, CabinetType cbType, DrawLineWay dlWay)
    {
        List<Vector3> points = new List<Vector3>();
        Vector3 hitCenterPoint = trans.GetComponent<BoxCollider>().bounds.center;
        Vector3 hitBoxSize = trans.GetComponent<BoxCollider>().size / 2;

        if (trans)
        {
            hitCenterPoint = trans.InverseTransformPoint(hitCenterPoint);

            switch (cbType)
            {
                // HOME_DESIGN anchors are the four side-face centres at the box's mid height:
                // front (+z), right (+x), back (−z), left (−x).
                case CabinetType.HOME_DESIGN:
                    points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y, hitCenterPoint.z + hitBoxSize.z
                    )); //面
                    points.Add(new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y,
                        hitCenterPoint.z
                    )); //线
                    points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y, hitCenterPoint.z - hitBoxSize.z
                    ));
                    points.Add(new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y
                        , hitCenterPoint.z));
                    // Zero entries pad the list to six because Case2 transforms indices 0 to 5
                    // unconditionally.
                    points.Add(Vector3.zero);
                    points.Add(Vector3.zero);
                    break;
                case CabinetType.HOME_CUSTOMIZATION:
                    switch (dlWay)
                    {
                        case DrawLineWay.Center:
                            // Centre layout: all six face centres, each moved 0.01 back inside the
                            // box, in slot order front, right, back, left, top, bottom.
                            points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y,
                                hitCenterPoint.z + hitBoxSize.z - 0.01f)); //面
                            points.Add(new Vector3(hitCenterPoint.x + hitBoxSize.x - 0.01f, hitCenterPoint.y,
                                hitCenterPoint.z)); //线
                            points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y,
                                hitCenterPoint.z - hitBoxSize.z + 0.01f));
                            points.Add(new Vector3(hitCenterPoint.x - hitBoxSize.x + 0.01f, hitCenterPoint.y,
                                hitCenterPoint.z));
                            points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y + hitBoxSize.y - 0.01f,
                                hitCenterPoint.z));
                            points.Add(new Vector3(hitCenterPoint.x, hitCenterPoint.y - hitBoxSize.y + 0.01f,
                                hitCenterPoint.z));
                            break;
                        case DrawLineWay.Vertex:

                            // Vertex layout: corners (+x+y+z), (+x+y−z), (−x+y+z) and (+x−y+z),
                            // padded with two zeros; Case2 uses only anchors 0, 2 and 3 from this
                            // layout.
                            points.Add(new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                                hitCenterPoint.z + hitBoxSize.z)); //面
                            points.Add(new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                                hitCenterPoint.z - hitBoxSize.z)); //线
                            points.Add(new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                                hitCenterPoint.z + hitBoxSize.z));
                            points.Add(new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y - hitBoxSize.y,
                                hitCenterPoint.z + hitBoxSize.z));
                            points.Add(Vector3.zero);
                            points.Add(Vector3.zero);
                            break;
                    }
                    break;
            }
        }

        return points;
    }

    /// <summary>
    /// Combined-bounds version of GetConerPoint1 covering x and z only: min.y and max.y stay 0, so
    /// every anchor has y = 0 apart from the ±0.01 offsets of the Centre layout's top and bottom
    /// anchors.
    /// </summary>
    static List<Vector3> GetCommbinaryConerPoint1(List<Transform> trans, GLType gLType, CabinetType cbType,
        DrawLineWay dlWay)
    {
        List<Vector3> points = new List<Vector3>();
        Vector3 min = new Vector3(0, 0, 0);
        Vector3 max = new Vector3(0, 0, 0);
        // Like the other combined-bounds loops, the range always includes trans[0]'s local origin
        // because min and max start at zero.
        for (int i = 0; i < trans.Count; i++)
        {
            Vector3 hitCenterPoint = trans[i].GetComponent<MeshCollider>().bounds.center;
            Vector3 hitBoxSize = trans[i].GetComponent<BoxCollider>().size / 2;

            hitCenterPoint = trans[0].InverseTransformPoint(hitCenterPoint);

            float minx = hitCenterPoint.x - hitBoxSize.x;
            float minz = hitCenterPoint.z - hitBoxSize.z;

            float maxx = hitCenterPoint.x + hitBoxSize.x;
            float maxz = hitCenterPoint.z + hitBoxSize.z;

            if (minx < min.x)
            {
                min.x = minx;
            }

            if (minz < min.z)
            {
                min.z = minz;
            }

            if (maxx > max.x)
            {
                max.x = maxx;
            }

            if (maxz > max.z)
            {
                max.z = maxz;
            }
        }

        Vector3 center = (min + max) / 2;
        Vector3 ViaHalfSize = (max - min) / 2;

        // The six-anchor set is appended once per non-null transform, so the list holds six
        // identical entries per live transform, in the same order as GetConerPoint1.
        for (int i = 0; i < trans.Count; i++)
        {
            if (trans[i])
            {
                switch (cbType)
                {
                    case CabinetType.HOME_DESIGN:
                        points.Add(new Vector3(center.x, center.y, center.z + ViaHalfSize.z
                        )); //面
                        points.Add(new Vector3(center.x + ViaHalfSize.x, center.y,
                            center.z
                        )); //线
                        points.Add(new Vector3(center.x, center.y, center.z - ViaHalfSize.z
                        ));
                        points.Add(new Vector3(center.x - ViaHalfSize.x, center.y
                            , center.z));
                        points.Add(Vector3.zero);
                        points.Add(Vector3.zero);
                        break;
                    case CabinetType.HOME_CUSTOMIZATION:
                        switch (dlWay)
                        {
                            case DrawLineWay.Center:

                                points.Add(new Vector3(center.x, center.y,
                                    center.z + ViaHalfSize.z - 0.01f)); //面
                                points.Add(new Vector3(center.x + ViaHalfSize.x - 0.01f, center.y,
                                    center.z)); //线
                                points.Add(new Vector3(center.x, center.y,
                                    center.z - ViaHalfSize.z + 0.01f));
                                points.Add(new Vector3(center.x - ViaHalfSize.x + 0.01f, center.y,
                                    center.z));
                                points.Add(new Vector3(center.x, center.y + ViaHalfSize.y - 0.01f,
                                    center.z));
                                points.Add(new Vector3(center.x, center.y - ViaHalfSize.y + 0.01f,
                                    center.z));
                                break;
                            case DrawLineWay.Vertex:
                                points.Add(new Vector3(center.x + ViaHalfSize.x, center.y + ViaHalfSize.y,
                                    center.z + ViaHalfSize.z)); //面
                                points.Add(new Vector3(center.x + ViaHalfSize.x, center.y + ViaHalfSize.y,
                                    center.z - ViaHalfSize.z)); //线
                                points.Add(new Vector3(center.x - ViaHalfSize.x, center.y + ViaHalfSize.y,
                                    center.z + ViaHalfSize.z));
                                points.Add(new Vector3(center.x + ViaHalfSize.x, center.y - ViaHalfSize.y,
                                    center.z + ViaHalfSize.z));
                                points.Add(Vector3.zero);
                                points.Add(Vector3.zero);
                                break;
                        }

                        break;
                }
            }
        }

        return points;
    }

    /// <summary>
    /// Builds the line material once and keeps it: the built-in colored shader with alpha blending,
    /// no face culling and no depth writes. HideAndDontSave keeps it out of the hierarchy and out
    /// of scene saving.
    /// </summary>
    static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }

    /// <summary>
    /// Keeps eight UI drag buttons on the top rectangle of the object's box. The first call with an
    /// empty list only creates them; each later call projects the eight points to the screen and
    /// turns each button.
    /// </summary>
    static void DragPointMgr(Transform transform)
    {
        if (JieGouRayline.dragList.Count == 0)
        {
            GameObject dragBtn = Resources.Load<GameObject>("JieGou/dragBtn");
            Resources.UnloadUnusedAssets();

            // The container is reused when it still exists and is made the canvas's first child,
            // so it renders behind its later siblings.
            if (!parent)
            {
                parent = new GameObject("JieGou");
                parent.transform.SetParent(CommonUtils.SetCanvas());
                parent.transform.localPosition = Vector3.zero;
                parent.transform.localScale = Vector3.one;
                parent.transform.SetSiblingIndex(0);
            }

            // Buttons are named "0" to "7", matching their index in dragList and in the point
            // order below.
            for (int i = 0; i < 8; i++)
            {
                GameObject obj = GameObject.Instantiate(dragBtn);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.SetParent(parent.transform);
                obj.transform.localScale = Vector3.one;
                JieGouRayline.dragList.Add(obj);
                obj.name = i.ToString();
            }

            // Newly created buttons are not placed until the next call, which takes the else
            // branch.
            return;
        }
        else
        {
            // Uses the BoxCollider's local centre, not world bounds, since the points go through
            // TransformPoint below; all eight points lie at the top face height.
            Vector3 hitCenterPoint = transform.GetComponent<BoxCollider>().center;
            Vector3 hitBoxSize = transform.GetComponent<BoxCollider>().size / 2;

            List<Vector3> p_list = new List<Vector3>();
            // Order runs around the top rectangle: −x+z corner, +z edge middle, +x+z corner, +x
            // side middle, +x−z corner, −z edge middle, −x−z corner, −x side middle. This requires
            // at least eight entries in dragList.
            Vector3 leftupEndPos = new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z + hitBoxSize.z);
            Vector3 upEndPos = new Vector3(hitCenterPoint.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z + hitBoxSize.z);
            Vector3 rightupEndPos = new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z + hitBoxSize.z);

            Vector3 rightEndPos = new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z);

            Vector3 rightdownEndPos = new Vector3(hitCenterPoint.x + hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z - hitBoxSize.z);
            Vector3 downEndPos = new Vector3(hitCenterPoint.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z - hitBoxSize.z);
            Vector3 leftdownEndPos = new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z - hitBoxSize.z);
            Vector3 leftdEndPos = new Vector3(hitCenterPoint.x - hitBoxSize.x, hitCenterPoint.y + hitBoxSize.y,
                hitCenterPoint.z);

            p_list.Add(leftupEndPos);
            p_list.Add(upEndPos);
            p_list.Add(rightupEndPos);
            p_list.Add(rightEndPos);
            p_list.Add(rightdownEndPos);
            p_list.Add(downEndPos);
            p_list.Add(leftdownEndPos);
            p_list.Add(leftdEndPos);


            // Vector3.Angle is unsigned (0 to 180), so MSetEur uses the object's y rotation to
            // choose the sign.
            float directionValue = Vector3.Angle(transform.right, Vector3.right);
            for (int i = 0; i < p_list.Count; i++)
            {
                if (JieGouRayline.dragList == null)
                {
                    return;
                }

                GameObject obj = JieGouRayline.dragList[i];
                Vector3 worldpos = transform.TransformPoint(p_list[i]);
                Vector2 screenPoint = Camera.main.WorldToScreenPoint(worldpos);
                obj.transform.localPosition = ShareFunction.TurnToUGUI(screenPoint);

                // Each button gets a base screen angle for its spot (corners and sides facing
                // outward), adjusted by the object's yaw.
                switch (i)
                {
                    case 0:
                        MSetEur(obj, 90, directionValue, transform);
                        break;
                    case 1:
                        MSetEur(obj, 0, directionValue, transform);
                        break;
                    case 2:
                        MSetEur(obj, 0, directionValue, transform);
                        break;
                    case 3:
                        MSetEur(obj, -90, directionValue, transform);
                        break;
                    case 4:
                        MSetEur(obj, -90, directionValue, transform);
                        break;
                    case 5:
                        MSetEur(obj, -180, directionValue, transform);
                        break;
                    case 6:
                        MSetEur(obj, 180, directionValue, transform);
                        break;
                    case 7:
                        MSetEur(obj, 90, directionValue, transform);
                        break;
                    default:
                        break;
                }


                obj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets only the button's screen z rotation: value0 is the base angle and value1 the unsigned
    /// yaw from DragPointMgr.
    /// </summary>
    static void MSetEur(GameObject transform, float value0, float value1, Transform trans)
    {
        // Example: base 90 and an angle of 30 give z = 60 when trans's local y rotation is 30, and
        // z = 120 when it is 330.
        if (trans.localEulerAngles.y > 180)
        {
            transform.transform.eulerAngles = new Vector3(0, 0, value0 + value1);
        }
        else
        {
            transform.transform.eulerAngles = new Vector3(0, 0, value0 - value1);
        }
    }

    /// <summary>
    /// Creates a button from pre under parent, named "rotation" and carrying JieGouDragPointMgr.
    /// </summary>
    static void MCreateRoationBtn(GameObject parent, GameObject pre)
    {
        GameObject gameObj = GameObject.Instantiate(pre);
        gameObj.transform.SetParent(parent.transform);
        // The offset adds 100 units in x to the parent's own localPosition value, expressed in the
        // parent's local space.
        gameObj.transform.localPosition = parent.transform.localPosition + new Vector3(100, 0, 0);
        gameObj.transform.localScale = Vector3.one;
        gameObj.name = "rotation";
        gameObj.AddComponent<JieGouDragPointMgr>();
    }


    /// <summary>
    /// 删除输入框列表
    /// </summary>
    public static void Destroy()
    {
        // Unlike UnabelText this leaves parent and the drag buttons alone; with InputList empty
        // afterwards, the next CreateInputUI call builds fresh fields.
        for (int i = 0; i < InputList.Count; i++)
        {
            if (InputList[i])
            {
                GameObject.Destroy(InputList[i].gameObject);
            }
        }

        InputList.Clear();
    }

    /// <summary>
    /// 展示开关
    /// </summary>
    /// <param name="bl"></param>
    public static void Display(bool bl)
    {
        // Toggles the fields, the drag buttons and their container together; while in canle mode,
        // the next Case2 run can show or hide fields again based on the ray results.
        for (int i = 0; i < InputList.Count; i++)
        {
            if (InputList[i])
            {
                InputList[i].gameObject.SetActive(bl);
            }
        }

        //隐藏拖拽点
        for (int i = 0; i < JieGouRayline.dragList.Count; i++)
        {
            if (JieGouRayline.dragList[i])
            {
                JieGouRayline.dragList[i].SetActive(bl);
            }
        }

        if (parent)
        {
            parent.SetActive(bl);
        }
    }
}
