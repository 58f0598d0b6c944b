using System.Collections.Generic;

namespace BRAMENIA
{
    /// <summary>
    /// One socket of a shader node. An input slot holds its value as the text the renderer reads
    /// (a number, "r g b", a file name); an output slot has no value and lists the input slots of
    /// other nodes it feeds.
    /// </summary>
    public class BocsSlotBase
    {
        public string _slotName;
        public string _value = "";
        public List<BocsSlotBase> _outputSlots = new List<BocsSlotBase>();

        public BocsSlotBase(string slotName, string value)
        {
            _slotName = slotName;
            _value = value;
        }

        /// <summary>
        /// The attribute text for the scene XML; empty writes no attribute, so the renderer keeps
        /// its own default.
        /// </summary>
        public string GetXML()
        {
            return _value ?? "";
        }

        /// <summary>
        /// Links this output to the input slot of another node.
        /// </summary>
        public void Connect(BocsSlotBase input)
        {
            _outputSlots.Add(input);
        }
    }
}
