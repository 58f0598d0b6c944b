/*
 * A contract whose single method returns a List of RulerEdge items.
 */
using System.Collections.Generic;

namespace Zenrovik.EditPloy
{
    public interface IRulerEdges
    {
        List<RulerEdge> GetRulerEdges();
    }
}
