/*
 * Parses a C# interface source file by string scanning rather than a full grammar. ParseSourceFile
 * drives the work: it strips comments, reads include and super class tags from the raw text, and
 * pulls the namespace, using lines, interface name, supertypes and member sections from the
 * cleaned text. It then turns each section into an IMember, collects delegate declarations, and
 * recursively parses each included file, merging in its members, delegates and using lines. The
 * helpers are static, and several strip comments again themselves, so they accept either raw or
 * cleaned text.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Brarerex.Tools.MockGen
{
	public class Parser
	{
		public static string RemoveCommentLines(string code)
		{
			// Block comments are removed before line comments. Only lines that end up exactly
			// empty are dropped, so whitespace-only lines stay, and the remaining lines are
			// rejoined with CRLF.
			code = RemovePairedComments(code);

			StringBuilder result = new StringBuilder();
			foreach(string line in code.Split('\n'))
			{
				string newLine = WithoutEolComment(line);
				if (newLine!=string.Empty)
				{
					if (result.Length>0) result.Append("\r\n");
					result.Append(newLine);
				}
			}
			return result.ToString();
		}

		private static string WithoutEolComment(string line)
		{
			// A whole-line comment becomes empty so that the caller drops it; otherwise the text
			// from the first "//" onward is cut, so "int x; // n" gives "int x; ".
			if (line.Trim().StartsWith("//"))
				return string.Empty;
			int commentIndex = line.IndexOf("//");
			if (commentIndex!=-1) line = line.Substring(0, commentIndex);
			if (line.EndsWith("\r")) line = line.Substring(0, line.Length-1); // strip out left over carriage return
			return line;
		}

		private static string RemovePairedComments(string code)
		{
			string pattern = @"(\/\*)|(\*\/)";
			Regex commentRegex = new Regex(pattern);

			StringBuilder result = new StringBuilder();

			bool inComment = false;
			int startIndex = 0;

			for(Match match = commentRegex.Match(code); match.Success; match = match.NextMatch())
			{
				if (!inComment && match.Value=="/*")
				{
					result.Append( code.Substring(startIndex, match.Index-startIndex) );
					startIndex = -1;
					inComment = true;
				}
				else if (match.Value=="*/")
				{
					startIndex = match.Index + match.Value.Length;
					inComment = false;
				}
			}

			if (inComment)
				throw new ApplicationException("Unmatched comment found.");

			result.Append( code.Substring(startIndex, code.Length-startIndex) );

			return result.ToString();
		}

		public static UniqueStringCollection ExtractUsingLines(string code)
		{
			string cleanedCode = RemoveCommentLines(code);

			UniqueStringCollection usingLines = new UniqueStringCollection();
			// Only lines before the first line starting with public, internal or namespace are
			// scanned; lines are stored trimmed, and UniqueStringCollection drops duplicates.
			foreach(string line in cleanedCode.Split('\n'))
			{
				if (line.Trim().StartsWith("using"))
					usingLines.Add(line.Trim());
				if (line.Trim().StartsWith("public") || line.Trim().StartsWith("internal") || line.Trim().StartsWith("namespace"))
					break;
			}

			return usingLines;
		}

		public static string ExtractNamespace(string code)
		{
			// Takes the text between the first "namespace" and the next "{", so "namespace A.B {"
			// gives "A.B"; the result is null when there is no namespace.
			int nmspcIndex = code.IndexOf("namespace");
			if (nmspcIndex<0)
				return null;
			nmspcIndex += "namespace".Length;

			int openBraceIndex = code.IndexOf("{", nmspcIndex);
			return code.Substring(nmspcIndex, openBraceIndex-nmspcIndex).Trim();
		}

		public static string ExtractInterfaceName(string code)
		{
			// Captures the name after "interface" and allows an optional ": A, B" list before the
			// brace; when nothing matches, the group value is empty, so the result is "" rather
			// than null.
			Regex regex = new Regex(@"interface\s+(?<name>\w+)\s*(?::\s*(\w+)(?:\s*,\s*(\w+))*)?\s*{");
			Match m = regex.Match(code);
			return m.Groups["name"].Value;
		}

		public static string ExtractSuperClassName(string code)
		{
			// ParseSourceFile passes the raw text here, so a tag placed inside a comment is still
			// found. The text between the tags is returned untrimmed, and a missing close tag
			// throws.
			int scIndex = code.IndexOf("<superClass>");
			if (scIndex<0)
				return null;
			scIndex += "<superClass>".Length;

			int scEndIndex = code.IndexOf("</superClass>", scIndex);
			if (scEndIndex==-1)
				throw new Exception("<superClass> tag is not closed.");

			return code.Substring(scIndex, scEndIndex-scIndex);
		}

		public static string[] ExtractInterfaceSupertypeNames(string code)
		{
			code = RemoveCommentLines(code);

			int intIndex = code.IndexOf("interface");
			if (intIndex<0)
				return null;
			intIndex += "interface".Length;

			int openBraceIndex = code.IndexOf("{", intIndex);
			string namePartOfDef = code.Substring(intIndex, openBraceIndex-intIndex).Trim();

			// "IFoo : IBar, IBaz" yields IBar and IBaz; no colon yields an empty array, and no
			// "interface" at all yields null.
			int colonPos = namePartOfDef.IndexOf(":");
			if (colonPos < 0)
				return new string[0];

			ArrayList parents = new ArrayList();
			foreach(string parent in namePartOfDef.Substring(colonPos+1).Split(new char[] {',', ' ', '\t'}))
				if (parent.Trim().Length>0)
					parents.Add(parent.Trim());
			return (string[])parents.ToArray(typeof(string));
		}

		public static string ExtractInterfaceContent(string code)
		{
			int openBracket = code.IndexOf("{", code.IndexOf("interface"));
			int openBracketCount = 0;
			bool openFlag = false;
			int charCount = 0;
			// Counts characters from the opening brace until the depth returns to zero, so nested
			// property braces stay inside; after the outer braces are stripped, "{ int X { get; }
			// }" gives "int X { get; }".
			for(int i=openBracket; i<code.Length; i++)
			{
				if (code[i]=='{')
				{
					openFlag = true;
					openBracketCount++;
				}
				else if (code[i]=='}')
					openBracketCount--;

				charCount++;

				if (openFlag && openBracketCount==0)
					break;
			}

			string section = code.Substring(openBracket, charCount).Trim();
			section = section.Substring(1, section.Length-2).Trim();

			return section;
		}

		public static string[] SplitInterfaceContent(string code)
		{
			string cleanedCode = RemoveCommentLines(code);
			ArrayList codeSections = new ArrayList();

			int startSectionIndex = 0;
			// Each pass takes whichever comes first. A ';' ends a method or event section, while a
			// '{' extends the section to the next '}' so that a property's accessors are included.
			// "int N { get; } void M();" gives "int N { get; }" and "void M();". Trailing text
			// holding neither ';' nor '{' is not returned.
			while (startSectionIndex <= cleanedCode.Length)
			{
				int nextSemiColon = cleanedCode.IndexOf(';', startSectionIndex);
				int nextOpenBracket = cleanedCode.IndexOf('{', startSectionIndex);

				if (nextSemiColon<0 && nextOpenBracket<0) break;

				if ((nextSemiColon>0 && nextOpenBracket>0 && nextSemiColon<nextOpenBracket) || 
					(nextSemiColon>0 && nextOpenBracket<0))
				{
					string section = cleanedCode.Substring(startSectionIndex, nextSemiColon-startSectionIndex+1).Trim();
					// Each section is also echoed to the console.
					Console.WriteLine(section);
					codeSections.Add(section);
					startSectionIndex = nextSemiColon+1;
				}
				else if (nextOpenBracket>0)
				{
					int nextCloseBracket = cleanedCode.IndexOf('}', nextOpenBracket);

					string section = cleanedCode.Substring(startSectionIndex, nextCloseBracket-startSectionIndex+1).Trim();
					Console.WriteLine(section);
					codeSections.Add(section);
					startSectionIndex = nextCloseBracket+1;
				}
				else
					throw new Exception("what's going on?");
			}

			return (string[]) codeSections.ToArray(typeof(string));
		}

		public static IMember ParseMember(string code)
		{
			code = RemoveCommentLines(code).Trim();

			// A leading event keyword is tested first, then any '{' for a property, then '(' for a
			// method, so "int Number { get; }" is a property and "void M(int n);" is a method;
			// anything else throws NotSupportedException.
			if (code.StartsWith("event"))
				return ParseEventMember(code);
			else if (code.IndexOf('{')>0)
				return ParsePropertyMember(code);
			else if (code.IndexOf('(')>0)
				return ParseMethodMember(code);
			else
				throw new NotSupportedException("Unsupported code section:\n" + code);
		}

		public static EventMember ParseEventMember(string code)
		{
			if (code.EndsWith(";")) code = code.Substring(0, code.Length-1);

			// Exactly three words are required: "event System.EventHandler MyEvent" gives the
			// delegate System.EventHandler and the event MyEvent, and any other shape throws.
			string[] parts = WhiteSpaceSplit(code);
			if (parts.Length!=3) throw new Exception("Must be 3 parts to an event declaration.");
			if (parts[0]!="event") throw new Exception("Event declaration must start with 'event'.");

			return new EventMember(parts[1], parts[2]);
		}

		public static PropertyMember ParsePropertyMember(string code)
		{
			// The first two words are the type and the name, and the accessor flags come from the
			// "get;" and "set;" text, so "int Number { get; }" gives a getter only.
			string[] parts = WhiteSpaceSplit(code);
			bool hasSetter = code.IndexOf("set;")>0;
			bool hasGetter = code.IndexOf("get;")>0;

			return new PropertyMember(parts[1], parts[0], hasSetter, hasGetter);
		}

		public static MethodMember ParseMethodMember(string code)
		{
			// Only the first '(' and the first ')' are used, and the words before '(' give the
			// type and name, so "void MethodName(int number)" gives void, MethodName and one int
			// parameter.
			int parenIndex = code.IndexOf('(');
			int cparenIndex = code.IndexOf(')');

			string[] parts = WhiteSpaceSplit(code.Substring(0, parenIndex));
			string paramList = code.Substring(parenIndex+1, cparenIndex-parenIndex-1);

			Parameter[] parameters = ExtractParameters(paramList);

			return new MethodMember(parts[1], parts[0], parameters);
		}

		public static string[] WhiteSpaceSplit(string str)
		{
			// String.Split with no arguments splits on any whitespace, and the empty pieces left
			// by runs of spaces are dropped.
			string[] parts = str.Split();
			ArrayList result = new ArrayList();
			foreach(string part in parts)
				if (part.Trim().Length>0)
					result.Add(part.Trim());
			return (string[])result.ToArray(typeof(string));
		}

		public static SourceFile ParseSourceFile(string code, string sourceFileName)
		{
			// The cleaned text feeds the structural extractors, while the include and super class
			// tags are read from the raw text.
			string cleanedSourceFileContents = RemoveCommentLines(code);

			SourceFile sourceFile = new SourceFile();

			sourceFile.FileName = sourceFileName;

			sourceFile.IncludedInterfacePaths = ExtractIncludedInterfacePaths(code);
			string superClassName = ExtractSuperClassName(code);
			string[] superTypes = ExtractInterfaceSupertypeNames(cleanedSourceFileContents);

			// A super class is placed ahead of the interface's own supertypes, so
			// <superClass>Base</superClass> with ": IBar" gives Base, IBar.
			if (superClassName==null)
				sourceFile.SupertypeNames = superTypes;
			else
			{
				sourceFile.SupertypeNames = new string[superTypes.Length + 1];
				sourceFile.SupertypeNames[0] = superClassName;
				superTypes.CopyTo(sourceFile.SupertypeNames, 1);
			}

			sourceFile.Namespace = ExtractNamespace(cleanedSourceFileContents);
			sourceFile.UsingLines = ExtractUsingLines(cleanedSourceFileContents);

			sourceFile.Interface = new Interface();
			sourceFile.Interface.InterfaceName = ExtractInterfaceName(cleanedSourceFileContents);
			string[] memberSections = SplitInterfaceContent(ExtractInterfaceContent(cleanedSourceFileContents));
			for(int i=0; i<memberSections.Length; i++)
				sourceFile.Interface.Members.Add(ParseMember(memberSections[i]));

			sourceFile.AddCustomDelegates(ExtractDelegates(cleanedSourceFileContents));

			// Include paths are resolved against the directory of this file's name, and each
			// included file is parsed recursively, so its own includes are merged too;
			// UsingLines.AddRange skips lines that are already present.
			string dir = Path.GetDirectoryName(sourceFile.FileName);
			foreach(string includedInterfacePath in sourceFile.IncludedInterfacePaths)
			{
				string fullPath = Path.Combine(dir, includedInterfacePath);
				string contents = ReadFile(fullPath);
				SourceFile includedSrc = ParseSourceFile(contents, fullPath);

				sourceFile.Interface.Members.AddRange(includedSrc.Interface.Members);
				sourceFile.CustomDelegates.AddRange(includedSrc.CustomDelegates);
				sourceFile.UsingLines.AddRange(includedSrc.UsingLines);
			}

			return sourceFile;
		}

		private static string ReadFile(string path)
		{
			Stream stream = null;
			try
			{
				// The finally block closes the stream even when reading throws.
				stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader reader = new StreamReader(stream);
				return reader.ReadToEnd();
			}
			finally
			{
				if (stream!=null) stream.Close();
			}
		}

		public static DelegateDefinition[] ExtractDelegates(string code)
		{
			code = RemoveCommentLines(code);

			ArrayList definitions = new ArrayList();

			foreach(string line in code.Split('\n'))
			{
				string trimmedLine = line.Trim();
				// Only lines with a '(' and a standalone "delegate" word before it count. Such a
				// line must read modifier, delegate, return type, name: "public delegate void
				// EventHandler(object sender, EventArgs e)" gives EventHandler returning void,
				// while a line with two modifiers throws.
				if (trimmedLine.IndexOf('(')<0) continue;

				string defPart = trimmedLine.Substring(0, trimmedLine.IndexOf('('));
				string[] defParts = WhiteSpaceSplit(defPart);
				if (Array.IndexOf(defParts, "delegate")<0) continue;
				if (defParts.Length!=4) throw new Exception("Expect 4 parts to the delegate definition prior to the parameter list.");
				if (defParts[1]!="delegate") throw new Exception("Expected the keyword 'delegate' as the second word on line.");

				int parenIndex = trimmedLine.IndexOf('(');
				int cparenIndex = trimmedLine.IndexOf(')');
				string paramList = trimmedLine.Substring(parenIndex+1, cparenIndex-parenIndex-1);

				definitions.Add( new DelegateDefinition(defParts[3], defParts[2], ExtractParameters(paramList)) );
			}

			return (DelegateDefinition[])definitions.ToArray(typeof(DelegateDefinition));
		}

		public static Parameter[] ExtractParameters(string paramList)
		{
			ArrayList parameters = new ArrayList();

			// A comma-separated piece of three words is read as modifier, type, name; otherwise as
			// type then name. So "ref int x, string s" gives x as ref int and s as string. Blank
			// pieces are skipped, so "" gives an empty array.
			foreach(string paramDef in paramList.Split(','))
			{
				string[] parts = WhiteSpaceSplit(paramDef);
				if (parts.Length==0) continue;

				if (parts.Length==3)
					parameters.Add( new Parameter(parts[2], parts[1], parts[0]) );
				else
					parameters.Add( new Parameter(parts[1], parts[0]) );
			}

			return (Parameter[])parameters.ToArray(typeof(Parameter));
		}

		public static string[] ExtractIncludedInterfacePaths(string code)
		{
			ArrayList paths = new ArrayList();

			int pathStartIndex = 0;

			// Collects every <includeInterface> body in order, untrimmed; an unclosed tag throws.
			while ( (pathStartIndex = code.IndexOf("<includeInterface>", pathStartIndex))>-1 )
			{
				pathStartIndex += "<includeInterface>".Length;
				int pathEndIndex = code.IndexOf("</includeInterface>", pathStartIndex);
				if (pathEndIndex==-1)
					throw new Exception("<includeInterface> tag is not closed.");

				paths.Add( code.Substring(pathStartIndex, pathEndIndex-pathStartIndex) );
			}

			return (string[])paths.ToArray(typeof(string));
		}
	}
}
