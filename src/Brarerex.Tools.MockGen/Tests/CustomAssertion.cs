/*
 * NUnit helpers that compare string arrays and multi-line strings item by item, so a failure names
 * the first differing index or line instead of printing both whole values.
 */
using NUnit.Framework;

namespace Brarerex.Tools.MockGen.Tests
{
	public class CustomAssertion
	{
		public static void AssertArraysEqual(string[] expected, string[] actual)
		{
			Assert.AreEqual(expected.Length, actual.Length, "array lengths differ");
			for(int i=0; i<expected.Length; i++)
				Assert.AreEqual(expected[i], actual[i], string.Format("arrays differ at index {0}", i));
		}

		public static void AssertMultilineStringsEqual(string expected, string actual)
		{
			string[] expectedLines = expected.Split('\n');
			string[] actualLines = actual.Split('\n');
			// Shared lines are checked before the counts, so a text that is a prefix of the other
			// fails only on the line count.
			for(int i=0; i<expectedLines.Length && i<actualLines.Length; i++)
				Assert.AreEqual(expectedLines[i], actualLines[i], string.Format("strings differ at line {0}", i+1));
			Assert.AreEqual(expectedLines.Length, actualLines.Length, "line counts differ");
		}
	}
}
