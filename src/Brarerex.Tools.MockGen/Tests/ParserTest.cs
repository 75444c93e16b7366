/*
 * NUnit tests for how Parser and Generator handle the text of C# interface sources. They cover
 * comment stripping, pulling out using lines, the namespace, the interface name, supertypes, the
 * body and members, delegate and parameter parsing, the mock tag directives, and full mock
 * generation. Each test builds a source string with CRLF line breaks and compares the result of a
 * static call against literal expectations, so any change in whitespace handling shows up as a
 * failure. The later tests require ParseSourceFile to agree with the single Extract calls, and
 * Generate to return the ASCII bytes of CreateMockFromInterface.
 */
using System;
using System.Collections;
using System.Text;
using NUnit.Framework;

namespace Brarerex.Tools.MockGen.Tests
{
	/// <summary>
	/// CustomAssertion supplies AssertArraysEqual, which the ParseSourceFile tests use to compare
	/// whole supertype arrays.
	/// </summary>
	[TestFixture]
	public class ParserTest : CustomAssertion
	{
		/// <summary>
		/// Runs before every test in the fixture.
		/// </summary>
		[SetUp]
		public void SetUp()
		{
			// EventCounterWriter is static state on Generator. Replacing it here means each test
			// starts with a fresh writer rather than one left behind by an earlier test.
			Generator.EventCounterWriter = new EventCounterWriter();
		}

