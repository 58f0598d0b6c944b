using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BRAMENIA
{
    /// <summary>
    /// Holds the shader graph being worked on and turns graphs to and from the text kept in
    /// BocsCyclesGraphBase._nodes. The text has one entry a line:
    /// "node type" starts a node, "slot name value" adds a slot to it (no value: an output), and
    /// "link n name" after an output slot links it to the slot called name of node n (its index).
    /// </summary>
    public static class BocsCyclesNodeManager
    {
        public static List<BocsNodeBase> _nodes = new List<BocsNodeBase>();

        /// <summary>
        /// The loaded graph as text.
        /// </summary>
        public static string SaveGraph()
        {
            return SaveGraph(_nodes);
        }

        /// <summary>
        /// Any node list as graph text; a link to a slot outside the list is left out.
        /// </summary>
        public static string SaveGraph(List<BocsNodeBase> nodes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (BocsNodeBase node in nodes)
            {
                sb.Append("node ").Append(node._nodeName).Append('\n');
                foreach (BocsSlotBase slot in node._slots)
                {
                    sb.Append("slot ").Append(slot._slotName);
                    if (!string.IsNullOrEmpty(slot._value))
                    {
                        sb.Append(' ').Append(slot._value);
                    }
                    sb.Append('\n');
                    foreach (BocsSlotBase outslot in slot._outputSlots)
                    {
                        int n = nodes.FindIndex(o => o._slots.Contains(outslot));
                        if (n >= 0)
                        {
                            sb.Append("link ").Append(n).Append(' ').Append(outslot._slotName).Append('\n');
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces the loaded graph with the one in the text; null or empty loads an empty graph.
        /// Links are joined after all nodes are read, so they may point forward.
        /// </summary>
        public static void LoadGraph(string graph)
        {
            _nodes = new List<BocsNodeBase>();
            if (string.IsNullOrEmpty(graph))
            {
                return;
            }

            List<Tuple<BocsSlotBase, int, string>> links = new List<Tuple<BocsSlotBase, int, string>>();
            BocsNodeBase node = null;
            BocsSlotBase slot = null;
            foreach (string line in graph.Split('\n'))
            {
                string[] parts = line.Split(new char[] { ' ' }, 3);
                if (parts[0] == "node" && parts.Length > 1)
                {
                    node = new BocsNodeBase(parts[1]);
                    _nodes.Add(node);
                }
                else if (parts[0] == "slot" && parts.Length > 1 && node != null)
                {
                    slot = node.AddSlot(parts[1], parts.Length > 2 ? parts[2] : "");
                }
                else if (parts[0] == "link" && parts.Length > 2 && slot != null)
                {
                    links.Add(Tuple.Create(slot, int.Parse(parts[1]), parts[2]));
                }
            }

            foreach (Tuple<BocsSlotBase, int, string> link in links)
            {
                BocsSlotBase input = link.Item2 < _nodes.Count ? _nodes[link.Item2].GetSlot(link.Item3) : null;
                if (input != null)
                {
                    link.Item1.Connect(input);
                }
            }
        }

        /// <summary>
        /// A colour as the renderer reads it, "r g b".
        /// </summary>
        public static string ColorToString(Color c)
        {
            return c.r + " " + c.g + " " + c.b;
        }

        /// <summary>
        /// Index in _nodes of the node that owns the slot, or -1.
        /// </summary>
        public static int FindNodeFromSlot(BocsSlotBase slot)
        {
            return _nodes.FindIndex(n => n._slots.Contains(slot));
        }
    }
}
