/*
 * Each IMember renders one parsed interface member as C# source text for the generated class.
 * EventMember emits the event plus a Fire_ method. PropertyMember emits a backing field with
 * access counters. MethodMember emits tracking fields and a body that records the call and then
 * sleeps, throws or returns as configured. One MockFieldList is shared across the members of a
 * class so that repeated field names are written once, and the generated code calls the static
 * MockSequence to number calls across the whole process.
 */
using System;
using System.Text;
using System.Collections;

namespace Brarerex.Tools.MockGen
{
	public interface IMember
	{
		string BuildMockCode(SourceFile sourceFile, MockFieldList fields);
	}

	public class EventMember : IMember
	{
		public string DelegateName;
		public string EventName;

		public EventMember(string delegateName, string eventName)
		{
			this.DelegateName = delegateName;
			this.EventName = eventName;
		}

		public string BuildMockCode(SourceFile sourceFile, MockFieldList fields)
		{
			StringBuilder mock = new StringBuilder();

			mock.AppendFormat("\t\tpublic event {0} {1};\r\n", DelegateName, EventName);

			// An unknown delegate name falls back to the EventHandler(object sender, EventArgs e)
			// signature supplied by SourceFile.GetDelegate.
			DelegateDefinition delegateDef = sourceFile.GetDelegate(this.DelegateName);

			// build the parameter list to use in the data paramList
			string paramList = "";
			string passParamList = "";
			// An object parameter named sender is left out of the Fire_ signature and passed as
			// this. For EventHandler(object sender, EventArgs e) and an event named Changed, this
			// gives Fire_Changed(EventArgs e), which calls Changed(this, e).
			foreach(Parameter param in delegateDef.Parameters)
			{
				if (passParamList.Length>0) passParamList += ", ";

				if (param.ParamName=="sender" && param.TypeName=="object")
					passParamList += "this";
				else
				{
					if (paramList.Length>0) paramList += ", ";
					paramList += param.TypeName + " " + param.ParamName;
					passParamList += param.ParamName;
				}
			}

			mock.AppendFormat("\t\tpublic void Fire_{0}({1})\r\n", EventName, paramList);
			mock.Append("\t\t{\r\n");
			mock.AppendFormat("\t\t\t{0}({1});\r\n", EventName, passParamList);
			mock.Append("\t\t}");

			return mock.ToString();
		}
	}

	public class PropertyMember : IMember
	{
		public string PropertyName;
		public string TypeName;
		public bool HasGetter;
		public bool HasSetter;

		/// <summary>
		/// Note the argument order: hasSetter comes before hasGetter.
		/// </summary>
		public PropertyMember(string propertyName, string typeName, bool hasSetter, bool hasGetter)
		{
			this.PropertyName = propertyName;
			this.TypeName = typeName;
			this.HasGetter = hasGetter;
			this.HasSetter = hasSetter;
		}

		public string BuildMockCode(SourceFile sourceFile, MockFieldList fields)
		{
			// The backing field lowercases the first letter of the property name, so Number
			// becomes _number.
			string fieldName = "_" + PropertyName.Substring(0,1).ToLower() + PropertyName.Substring(1);
			// Doubled braces stand for literal braces in string.Format. Both accessors are
			// generated, and each sequence field starts at -1, so -1 means never accessed.
			string code = string.Format(
				"\t\tprivate {0} {2};\r\n" +
				"\t\tpublic int {1}_Get_CallCount = 0;\r\n" +
				"\t\tpublic long {1}_Get_CallSequence = -1;\r\n" +
				"\t\tpublic int {1}_Set_CallCount = 0;\r\n" +
				"\t\tpublic long {1}_Set_CallSequence = -1;\r\n" +
				"\t\tpublic {0} {1}\r\n" +
				"\t\t{{\r\n" +
				"\t\t\tget\r\n" +
				"\t\t\t{{\r\n" +
				"\t\t\t\t{1}_Get_CallCount++;\r\n" +
				"\t\t\t\t{1}_Get_CallSequence = MockSequence.Next();\r\n" +
				"\t\t\t\treturn {2};\r\n" +
				"\t\t\t}}\r\n" +
				"\t\t\tset\r\n" +
				"\t\t\t{{\r\n" +
				"\t\t\t\t{1}_Set_CallCount++;\r\n" +
				"\t\t\t\t{1}_Set_CallSequence = MockSequence.Next();\r\n" +
				"\t\t\t\t{2} = value;\r\n" +
				"\t\t\t}}\r\n" +
				"\t\t}}", TypeName, PropertyName, fieldName);

			return code;
		}
 	}

