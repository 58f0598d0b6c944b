/*
 * Pairs a node id with its transform matrix for one pose entry.
 */
using UnityEngine;

namespace TriLibCore.Fbx
{
	public class FBXPoseNode
	{
		public long Node;
		public Matrix4x4 Matrix;
	}
}
