/*
 * Sets up a tool rig. Awake attaches the Ytool and Rtool behaviours to their assigned objects and
 * registers the manager, Target, Back and Bar transforms with OperateTool under their tool types.
 * Start then sends code -1 to GameCtr for Back and Bar. Unity runs every Awake before any Start,
 * so all registrations exist before those calls.
 */
using UnityEngine;

namespace GameTool
{
    public class GameToolMgr : MonoBehaviour
    {
        //Y轴旋转，X轴翻转
        public GameObject Ytool;

        //移动，缩放
        public GameObject Rtool;

        //地板背面,0层这块同样也会变色
        public GameObject Back;

        //地板侧面,0层这块同样也会变色
        public GameObject Bar;

        //标记
        public GameObject Target;

        private void Awake()
        {
            Ytool.AddComponent<Ytool>();
            Rtool.AddComponent<Rtool>();
            OperateTool.AddDispatch(transform, new LisbaryData { toolType = OperateTool.ToolType.None, InitColor = new Color32(0, 0, 0, 0) });
            OperateTool.AddDispatch(Target.transform, new LisbaryData { toolType = OperateTool.ToolType.Target, InitColor = new Color32(0, 0, 0, 0) });
            OperateTool.AddDispatch(Back.transform, new LisbaryData { toolType = OperateTool.ToolType.Back, InitColor = new Color32(0, 0, 0, 0) });
            // Bar is the only one registered with a visible initial colour (alpha 200); the others
            // use fully transparent black.
            OperateTool.AddDispatch(Bar.transform, new LisbaryData { toolType = OperateTool.ToolType.Bar, InitColor = new Color32(09, 255, 0, 200) });
        }

        private void Start()
        {
            OperateTool.GameCtr(Back.transform, -1);
            OperateTool.GameCtr(Bar.transform, -1);
        }
    }
}
