/*
 * Turns the text of a C# interface file into C# source for a class that implements it.
 * GenerateCode is the tool entry point: CreateMockFromInterface parses the text with Parser into a
 * SourceFile, and CreateMock then writes the using lines, a class named after the interface, each
 * member's code from IMember.BuildMockCode, and one counter class per custom delegate through the
 * replaceable EventCounterWriter.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Brarerex.Tools.MockGen
{
	[Guid("890AD512-DCFF-4510-AE3B-2FED7B111165")]
	public class Generator : CustomToolGenerator.BaseCodeGeneratorWithSite
	{
		private static IEventCounterWriter _eventCounterWriter = null;

		protected override byte[] GenerateCode(string fileName, string contents) {
			string result = CreateMockFromInterface(contents, fileName);

			return Encoding.ASCII.GetBytes(result);
		}

		public static string CreateMockFromInterface(string sourceFileContents, string fileName)
		{
			SourceFile sourceFile = Parser.ParseSourceFile(sourceFileContents, fileName);
			return CreateMock(sourceFile);
		}

		public static string CreateMock(SourceFile sourceFile)
		{
			StringBuilder code = new StringBuilder();
			foreach(string usingLine in sourceFile.UsingLines)
				code.AppendFormat("{0}\r\n", usingLine.Trim());
			// Added because the generated members call MockSequence, which lives in this
			// namespace.
			code.Append("using Brarerex.Tools.MockGen;\r\n\r\n");

			code.AppendFormat("// mock generated from: {0}\r\n", sourceFile.FileName);
			code.AppendFormat("namespace {0}.Tests\r\n", sourceFile.Namespace);
			code.Append("{\r\n");

			Interface interf = sourceFile.Interface;
			// Drops the first character of the interface name, so IFoo becomes MockFoo.
			string className = "Mock" + interf.InterfaceName.Substring(1);
			// Supertypes, with any super class first, come before the interface: Base and IBar
			// give "Base, IBar, IFoo", while no supertypes give just "IFoo".
			string supertypesDecl = string.Join(", ", sourceFile.SupertypeNames);
			if (supertypesDecl.Length>0) supertypesDecl += ", ";
			supertypesDecl += interf.InterfaceName;
			code.AppendFormat("\tpublic class {0} : {1}\r\n", className, supertypesDecl);
			code.Append("\t{\r\n");

			// One field list is shared by all members, so overloads that would declare the same
			// tracking field emit it only once.
			MockFieldList fields = new MockFieldList();
			int memberCount = 0;
			foreach(IMember member in interf.Members)
			{
				if (memberCount>0) code.Append("\r\n");
				code.Append(member.BuildMockCode(sourceFile, fields));
				code.Append("\r\n");
				++memberCount;
			}

			code.Append("\t}\r\n");

			// Only delegates declared in the parsed files get counter classes; the built-in
			// framework signatures held by SourceFile do not.
			if (sourceFile.CustomDelegates!=null && sourceFile.CustomDelegates.Count>0)
			{
				foreach(DelegateDefinition def in sourceFile.CustomDelegates)
				{
					code.Append("\r\n");
					code.Append(EventCounterWriter.WriteEventCounter(def));
				}
				code.Append("\r\n");
			}

			code.Append("}");
			return code.ToString();
		}

		/// <summary>
		/// Created lazily as an EventCounterWriter on first read. Any IEventCounterWriter can be
		/// set, and setting null brings back the default on the next read. The field is static, so
		/// a setting applies to every generation.
		/// </summary>
		public static IEventCounterWriter EventCounterWriter
		{
			get
			{
				if (_eventCounterWriter == null)
					_eventCounterWriter = new EventCounterWriter();
				return _eventCounterWriter;
			}
			set
			{
				_eventCounterWriter = value;
			}
		}

		/// <summary>
		/// Joins parameters with a comma and space and puts any modifier first: x:int plus ref
		/// y:int gives "int x, ref int y", and an empty array gives "".
		/// </summary>
		public static string CreateParameterList(Parameter[] parameters)
		{
			string paramList = "";
			foreach (Parameter param in parameters)
			{
				if (paramList.Length>0) paramList += ", ";
				if (param.Modifier=="")
					paramList += string.Format("{0} {1}", param.TypeName, param.ParamName);
				else
					paramList += string.Format("{2} {0} {1}", param.TypeName, param.ParamName, param.Modifier);
			}
			return paramList;
		}
	}
}
