/*
 * Checks that a new SourceFile starts with no custom delegates. After AddCustomDelegate, the
 * delegate must be visible by index in CustomDelegates and by name through GetDelegate.
 */
using System;
using NUnit.Framework;

namespace Brarerex.Tools.MockGen.Tests
{
	[TestFixture]
	public class SourceFileTest : CustomAssertion
	{
		[Test]
		public void Construction_DefaultDelegates()
		{
			SourceFile sf = new SourceFile();
			Assert.AreEqual(0, sf.CustomDelegates.Count);
			DelegateDefinition dd = new DelegateDefinition("Name", "Type", null);
			sf.AddCustomDelegate(dd);
			Assert.AreEqual(1, sf.CustomDelegates.Count);
			Assert.AreEqual("Name", sf.CustomDelegates[0].Name);
			Assert.AreEqual("Type", sf.GetDelegate("Name").ReturnTypeName);
		}
	}
}
