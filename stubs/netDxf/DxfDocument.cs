// Stands in for netDxf (netDxf.DxfDocument): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Entities;

namespace netDxf
{
    /// <summary>
    /// A drawing: a list of entities in model space that can be saved to or loaded from an ASCII
    /// DXF file.
    /// </summary>
    public class DxfDocument
    {
        private readonly List<EntityObject> entities = new List<EntityObject>();

        public DxfDocument()
        {
        }

        /// <summary>
        /// The lines of the drawing, in file or insertion order.
        /// </summary>
        public IEnumerable<Line> Lines
        {
            get { return entities.OfType<Line>(); }
        }

        /// <summary>
        /// The lightweight polylines of the drawing, in file or insertion order.
        /// </summary>
        public IEnumerable<LwPolyline> LwPolylines
        {
            get { return entities.OfType<LwPolyline>(); }
        }

        public void AddEntity(EntityObject entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }
            entities.Add(entity);
        }

        public void AddEntity(IEnumerable<EntityObject> entities)
        {
            foreach (EntityObject entity in entities)
            {
                AddEntity(entity);
            }
        }

        /// <summary>
        /// Writes the drawing as an ASCII DXF (R12 layout). Returns false when the file cannot be
        /// written, e.g. for the empty path of a cancelled save dialog.
        /// </summary>
        public bool Save(string file)
        {
            string text = DxfWriter.Write(entities);
            try
            {
                File.WriteAllText(file, text, Encoding.ASCII);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException
                || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the LINE and LWPOLYLINE (or 2-D POLYLINE) entities of an ASCII DXF. Returns null
        /// when the stream is not an ASCII DXF.
        /// </summary>
        public static DxfDocument Load(Stream stream)
        {
            return DxfReader.Read(stream);
        }
    }
}