		/// <summary>
		/// Lines made up only of a // or /// comment are expected to vanish together with their
		/// line break. The line after "{" therefore becomes "int Number" directly, with no blank
		/// line left behind.
		/// </summary>
		[Test]
		public void RemoveCommentLines()
		{
			string src =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}";
			string expected =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}";
			Assert.AreEqual(expected, Parser.RemoveCommentLines(src));
		}

		[Test]
		public void RemoveMatchedCommentLines()
		{
			string src =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/* // <summary>\r\n" +
"		Some stuff\r\n" +
"		</summary>\r\n" +
"		TODO do this */\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"			/* set;*/\r\n" +
"		}\r\n" +
"	}";
			string expected =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"			\r\n" +
"		}\r\n" +
"	}";
			Assert.AreEqual(expected, Parser.RemoveCommentLines(src));
		}

		[Test]
		public void RemoveEndOfLineComments()
		{
			// End-of-line comments are cut at "//" while the text before them is kept exactly.
			// "int Number  // ..." keeps its two trailing spaces, and "}//and closes the ranks"
			// becomes just "}". Block comments are stripped in the same pass.
			string src =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/* // <summary>\r\n" +
"		Some stuff\r\n" +
"		</summary>\r\n" +
"		TODO do this */\r\n" +
"		int Number  // is an end-of-line comment\r\n" +
"		{\r\n" +
"			get;  // if one too\r\n" +
"			/* set;*/\r\n" +
"		}//and closes the ranks\r\n" +
"	}";
			string expected =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		\r\n" +
"		int Number  \r\n" +
"		{\r\n" +
"			get;  \r\n" +
"			\r\n" +
"		}\r\n" +
"	}";
			Assert.AreEqual(expected, Parser.RemoveCommentLines(src));
		}

		[Test]
		public void UnmatchedComment()
		{
			string src =
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/* // <summary>\r\n" +
"		Some stuff\r\n" +
"		</summary>\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}";
			try
			{
				Parser.RemoveCommentLines(src);
				Assert.Fail("Expected ApplicationException.");
			}
			catch (ApplicationException e)
			{
				Assert.AreEqual("Unmatched comment found.", e.Message);
			}
		}

		/// <summary>
		/// Only the four using directives count, not the namespace or interface lines. Each entry
		/// is the bare line without its CRLF, in source order, and the result is indexable and has
		/// a Count.
		/// </summary>
		[Test]
		public void ExtractUsingLines()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}\r\n";
			// Each assertion calls ExtractUsingLines again, so the call must give the same result
			// every time for the same text.
			Assert.AreEqual(4, Parser.ExtractUsingLines(src).Count);
			Assert.AreEqual("using System;", Parser.ExtractUsingLines(src)[0]);
			Assert.AreEqual("using System.Collections;", Parser.ExtractUsingLines(src)[1]);
			Assert.AreEqual("using System.IO;", Parser.ExtractUsingLines(src)[2]);
			Assert.AreEqual("using System.Globalization;", Parser.ExtractUsingLines(src)[3]);
		}

		[Test]
		public void ExtractNamespace()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}\r\n";
			// Source with no namespace declaration gives null, not an empty string.
			Assert.IsNull(Parser.ExtractNamespace("public class Flopple {}"));
			Assert.AreEqual("Brarerex.Tools.MockGen.Tests", Parser.ExtractNamespace(src));
		}

		/// <summary>
		/// The doc comment above the interface holds the words interface, class and event. The name
		/// must still come from the real declaration, stopping at whitespace, "{" or ":".
		/// </summary>
		[Test]
		public void ExtractInterfaceName()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	/// <summary>this interface does class int event</summary>\r\n" +
"	public interface IScratchPad\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}\r\n";
			Assert.AreEqual("IScratchPad", Parser.ExtractInterfaceName(src));
			Assert.AreEqual("IFlopple", Parser.ExtractInterfaceName("public interface IFlopple {}"));
			// With a base list present, the name ends before the colon: "IFlopple :
			// ISomethingElse" gives "IFlopple".
			Assert.AreEqual("IFlopple", Parser.ExtractInterfaceName("public interface IFlopple : ISomethingElse {}"));
		}

		/// <summary>
		/// Supertypes are the names after ":" split on commas with whitespace trimmed, in
		/// declaration order. With no colon the result is a zero-length array, not null.
		/// </summary>
		[Test]
		public void ExtractInterfaceBaseTypeNames()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	/// <summary>this interface does class int event</summary>\r\n" +
"	public interface IScratchPad : ISomethingElse, Widget\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}\r\n";
			Assert.AreEqual(2, Parser.ExtractInterfaceSupertypeNames(src).Length);
			Assert.AreEqual("ISomethingElse", Parser.ExtractInterfaceSupertypeNames(src)[0]);
			Assert.AreEqual("Widget", Parser.ExtractInterfaceSupertypeNames(src)[1]);
			Assert.AreEqual(0, Parser.ExtractInterfaceSupertypeNames("public interface IFlopple {}").Length);
			Assert.AreEqual(1, Parser.ExtractInterfaceSupertypeNames("public interface IFlopple : ISomethingElse {}").Length);
			Assert.AreEqual("ISomethingElse", Parser.ExtractInterfaceSupertypeNames("public interface IFlopple : ISomethingElse {}")[0]);
		}

		/// <summary>
		/// Content is the text between the interface's own braces, trimmed at both ends. Inner
		/// indentation and comment lines are kept.
		/// </summary>
		[Test]
		public void ExtractInterfaceContent()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	public interface IScratchPad\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}\r\n";
			// An empty body gives "". In "namespace N { interface IA { void A(); }}" the
			// namespace's closing brace must not be included.
			Assert.AreEqual("", Parser.ExtractInterfaceContent("public interface IFlopple {} "));
			Assert.AreEqual("void A();", Parser.ExtractInterfaceContent("interface IA { void A(); }"));
			Assert.AreEqual("void A();", Parser.ExtractInterfaceContent("namespace N { interface IA { void A(); }}"));
			Assert.AreEqual(
				"/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}",
			Parser.ExtractInterfaceContent(src));
		}

		/// <summary>
		/// Comment lines and blank lines are dropped and each member becomes one element. A
		/// property keeps its braces and internal line breaks in one element, with leading
		/// indentation removed only before its first line. The two MethodName overloads stay
		/// separate, giving four elements.
		/// </summary>
		[Test]
		public void SplitInterfaceContent()
		{
			string src =
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"\r\n" +
"		void MethodName();\r\n" +
"		void MethodName(int number);\r\n" +
"		event EventHandler MyEvent;";
			string[] expected = new string[]
			{
				"int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}",
				"void MethodName();",
				"void MethodName(int number);",
				"event EventHandler MyEvent;"
			};
			
			string[] result = Parser.SplitInterfaceContent(src);
			Assert.AreEqual(4, result.Length);
			Assert.AreEqual(expected[0], result[0]);
			Assert.AreEqual(expected[1], result[1]);
			Assert.AreEqual(expected[2], result[2]);
			Assert.AreEqual(expected[3], result[3]);
		}

		/// <summary>
		/// The comment holding "public delegate void" and the parameter name delegateCount must not
		/// produce delegates. Only the real declaration is returned. It is split into name, return
		/// type and typed parameters.
		/// </summary>
		[Test]
		public void ExtractDelegates_SingleDelegate()
		{
			string src =
"using System;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	// a comment with the words public delegate void\r\n" +
"	public delegate void MuppetEventHandler(object sender, MuppetEventArgs e);\r\n" +
"\r\n" +
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"		int JabberWockey();\r\n" +
"		event MuppetEventHandler MyEvent;\r\n" +
"		void Hand(int delegateCount);\r\n" +
"	}\r\n" +
"}";
			DelegateDefinition[] result = Parser.ExtractDelegates(src);
			Assert.AreEqual(1, result.Length);
			Assert.AreEqual("MuppetEventHandler", result[0].Name);
			Assert.AreEqual("void", result[0].ReturnTypeName);
			Assert.AreEqual(2, result[0].Parameters.Length);
			Assert.AreEqual("object", result[0].Parameters[0].TypeName);
			Assert.AreEqual("sender", result[0].Parameters[0].ParamName);
			Assert.AreEqual("MuppetEventArgs", result[0].Parameters[1].TypeName);
			Assert.AreEqual("e", result[0].Parameters[1].ParamName);
		}

		[Test]
		public void ExtractDelegates_MultipleDelegates()
		{
			// The second declaration mixes tabs, runs of spaces and a space before "(". Tokens are
			// still found, and both delegates come back in source order.
			string src =
"using System;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	// a comment with the words public delegate void\r\n" +
"	public delegate void MuppetEventHandler1(object sender, MuppetEventArgs e);\r\n" +
"	public	delegate   int			MuppetEventHandler2 (Rupert door);\r\n" +
"\r\n" +
"	public interface ScratchPad\r\n" +
"	{\r\n" +
"	}\r\n" +
"}";
			DelegateDefinition[] result = Parser.ExtractDelegates(src);
			Assert.AreEqual(2, result.Length);
			
			Assert.AreEqual("MuppetEventHandler1", result[0].Name);
			Assert.AreEqual("void", result[0].ReturnTypeName);
			Assert.AreEqual(2, result[0].Parameters.Length);
			Assert.AreEqual("object", result[0].Parameters[0].TypeName);
			Assert.AreEqual("sender", result[0].Parameters[0].ParamName);
			Assert.AreEqual("MuppetEventArgs", result[0].Parameters[1].TypeName);
			Assert.AreEqual("e", result[0].Parameters[1].ParamName);

			Assert.AreEqual("MuppetEventHandler2", result[1].Name);
			Assert.AreEqual("int", result[1].ReturnTypeName);
			Assert.AreEqual(1, result[1].Parameters.Length);
			Assert.AreEqual("Rupert", result[1].Parameters[0].TypeName);
			Assert.AreEqual("door", result[1].Parameters[0].ParamName);
		}
		
		/// <summary>
		/// An event declaration is read as keyword, delegate type and name, with the trailing
		/// semicolon left off the name. Tabs and repeated spaces between tokens are tolerated.
		/// </summary>
		[Test]
		public void ParseMember_Event()
		{
			EventMember mm = (EventMember)Parser.ParseMember("event EventHandler MyEvent;");
			Assert.AreEqual("EventHandler", mm.DelegateName);
			Assert.AreEqual("MyEvent", mm.EventName);
			mm = (EventMember)Parser.ParseMember("event		EventHandler  MyEvent;");
			Assert.AreEqual("EventHandler", mm.DelegateName);
			Assert.AreEqual("MyEvent", mm.EventName);
		}

		/// <summary>
		/// A member with braces is treated as a property. HasSetter is false when no "set;"
		/// appears, even with irregular spacing inside the braces.
		/// </summary>
		[Test]
		public void ParseMember_Property_GetterAndSetter()
		{
			PropertyMember mm = (PropertyMember)Parser.ParseMember("int Property { get; set; }");
			Assert.AreEqual("Property", mm.PropertyName);
			Assert.AreEqual("int", mm.TypeName);
			Assert.IsTrue(mm.HasGetter);
			Assert.IsTrue(mm.HasSetter);
			mm = (PropertyMember)Parser.ParseMember("int   Property  {   get;}");
			Assert.AreEqual("Property", mm.PropertyName);
			Assert.AreEqual("int", mm.TypeName);
			Assert.IsTrue(mm.HasGetter);
			Assert.IsFalse(mm.HasSetter);
		}

		/// <summary>
		/// Spaces inside and around "( )" and before ";" must still yield a method with a
		/// zero-length parameter array.
		/// </summary>
		[Test]
		public void ParseMember_Method_NoParameters()
		{
			MethodMember mm = (MethodMember)Parser.ParseMember("int MethodName();");
			Assert.AreEqual("MethodName", mm.MethodName);
			Assert.AreEqual("int", mm.TypeName);
			Assert.AreEqual(0, mm.Parameters.Length);
			mm = (MethodMember)Parser.ParseMember("int  MethodName  ( ) ;");
			Assert.AreEqual("MethodName", mm.MethodName);
			Assert.AreEqual("int", mm.TypeName);
			Assert.AreEqual(0, mm.Parameters.Length);
		}

		/// <summary>
		/// Parameters are read in order as type and name pairs split at the commas.
		/// </summary>
		[Test]
		public void ParseMember_Method_Parameters()
		{
			MethodMember mm = (MethodMember)Parser.ParseMember("int MethodName(int number, string word);");
			Assert.AreEqual("MethodName", mm.MethodName);
			Assert.AreEqual("int", mm.TypeName);
			Assert.AreEqual(2, mm.Parameters.Length);
			Assert.AreEqual("int", mm.Parameters[0].TypeName);
			Assert.AreEqual("number", mm.Parameters[0].ParamName);
			Assert.AreEqual("string", mm.Parameters[1].TypeName);
			Assert.AreEqual("word", mm.Parameters[1].ParamName);
		}

		/// <summary>
		/// Paths come from &lt;includeInterface&gt; tags inside the mock comment, in the order
		/// written. A &lt;mock&gt; element with no such tag gives a zero-length array.
		/// </summary>
		[Test]
		public void ExtractIncludedInterfacePaths()
		{
			string src1 = "// <mock><includeInterface>../foo/bar.cs</includeInterface></mock>";
			Assert.AreEqual(0, Parser.ExtractIncludedInterfacePaths("<mock></mock>").Length);
			Assert.AreEqual(1, Parser.ExtractIncludedInterfacePaths(src1).Length);
			Assert.AreEqual("../foo/bar.cs", Parser.ExtractIncludedInterfacePaths(src1)[0]);

			string src2 = "// <mock><includeInterface>I1.cs</includeInterface><includeInterface>I2.cs</includeInterface></mock>";
			Assert.AreEqual(2, Parser.ExtractIncludedInterfacePaths(src2).Length);
			Assert.AreEqual("I1.cs", Parser.ExtractIncludedInterfacePaths(src2)[0]);
			Assert.AreEqual("I2.cs", Parser.ExtractIncludedInterfacePaths(src2)[1]);
		}

		/// <summary>
		/// An opening tag without its closing tag must throw with this message. The catch takes any
		/// Exception, so if the call returned, the Assert.Fail would be caught here and then fail
		/// on the message check.
		/// </summary>
		[Test]
		public void ExtractIncludedInterfacePaths_UnclosedPath()
		{
			try
			{
				Parser.ExtractIncludedInterfacePaths("<mock><includeInterface> weeee!");
				Assert.Fail("Expected exception.");
			}
			catch (Exception ex)
			{
				Assert.AreEqual("<includeInterface> tag is not closed.", ex.Message);
			}
		}

		[Test]
		public void ExtractSuperClassName()
		{
			// The text between <superClass> tags is returned as the superclass name.
			Assert.AreEqual("SuperClass", Parser.ExtractSuperClassName("// <mock><superClass>SuperClass</superClass></mock>"));
		}

		[Test]
		public void ParseSourceFile()
		{
			string src =
"using System;\r\n" +
"using System.Collections;\r\n" +
"using System.IO;\r\n" +
"using System.Globalization;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	public delegate void TestingDelegate(sender object, EventArgs e);\r\n" +
"\r\n" +
"	/// <summary>\r\n" +
"	/// Optional interface for model classes.  Models implement this interface when they require\r\n" +
"	/// popup forms to be displayed.  This service is provided by the <see cref=\"Viewer\"/>, via\r\n" +
"	/// <see cref=\"RegisterModelForServices\"/>.\r\n" +
"	/// </summary>\r\n" +
"	/// <mock><superClass>Control</superClass></mock>\r\n" +
"	public interface IScratchPad : IWidget, IGadget\r\n" +
"	{\r\n" +
"		/// <summary>\r\n" +
"		/// Some stuff\r\n" +
"		/// </summary>\r\n" +
"		// TODO do this\r\n" +
"		int Number\r\n" +
"		{\r\n" +
"			get;\r\n" +
"		}\r\n" +
"\r\n" +
"		void MethodName();\r\n" +
"		void MethodName(int number);\r\n" +
"		event TestingDelegate MyEvent;\r\n" +
"	}\r\n" +
"}";
			// The parsed SourceFile must match what the single Extract calls return for the same
			// text.
			SourceFile sf = Parser.ParseSourceFile(src, "IFileName.cs");
			Assert.AreEqual(Parser.ExtractUsingLines(src), sf.UsingLines);
			Assert.AreEqual(Parser.ExtractNamespace(src), sf.Namespace);
			// The superClass from the mock tag comes first, then the interface's own supertypes in
			// declaration order.
			AssertArraysEqual(new string[]{ "Control", "IWidget", "IGadget" }, sf.SupertypeNames);
			Assert.AreEqual(1, sf.CustomDelegates.Count);
			Assert.AreEqual("TestingDelegate", sf.CustomDelegates[0].Name);
			Assert.AreEqual(0, sf.IncludedInterfacePaths.Length);
			Assert.AreEqual("IScratchPad", sf.Interface.InterfaceName);
			Assert.AreEqual(Parser.ExtractInterfaceName(src), sf.Interface.InterfaceName);
			// Four members: the property, both MethodName overloads kept apart, and the event.
			Assert.AreEqual(4, sf.Interface.Members.Count);
		}

		/// <summary>
		/// The included interface is read from a file. This test depends on IIncludedInterface.cs
		/// being found from the given path and declaring IncludedInterfaceMethod, a using of
		/// IncludedNamespace and IncludedDelegate.
		/// </summary>
		[Test]
		public void ParseSourceFile_MergesIncludedSourceFiles()
		{
			string src =
"using System;\r\n" +
"using LocalNamespace;\r\n" +
"\r\n" +
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	public delegate void LocalDelegate();\r\n" +
"\r\n" +
"	/// <mock><includeInterface>IIncludedInterface.cs</includeInterface><superClass>SuperClass</superClass></mock>\r\n" +
"	public interface IScratchPad : IIncludedInterface\r\n" +
"	{\r\n" +
"		void LocalInterfaceMethod();\r\n" +
"	}\r\n" +
"}";
			SourceFile sf = Parser.ParseSourceFile(src, "../../Tests/IScratchPad.cs");

			// FileName is stored exactly as passed, relative segments included.
			Assert.AreEqual("../../Tests/IScratchPad.cs", sf.FileName);
			Assert.AreEqual("IScratchPad", sf.Interface.InterfaceName);
			Assert.AreEqual(Parser.ExtractNamespace(src), sf.Namespace);
			// IIncludedInterface is already in the base list and appears only once after
			// SuperClass, not again because of the include.
			AssertArraysEqual(new string[]{ "SuperClass", "IIncludedInterface" }, sf.SupertypeNames);
			Assert.AreEqual(1, sf.IncludedInterfacePaths.Length);
			Assert.AreEqual("IIncludedInterface.cs", sf.IncludedInterfacePaths[0]);
			// Merging appends the included interface's members after the local ones. Using lines
			// and custom delegates below follow the same local-first order.
			Assert.AreEqual(2, sf.Interface.Members.Count);
			Assert.IsTrue(sf.Interface.Members[0] is MethodMember);
			Assert.IsTrue(sf.Interface.Members[1] is MethodMember);
			MethodMember mm1 = (MethodMember)sf.Interface.Members[0];
			MethodMember mm2 = (MethodMember)sf.Interface.Members[1];
			Assert.AreEqual("LocalInterfaceMethod", mm1.MethodName);
			Assert.AreEqual("IncludedInterfaceMethod", mm2.MethodName);
			Assert.AreEqual(3, sf.UsingLines.Count);
			Assert.AreEqual("using System;", sf.UsingLines[0]);
			Assert.AreEqual("using LocalNamespace;", sf.UsingLines[1]);
			Assert.AreEqual("using IncludedNamespace;", sf.UsingLines[2]);
			Assert.AreEqual(2, sf.CustomDelegates.Count);
			Assert.AreEqual("LocalDelegate", sf.CustomDelegates[0].Name);
			Assert.AreEqual("IncludedDelegate", sf.CustomDelegates[1].Name);
		}

		/// <summary>
		/// The interface here comes before the delegate it uses, and the file also holds a #region
		/// and an EventArgs class. Generation must still find the delegate and emit code only for
		/// the interface and its delegates.
		/// </summary>
		[Test]
		public void CreateMockFromInterface_HappyHappyHappy()
		{
			string src =
"using System;\r\n" +
"\r\n" +
"namespace AlvaDor.Atlas.View\r\n" +
"{\r\n" +
"	/// <summary>\r\n" +
"	/// Optional interface for model classes.  Models implement this interface when they require\r\n" +
"	/// popup forms to be displayed.  This service is provided by the <see cref=\"Viewer\"/>, via\r\n" +
"	/// <see cref=\"RegisterModelForServices\"/>.\r\n" +
"	/// </summary>\r\n" +
"	public interface IPopUpFormRequestor\r\n" +
"	{\r\n" +
"		event PopUpFormRequiredHandler PopUpFormRequired;\r\n" +
"	}\r\n" +
"\r\n" +
"				#region Delegate and event args\r\n" +
"\r\n" +
"	public delegate void PopUpFormRequiredHandler(object sender, PopUpFormRequiredEventArgs e);\r\n" +
"\r\n" +
"	public sealed class PopUpFormRequiredEventArgs : EventArgs\r\n" +
"	{\r\n" +
"		IHostableModel _model;\r\n" +
"\r\n" +
"		public PopUpFormRequiredEventArgs(IHostableModel model)\r\n" +
"		{\r\n" +
"			_model = model;\r\n" +
"		}\r\n" +
"\r\n" +
"		public IHostableModel HostableModel\r\n" +
"		{\r\n" +
"			get { return _model;}\r\n" +
"		}\r\n" +
"	}\r\n" +
"\r\n" +
"				#endregion\r\n" +
"}";
			string expectedResult =
"using System;\r\n" +
"using Brarerex.Tools.MockGen;\r\n" +
"\r\n" +
"// mock generated from: TestFile.cs\r\n" +
"namespace AlvaDor.Atlas.View.Tests\r\n" +
"{\r\n" +
"	public class MockPopUpFormRequestor : IPopUpFormRequestor\r\n" +
"	{\r\n" +
"		public event PopUpFormRequiredHandler PopUpFormRequired;\r\n" +
"		public void Fire_PopUpFormRequired(PopUpFormRequiredEventArgs e)\r\n" +
"		{\r\n" +
"			PopUpFormRequired(this, e);\r\n" +
"		}\r\n" +
"	}\r\n" +
"\r\n" +
"	public class PopUpFormRequiredCounter\r\n" +
"	{\r\n" +
"		public int Count = 0;\r\n" +
"		public object LastSender;\r\n" +
"		public PopUpFormRequiredEventArgs LastArgs;\r\n" +
"		public void Handler(object sender, PopUpFormRequiredEventArgs e)\r\n" +
"		{\r\n" +
"			Count++;\r\n" +
"			LastSender = sender;\r\n" +
"			LastArgs = e;\r\n" +
"		}\r\n" +
"	}\r\n" +
"}";
			Assert.AreEqual(expectedResult,
				Generator.CreateMockFromInterface(src, "TestFile.cs"));
		}

		/// <summary>
		/// Generate is given a file path and the source text, and must return the ASCII bytes of
		/// CreateMockFromInterface for the same inputs.
		/// </summary>
		[Test]
		public void Generate_AsVisualStudioCallsTheCustomTool()
		{
			string src =
"namespace Brarerex.Tools.MockGen.Tests\r\n" +
"{\r\n" +
"	/// <mock><superClass>SuperClass</superClass><includeInterface>IIncludedInterface.cs</includeInterface></mock>\r\n" +
"	public interface IHosted : IIncludedInterface\r\n" +
"	{\r\n" +
"		void HostedMethod();\r\n" +
"	}\r\n" +
"}";
			byte[] bytes = new Generator().Generate("../../Tests/IHosted.cs", src);
			// The bytes are decoded back to a string so the fragments below can be searched for.
			string code = Encoding.ASCII.GetString(bytes);
			Assert.AreEqual(Encoding.ASCII.GetBytes(Generator.CreateMockFromInterface(src, "../../Tests/IHosted.cs")), bytes);
			// The class list puts the superclass first, then the interface's supertypes, then the
			// interface itself.
			StringAssert.Contains("\tpublic class MockHosted : SuperClass, IIncludedInterface, IHosted\r\n", code);
			StringAssert.Contains("\t\tpublic void IncludedInterfaceMethod()\n", code);
			// IncludedDelegate has no Handler suffix, so its counter class is just the name plus
			// "Counter".
			StringAssert.Contains("\tpublic class IncludedDelegateCounter\r\n", code);
		}

		[Test]
		public void ParseErrors()
		{
			try
			{
				// A bare "int Number;" has neither parentheses nor braces, so it is neither a
				// method nor a property and must throw NotSupportedException.
				Parser.ParseMember("int Number;");
				Assert.Fail("Expected NotSupportedException.");
			}
			catch (NotSupportedException)
			{
			}
			try
			{
				// "event EventHandler;" has only two whitespace-separated tokens where three are
				// required.
				Parser.ParseMember("event EventHandler;");
				Assert.Fail("Expected exception.");
			}
			catch (Exception ex)
			{
				Assert.AreEqual("Must be 3 parts to an event declaration.", ex.Message);
			}
			try
			{
				// Without an access modifier, only three tokens come before "(", and the delegate
				// is rejected because four are expected.
				Parser.ExtractDelegates("delegate void Later();");
				Assert.Fail("Expected exception.");
			}
			catch (Exception ex)
			{
				Assert.AreEqual("Expect 4 parts to the delegate definition prior to the parameter list.", ex.Message);
			}
		}

		[Test]
		public void ExtractParameters_SimpleCase()
		{
			// A parameter without a modifier gets "" as its Modifier, not null.
			Parameter[] pArr = Parser.ExtractParameters("int i, object o");
			Assert.AreEqual(2, pArr.Length);
			
			Assert.AreEqual("", pArr[0].Modifier);
			Assert.AreEqual("int", pArr[0].TypeName);
			Assert.AreEqual("i", pArr[0].ParamName);

			Assert.AreEqual("", pArr[1].Modifier);
			Assert.AreEqual("object", pArr[1].TypeName);
			Assert.AreEqual("o", pArr[1].ParamName);
		}

		[Test]
		public void ExtractParameters_ComplexCase()
		{
			// out, ref and params are taken as modifiers and kept apart from the type. Array
			// brackets stay part of the type name, as in "string[]".
			Parameter[] pArr = Parser.ExtractParameters(
				"CustomType ct, out short s, ref IList il, params string[] names");
			Assert.AreEqual(4, pArr.Length);
			
			Assert.AreEqual("", pArr[0].Modifier);
			Assert.AreEqual("CustomType", pArr[0].TypeName);
			Assert.AreEqual("ct", pArr[0].ParamName);

			Assert.AreEqual("out", pArr[1].Modifier);
			Assert.AreEqual("short", pArr[1].TypeName);
			Assert.AreEqual("s", pArr[1].ParamName);

			Assert.AreEqual("ref", pArr[2].Modifier);
			Assert.AreEqual("IList", pArr[2].TypeName);
			Assert.AreEqual("il", pArr[2].ParamName);

			Assert.AreEqual("params", pArr[3].Modifier);
			Assert.AreEqual("string[]", pArr[3].TypeName);
			Assert.AreEqual("names", pArr[3].ParamName);
		}
	}
}
