/*
 * Central hub for placement-bound checks and panel visibility, reached through the lazily built
 * Instane singleton. The first read of Instane creates the object and subscribes its private Bound
 * and VisibleCtr to the static BoundEvent and VisiEvent, so mVisibleCtr reaches VisibleCtr only
 * after Instane has been read once. mBound calls Bound directly, and mAttach returns whatever the
 * BaseEvent handler returns. BoundList holds boundary-line objects until CleanData destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void BoundPointDelegateEvent(GameObject obj, MEventType.EventType type);
public class MBaseEvent
{
    private float doorWindth;
    public float DoorWindth
    {
        get
        {
            return doorWindth;
        }
        set
        {
            doorWindth = value;
        }
    }
    public float distance;
    public static event MBaseDelegateEvent BaseEvent;
    public static event BoundPointDelegateEvent BoundEvent;
    public static event UnVisibleEvent VisiEvent;
    int cubeID;
    GameObject cubeObj;
    public List<GameObject> BoundList = new List<GameObject>();
    public int CubeID
    {
        get
        {
            return cubeID;
        }
        set
        {
            cubeID = value;
        }
    }
    public GameObject CubeObj
    {
        get
        {
            return cubeObj;
        }
        set
        {
            cubeObj = value;
        }
    }
    public static MBaseEvent Instane
    {
        get
        {
            // The null check makes creation and both event subscriptions happen once, so no
            // handler is added twice.
            if (instane == null)
            {
                instane = new MBaseEvent();
                BoundEvent += instane.Bound;
                VisiEvent += instane.VisibleCtr;
            }
            return instane;
        }
    }
    private static MBaseEvent instane = null;

    public bool mAttach(Object sender, MEventType.EventType type, Vector3 mousePosi)
    {
        return BaseEvent(type, sender, mousePosi);
    }

    /// <summary>
    /// 获取范围值
    /// </summary>
    public void mBound(GameObject obj, MEventType.EventType type)
    {
        Bound(obj, type);
    }
    /// <summary>
    /// 栏目显隐
    /// </summary>
    public void mVisibleCtr(MEventType.EngineType type, bool bl)
    {
        VisiEvent?.Invoke(type, bl);
    }



    //清除范围线
    public void CleanData()
    {
        foreach (var item in BoundList)
        {
            // Clearing after the loop, not inside it, avoids changing the list while it is being
            // enumerated.
            Object.Destroy(item);
        }
        BoundList.Clear();
    }

    public void ScaleCtr(GameObject obj, Vector3 defaultSize)
    {
        float scal = 0;
        // The z scale is the wall width divided by the collider depth, plus half the wall width:
        // with wallWidth 0.2 and size.z 0.1 it is 2 + 0.1 = 2.1; x and y come straight from
        // defaultSize.
        scal = DHConfig.wallWidth / obj.GetComponent<BoxCollider>().size.z;
        obj.transform.localScale = new Vector3(defaultSize.x, defaultSize.y, scal + DHConfig.wallWidth / 2);

    }

    void Bound(GameObject obj, MEventType.EventType type)
    {
        // Only NUM_TWO has an action; NUM_FOUR, NUM_SIX and any other value leave the scene
        // unchanged.
        switch (type)
        {
            case MEventType.EventType.NUM_TWO:
                DragRectMgr.GetTwoBoundPos(obj);
                break;
            case MEventType.EventType.NUM_FOUR:
            case MEventType.EventType.NUM_SIX:
                break;
        }
    }

    void VisibleCtr(MEventType.EngineType type, bool bl)
    {
        // Outside Free view the request is ignored. In Free view, NONE applies bl to ray lines,
        // holes and the cube outline, while JIEGOU and HOLE each show one group and force the
        // other off; DOOR_WINDOW has no case.
        if (EnumList.viewMode == EnumList.ViewType.Free)
        {
            switch (type)
            {
                case MEventType.EngineType.NONE:
                    JieGouRayline.InitMgr(bl);
                    JieGouAddHole.VisibleCtr(bl);
                    if (cubeObj && cubeObj.GetComponent<OpenGLOutLine>())
                        cubeObj.GetComponent<OpenGLOutLine>().enabled = bl;

                    break;
                case MEventType.EngineType.JIEGOU:
                    JieGouRayline.InitMgr(bl);
                    JieGouAddHole.VisibleCtr(false);
                    break;
                case MEventType.EngineType.HOLE:
                    JieGouAddHole.VisibleCtr(bl);
                    JieGouRayline.InitMgr(false);
                    break;
            }
        }
    }

    void InitMgr()
    {
        JieGouRayline.InitMgr(false);
        JieGouAddHole.VisibleCtr(false);

        if (cubeObj && cubeObj.GetComponent<OpenGLOutLine>())
            cubeObj.GetComponent<OpenGLOutLine>().enabled = false;
    }

}
