/*
 * Pose object that keeps pose node entries by a long key; its node count is copied from the
 * document's shared pose definition.
 */
using System.Collections.Generic;

namespace TriLibCore.Fbx
{
	public class FBXPose : FBXObject
	{
		public int NbPoseNodes;
		public Dictionary<long, FBXPoseNode> PoseNodes;

		public FBXPose(FBXDocument document, string name, long objectId, string objectClass) : base(
			document, name, objectId, objectClass)
		{
			ObjectType = FBXObjectType.Pose;
			// Ids below zero skip loading the definition, so NbPoseNodes stays at zero.
			if (objectId > -1)
			{
				LoadDefinition(document);
			}
		}

		protected sealed override void LoadDefinition(FBXDocument document)
		{
			if (document.PoseDefinition != null)
			{
				NbPoseNodes = document.PoseDefinition.NbPoseNodes;
			}
		}
	}
}
