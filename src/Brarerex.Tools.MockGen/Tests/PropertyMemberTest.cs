/*
 * Checks the mock code that a PropertyMember with both accessors generates. The output has a
 * backing field named from the property in lower camel case with an underscore, and public
 * call-count and call-sequence fields for each accessor. Each accessor increments its count,
 * records MockSequence.Next() and then reads or writes the field.
 */
using NUnit.Framework;

namespace Brarerex.Tools.MockGen.Tests
{
	[TestFixture]
	public class PropertyMemberTest : CustomAssertion
	{
		[Test]
		public void BuildMockCode()
		{
			PropertyMember pm = new PropertyMember("PropertyName", "int", true, true);
			// Counts start at 0 and sequences at -1, so an accessor that was never called can be
			// told apart from one that was.
			string expectedResult =
"		private int _propertyName;\r\n" +
"		public int PropertyName_Get_CallCount = 0;\r\n" +
"		public long PropertyName_Get_CallSequence = -1;\r\n" +
"		public int PropertyName_Set_CallCount = 0;\r\n" +
"		public long PropertyName_Set_CallSequence = -1;\r\n" +
"		public int PropertyName\r\n" +
"		{\r\n" +
"			get\r\n" +
"			{\r\n" +
"				PropertyName_Get_CallCount++;\r\n" +
"				PropertyName_Get_CallSequence = MockSequence.Next();\r\n" +
"				return _propertyName;\r\n" +
"			}\r\n" +
"			set\r\n" +
"			{\r\n" +
"				PropertyName_Set_CallCount++;\r\n" +
"				PropertyName_Set_CallSequence = MockSequence.Next();\r\n" +
"				_propertyName = value;\r\n" +
"			}\r\n" +
"		}";
			AssertMultilineStringsEqual(expectedResult,
				pm.BuildMockCode(null, MockFieldList.Empty));
		}
	}
}
