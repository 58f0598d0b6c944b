/*
 * Holds one node of a parsed tree: its name, raw data values and child nodes grouped by name;
 * lookups return null when there are no children or no match.
 */
using System.Collections.Generic;
using System.Linq;

namespace TriLibCore.Fbx
{
	public class FBXNode
	{
		public string Name { get; set; }
		public object[] Data { get; set; }
		public ILookup<string, FBXNode> Nodes { get; set; }

		public FBXNode GetNodeByName(string name)
		{
			// With several children of the same name, only the first in lookup order is returned.
			return Nodes != null && Nodes.Contains(name) ? Nodes[name].First() : null;
		}

		public IEnumerable<FBXNode> GetAllNodes()
		{
			return Nodes?.SelectMany(x => x.Select(y => y));
		}

		public IEnumerable<FBXNode> GetNodesByName(string name)
		{
			return Nodes != null && Nodes.Contains(name)? Nodes[name] : null;
		}
	}
}
