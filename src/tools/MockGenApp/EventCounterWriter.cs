/*
 * Emits C# source for a class that counts calls of a delegate-shaped Handler method and keeps the
 * last value of each parameter, using tab indentation and CRLF line ends.
 */
using System;
using System.Text;

namespace Brarerex.Tools.MockGen
{
	public class EventCounterWriter : IEventCounterWriter
	{
		public string WriteEventCounter(DelegateDefinition def)
		{
			StringBuilder sb = new StringBuilder();

			string name = def.Name;
			// A trailing "Handler" is replaced by "Counter", so ClickEventHandler becomes
			// ClickEventCounter; a name without that suffix just gains "Counter".
			if (name.EndsWith("Handler"))
				name = name.Substring(0, name.Length - "Handler".Length);
			name += "Counter";

			sb.AppendFormat("\tpublic class {0}\r\n", name);
			sb.Append("\t{\r\n");
			sb.Append("\t\tpublic int Count = 0;\r\n");
			foreach(Parameter param in def.Parameters)
				sb.AppendFormat("\t\tpublic {0} {1};\r\n", param.TypeName, GenerateParameterFieldNameForCounterClass(param));
			// The Handler signature copies the delegate's parameters, modifiers included, through
			// Generator.CreateParameterList.
			sb.AppendFormat("\t\tpublic void Handler({0})\r\n", Generator.CreateParameterList(def.Parameters));
			sb.Append("\t\t{\r\n");
			sb.Append("\t\t\tCount++;\r\n");
			foreach(Parameter param in def.Parameters)
				sb.AppendFormat("\t\t\t{0} = {1};\r\n", GenerateParameterFieldNameForCounterClass(param), param.ParamName);
			sb.Append("\t\t}\r\n");
			sb.Append("\t}");

			return sb.ToString();
		}

		private string GenerateParameterFieldNameForCounterClass(Parameter param)
		{
			string fieldName;
			// Any parameter type ending in Args maps to LastArgs; otherwise the parameter name is
			// capitalized, so sender becomes LastSender.
			if (param.TypeName.EndsWith("Args"))
				fieldName = "Args";
			else
				fieldName = param.ParamName.Substring(0,1).ToUpper() + param.ParamName.Substring(1);

			return "Last" + fieldName;
		}
	}
}
