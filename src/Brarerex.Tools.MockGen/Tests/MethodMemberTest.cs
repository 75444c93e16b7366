/*
 * Checks that a parsed method yields a mock with call count, sequence, delay and exception fields,
 * capture fields for each parameter, and a queued-or-fixed return value, then checks that a second
 * overload reuses the same field list.
 */
using NUnit.Framework;

namespace Brarerex.Tools.MockGen.Tests
{
	[TestFixture]
	public class MethodMemberTest : CustomAssertion
	{
		[Test]
		public void BuildMockCode()
		{
			// Shared by both BuildMockCode calls, so the overload's expected output depends on the
			// state this list keeps after the first call.
			MockFieldList fields = new MockFieldList();
			IMember mm = Parser.ParseMember("int Find(string key, ref int count, out bool found, params object[] extras);");
			// ref count gets a PassedIn capture and a ReturnedByRef value written back; out found
			// gets only an OutValue; key and extras keep their last value and a history list; the
			// return is dequeued while the queue has items, otherwise Find_ReturnValue.
			string expectedResult =
"		public int Find_CallCount = 0;\n" +
"		public long Find_CallSequence = -1;\n" +
"		public int Find_SleepMillis = 0;\n" +
"		public System.Exception Find_Exception;\n" +
"		public string Find_key;\n" +
"		public System.Collections.ArrayList Find_key_List = new System.Collections.ArrayList();\n" +
"		public int Find_count_PassedIn;\n" +
"		public int Find_count_ReturnedByRef;\n" +
"		public bool Find_found_OutValue;\n" +
"		public object[] Find_extras;\n" +
"		public System.Collections.ArrayList Find_extras_List = new System.Collections.ArrayList();\n" +
"		public int Find_ReturnValue;\n" +
"		public System.Collections.Queue Find_ReturnValueQueue = new System.Collections.Queue();\n" +
"		public int Find(string key, ref int count, out bool found, params object[] extras)\n" +
"		{\n" +
"			Find_CallCount++;\n" +
"			Find_CallSequence = MockSequence.Next();\n" +
"			Find_key = key;\n" +
"			Find_key_List.Add(key);\n" +
"			Find_count_PassedIn = count;\n" +
"			count = Find_count_ReturnedByRef;\n" +
"			found = Find_found_OutValue;\n" +
"			Find_extras = extras;\n" +
"			Find_extras_List.Add(extras);\n" +
"			if (Find_SleepMillis>0) System.Threading.Thread.Sleep(Find_SleepMillis);\n" +
"			if (Find_Exception!=null) throw Find_Exception;\n" +
"			if (Find_ReturnValueQueue.Count==0)\n" +
"				return Find_ReturnValue;\n" +
"			else\n" +
"				return (int)Find_ReturnValueQueue.Dequeue();\n" +
"		}";
			AssertMultilineStringsEqual(expectedResult, mm.BuildMockCode(null, fields));

			// an overload writes only the fields that the first did not
			IMember overload = Parser.ParseMember("int Find(string key, long id);");
			// Only new fields appear: Find_key and the counters were already produced for the
			// first Find.
			StringAssert.StartsWith(
"		public long Find_id;\n" +
"		public System.Collections.ArrayList Find_id_List = new System.Collections.ArrayList();\n" +
"		public int Find(string key, long id)\n",
				overload.BuildMockCode(null, fields));
		}
	}
}
