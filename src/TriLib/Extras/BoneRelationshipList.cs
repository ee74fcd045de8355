/*
 * Keeps an ordered list of bone relationships, each built from three values. Add appends in call
 * order, and both enumerators walk that same list, so entries come back in insertion order.
 */
using System.Collections;
using System.Collections.Generic;

namespace TriLib.Extras
{
	[System.Serializable]
	public class BoneRelationshipList : IEnumerable<BoneRelationship>
	{
		private readonly List<BoneRelationship> _relationships;

		public BoneRelationshipList()
		{
			_relationships = new List<BoneRelationship>();
		}

		public void Add(string humanBone, string boneName, bool optional)
		{
			_relationships.Add(new BoneRelationship(humanBone, boneName, optional));
		}

		public IEnumerator<BoneRelationship> GetEnumerator()
		{
			return _relationships.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
