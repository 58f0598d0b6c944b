/*
 * A component that stores graph strings in a public array of 32 slots, reached through virtual
 * accessors that subclasses can override; by default it reports one graph with an empty name.
 */
using UnityEngine;

namespace BRAMENIA
{
    public class BocsCyclesGraphBase : MonoBehaviour
    {
        public virtual int GetGraphCount()
        {
            return 1;
        }

        public virtual string GetGraphName(int i)
        {
            return "";
        }


        /// <summary>
        /// An index at or past the array length returns an empty string instead of throwing.
        /// </summary>
        public virtual string GetGraph(int i) {
            if (i >= _nodes.Length)
            {
                return "";
            }
            return _nodes[i];
        }

        /// <summary>
        /// Writes past the array length are dropped without notice.
        /// </summary>
        public virtual void SetGraph(int i,string g)
        {
            if (i >= _nodes.Length)
            {
                return;
            }
            _nodes[i] = g;
        }
        /// <summary>
        /// Unity serializes public MonoBehaviour fields, so saved data can replace this array and
        /// change its length.
        /// </summary>
        public string[] _nodes = new string[32];        
    }

}
