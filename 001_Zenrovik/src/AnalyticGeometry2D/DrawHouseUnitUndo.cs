/*
 * Snapshots the edge dictionary of a DrawHouseUnit as an undo step and restores it on request. The
 * constructor copies the unit's current edges and also records the command manager's current
 * command. Revoke hands control to a chained earlier snapshot when one exists; otherwise it calls
 * the recorded command's Recovery, and it does nothing when neither is set. Recovery deletes every
 * edge the unit now holds, re-adds the stored edges and recalculates the house. Forward does
 * nothing.
 */
using System.Collections.Generic;

namespace AnalyticGeometry2D
{
    public class DrawHouseUnitUndo: Cloneable<Point>, BaseCommand
    {
        private DrawHouseUnit _parentCtrl;
        private DrawHouseUnitUndo _prevState;
        private BaseCommand prevCommand;  //上一个命令 CollectCommandManager.CurNode.Value;
        private Dictionary<Edge, Edge> allEdges = new Dictionary<Edge, Edge>();  //该命令之后存储墙体

        public DrawHouseUnitUndo(DrawHouseUnit unit, DrawHouseUnitUndo prevState = null)
        {
            _prevState = prevState;
            if (CollectCommandManager.linkedListCommand.Count > 0 && CollectCommandManager.CurNode != null)
            {
                prevCommand = CollectCommandManager.CurNode.Value;
            }

            // The dictionary is new, but its keys and values are the same Edge objects the unit
            // holds, and duplicate keys are skipped.
            foreach (var pair in unit.allEdges)
            {
                if (!allEdges.ContainsKey(pair.Key))
                {
                    allEdges.Add(pair.Key, pair.Value);
                }
            }
            _parentCtrl = unit;
        }

        public void Forward()
        {
            return;
        }

        public void Revoke()
        {
            if (prevCommand != null && _prevState == null)
            {
                prevCommand.Recovery();
                return;
            }
            else if (_prevState != null)
            {
                _prevState.Recovery();
            }
        }

        /// <summary>
        /// 要回退到的状态 之前的模型都删掉 然后创建allEdges中的墙
        /// </summary>
        public void Recovery()
        {
            List<Edge> pos = new List<Edge>();
            
            foreach (var pair in _parentCtrl.allEdges)
            {
                pos.Add(pair.Key);
            }
            
            _parentCtrl.DelWall(pos, false);

            List<DHEdge> listEdge = new List<DHEdge>();
            foreach (var pair in allEdges)
            {
                // The cast throws InvalidCastException if any stored key is a plain Edge rather
                // than a DHEdge.
                listEdge.Add((DHEdge)pair.Key);
            }
            
            _parentCtrl.AddNonCrossEdges(listEdge);
            _parentCtrl.CalcHouse();
            if (EnumList.viewMode != EnumList.ViewType.TwoD)
            {
                ViewState.OnViewState(EnumList.ViewType.TwoD);
            }
        }
    }
}
