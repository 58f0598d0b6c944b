using System.Collections.Generic;

namespace BRAMENIA
{
    /// <summary>
    /// One node of a shader graph: the renderer's node type ("principled_bsdf", "emission",
    /// "background", "image_texture", ...) and its slots. The node named "output" is the graph's
    /// end; it writes no element of its own.
    /// </summary>
    public class BocsNodeBase
    {
        public string _nodeName;
        public List<BocsSlotBase> _slots = new List<BocsSlotBase>();

        public BocsNodeBase(string nodeName)
        {
            _nodeName = nodeName;
        }

        /// <summary>
        /// Adds a slot; leave value empty for an output.
        /// </summary>
        public BocsSlotBase AddSlot(string slotName, string value = "")
        {
            BocsSlotBase slot = new BocsSlotBase(slotName, value);
            _slots.Add(slot);
            return slot;
        }

        /// <summary>
        /// The slot with this name, or null.
        /// </summary>
        public BocsSlotBase GetSlot(string slotName)
        {
            return _slots.Find(s => s._slotName == slotName);
        }
    }
}
