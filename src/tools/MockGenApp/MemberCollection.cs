/*
 * Typed IMember list on CollectionBase; AddRange casts each element, so a non-IMember item throws
 * midway, after earlier items are added.
 */
using System.Collections;

namespace Brarerex.Tools.MockGen
{
	public class MemberCollection : CollectionBase
	{
		public void Add(IMember member)
		{
			InnerList.Add(member);
		}

		public void AddRange(ICollection members)
		{
			foreach(IMember member in members)
				Add(member);
		}

		public IMember this[int index]
		{
			get { return (IMember)InnerList[index]; }
		}
	}
}
