/*
 * Base type for loaded objects, identified by a numeric Id; subclasses set ObjectType and may
 * override LoadDefinition to read settings from the document.
 */
using TriLibCore.Interfaces;
using System.Collections.Generic;

namespace TriLibCore.Fbx
{
	public class FBXObject : IObject
	{
		public long Id;
		public string Name { get; set; }
		public FBXObjectType ObjectType;
		public string Class;
		public Dictionary<long, FBXObject> Objects;

		protected FBXObject() {}

		protected FBXObject(FBXDocument document, string name, long objectId, string objectClass)
		{
			Name = name;
			Id = objectId;
			Class = objectClass;
		}

		protected virtual void LoadDefinition(FBXDocument document) {}

		public override int GetHashCode()
		{
			// The hash depends only on Id, so changing Name or Class does not move an object
			// within hashed collections.
			return Id.GetHashCode();
		}
	}
}