	public class MethodMember : IMember
	{
		public string MethodName;
		public string TypeName;
		public Parameter[] Parameters;

		public MethodMember(string methodName, string typeName, Parameter[] parameters)
		{
			this.MethodName = methodName;
			this.TypeName = typeName;
			this.Parameters = parameters;
		}

		/// <summary>
		/// Fields are written first through AddField, then the method itself. Field names derive
		/// from MethodName, so for the overloads MethodName() and MethodName(int number) the second
		/// call skips the four shared fields and adds only MethodName_number and
		/// MethodName_number_List.
		/// </summary>
		public string BuildMockCode(SourceFile sourceFile, MockFieldList fields)
		{
			StringBuilder mock = new StringBuilder();

			string fieldName;

			fieldName = MethodName + "_CallCount";
			AddField(mock, fields, fieldName, string.Format("\t\tpublic int {0} = 0;\n", fieldName));

			fieldName = MethodName + "_CallSequence";
			AddField(mock, fields, fieldName, string.Format("\t\tpublic long {0} = -1;\n", fieldName));

			fieldName = MethodName + "_SleepMillis";
			AddField(mock, fields, fieldName, string.Format("\t\tpublic int {0} = 0;\n", fieldName));

			fieldName = MethodName + "_Exception";
			AddField(mock, fields, fieldName, string.Format("\t\tpublic System.Exception {0};\n", fieldName));

			string passedFieldName;
			string returnedFieldName;
			string outValueFieldName;
			string listFieldName;

			foreach(Parameter param in Parameters)
			{
				// A ref parameter gets a record of the value passed in plus a value to hand back;
				// an out parameter gets only a value to assign; a plain parameter gets its last
				// value and a list of every value received.
				if (param.Modifier=="ref")
				{
					passedFieldName = MethodName + "_" + param.ParamName + "_PassedIn";
					AddField(mock, fields, passedFieldName, string.Format("\t\tpublic {0} {1};\n", param.TypeName, passedFieldName));

					returnedFieldName = MethodName + "_" + param.ParamName + "_ReturnedByRef";
					AddField(mock, fields, returnedFieldName, string.Format("\t\tpublic {0} {1};\n", param.TypeName, returnedFieldName));
				}
				else if (param.Modifier=="out")
				{
					outValueFieldName = MethodName + "_" + param.ParamName + "_OutValue";
					AddField(mock, fields, outValueFieldName, string.Format("\t\tpublic {0} {1};\n", param.TypeName, outValueFieldName));
				}
				else
				{
					passedFieldName = MethodName + "_" + param.ParamName;
					AddField(mock, fields, passedFieldName, string.Format("\t\tpublic {0} {1};\n", param.TypeName, passedFieldName));
					listFieldName = passedFieldName + "_List";
					AddField(mock, fields, listFieldName, string.Format("\t\tpublic System.Collections.ArrayList {0} = new System.Collections.ArrayList();\n", listFieldName));
				}
			}

			string returnValueFieldName;
			string returnValueQueueFieldName;
			string queueDef;
			if (TypeName!="void")
			{
				returnValueFieldName = MethodName + "_ReturnValue";
				AddField(mock, fields, returnValueFieldName, string.Format("\t\tpublic {0} {1};\n", TypeName, returnValueFieldName));

				returnValueQueueFieldName = MethodName + "_ReturnValueQueue";
				// The generated method returns queued values in order and falls back to
				// ReturnValue once the queue is empty.
				queueDef = string.Format("\t\tpublic {0} {1} = new {0}();\n", "System.Collections.Queue", returnValueQueueFieldName);
				AddField(mock, fields, returnValueQueueFieldName, queueDef);
			}

			string paramList = Generator.CreateParameterList(Parameters);

			mock.AppendFormat("\t\tpublic {0} {1}({2})\n", TypeName, MethodName, paramList);
			mock.Append("\t\t{\n");

			// The generated body runs in this order: count and sequence, record or assign
			// parameters, an optional sleep, an optional throw, then the return; out and ref
			// values are therefore assigned before any configured exception is thrown.
			mock.AppendFormat("\t\t\t{0}_CallCount++;\n", MethodName);
			mock.AppendFormat("\t\t\t{0}_CallSequence = MockSequence.Next();\n", MethodName);

			foreach(Parameter param in Parameters)
			{
				if (param.Modifier=="ref")
				{
					mock.AppendFormat("\t\t\t{0}_{1}_PassedIn = {1};\n", MethodName, param.ParamName);
					mock.AppendFormat("\t\t\t{1} = {0}_{1}_ReturnedByRef;\n", MethodName, param.ParamName);
				}
				else if (param.Modifier=="out")
					mock.AppendFormat("\t\t\t{1} = {0}_{1}_OutValue;\n", MethodName, param.ParamName);
				else
				{
					mock.AppendFormat("\t\t\t{0}_{1} = {1};\n", MethodName, param.ParamName);
					mock.AppendFormat("\t\t\t{0}_{1}_List.Add({1});\n", MethodName, param.ParamName);
				}
			}

			mock.AppendFormat("\t\t\tif ({0}>0) System.Threading.Thread.Sleep({0});\n", MethodName + "_SleepMillis");
			mock.AppendFormat("\t\t\tif ({0}!=null) throw {0};\n", MethodName + "_Exception");

			if (TypeName!="void")
			{
				mock.AppendFormat("\t\t\tif ({0}_ReturnValueQueue.Count==0)\n", MethodName);
				mock.AppendFormat("\t\t\t\treturn {0}_ReturnValue;\n", MethodName);
				mock.AppendFormat("\t\t\telse\n");
				// Queued values are cast to the return type, so an entry of the wrong type fails
				// with InvalidCastException when the mocked method is called.
				mock.AppendFormat("\t\t\t\treturn ({0}){1}_ReturnValueQueue.Dequeue();\n", TypeName, MethodName);
			}

			// With AppendFormat, "}}" writes a single closing brace.
			mock.AppendFormat("\t\t}}");

			return mock.ToString();
		}

