/*
 * String list that ignores duplicate adds and equals another such list holding the same strings in
 * the same order.
 */
using System;
using System.Collections;

namespace Brarerex.Tools.MockGen
{
	public class UniqueStringCollection : CollectionBase
	{
		public void AddRange(ICollection strings)
		{
			foreach( string str in strings )
				Add(str);
		}

		public void Add(string str)
		{
			// Contains scans the list linearly, so each Add takes time in proportion to the
			// current count.
			if (!Contains(str))
				InnerList.Add(str);
		}

		public bool Contains(string str)
		{
			return InnerList.Contains(str);
		}

		public string this[int index]
		{
			get { return (string)InnerList[index]; }
		}

		public override bool Equals(object obj)
		{
			UniqueStringCollection c = obj as UniqueStringCollection;
			if (c == null) return false;
			if (this.Count != c.Count) return false;
			for(int i=0; i<Count; i++)
				if (this[i]!=c[i]) return false;
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
}
