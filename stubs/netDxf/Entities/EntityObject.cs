// Stands in for netDxf (netDxf.Entities.EntityObject): plain stand-in, see README.
using System;

namespace netDxf.Entities
{
    /// <summary>
    /// Base of every drawing entity: it has a colour and knows how to write itself.
    /// </summary>
    public abstract class EntityObject
    {
        private AciColor color = AciColor.ByLayer;

        internal EntityObject()
        {
        }

        /// <summary>
        /// The entity's colour; new entities take the layer's colour.
        /// </summary>
        public AciColor Color
        {
            get { return color; }
            set { color = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        internal abstract void Write(DxfWriter writer);
    }
}