		/// <summary>
		/// Appends the field code and records its name only the first time that name is seen in
		/// this list.
		/// </summary>
		private void AddField(StringBuilder mock, MockFieldList fields, string fieldName, string fieldCode)
		{
			if (!fields.Contains(fieldName))
			{
				mock.Append(fieldCode);
				fields.Add(fieldName);
			}
		}
	}

	/// <summary>
	/// Set of the field names emitted so far; the Hashtable keys carry the data and the values are
	/// ignored.
	/// </summary>
	public class MockFieldList
	{
		private readonly Hashtable _fieldNames = new Hashtable();

		/// <summary>
		/// Returns a new list on each read, never a shared instance.
		/// </summary>
		public static MockFieldList Empty { get { return new MockFieldList(); } }

		public void Add(string fieldName)
		{
			_fieldNames[fieldName] = string.Empty;
		}

		public bool Contains(string fieldName)
		{
			return _fieldNames.Contains(fieldName);
		}
	}

	/// <summary>
	/// Process-wide counter: Next returns the current value and then increments it, so the first
	/// call yields 0 and the next yields 1.
	/// </summary>
	public sealed class MockSequence
	{
		private MockSequence() { }
		private static long _current = 0;

		public static long Next()
		{
			return _current++;
		}
	}
}
