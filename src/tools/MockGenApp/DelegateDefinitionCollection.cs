/*
 * Typed list of DelegateDefinition values built on CollectionBase; AddRange casts each element, so
 * a collection holding any other type throws InvalidCastException.
 */
using System.Collections;

namespace Brarerex.Tools.MockGen
{
	public class DelegateDefinitionCollection : CollectionBase
	{
		public void Add(DelegateDefinition delegateDefinition)
		{
			InnerList.Add(delegateDefinition);
		}

		public void AddRange(ICollection delegateDefinitions)
		{
			foreach(DelegateDefinition def in delegateDefinitions)
				Add(def);
		}

		public DelegateDefinition this[int index]
		{
			get { return (DelegateDefinition)InnerList[index]; }
		}
	}
}
