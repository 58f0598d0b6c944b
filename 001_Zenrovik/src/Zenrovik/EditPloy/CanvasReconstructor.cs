using System;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Remembers a mesh's canvas and puts it back on Dispose, for use in a using block. Without a
    /// mesh (or with null) the active context's mesh is used.
    /// </summary>
    public class CanvasReconstructor : IDisposable
    {
        private readonly EditableMesh mesh_;
        private readonly int canvas_;

        public CanvasReconstructor() : this(null)
        {
        }

        public CanvasReconstructor(EditableMesh mesh)
        {
            mesh_ = mesh;
            if (mesh_ == null && EditPolyEx.Context != null && EditPolyEx.Context.editablePoly != null)
            {
                mesh_ = EditPolyEx.Context.EditableMesh;
            }
            if (mesh_ != null) canvas_ = mesh_.Canvas;
        }

        public void Dispose()
        {
            if (mesh_ != null) mesh_.Canvas = canvas_;
        }
    }
}
