/*
 * Holds everything parsed from one interface file and resolves delegate names for event members.
 * Built-in framework delegate signatures, in both short and namespace-qualified form, are parsed
 * into a private list at construction. Delegates found in the source are kept separately as custom
 * delegates, and both lists feed Delegates and GetDelegate.
 */
using System;
using System.Collections;

namespace Brarerex.Tools.MockGen
{
	public class SourceFile
	{
		public string Namespace;
		public Interface Interface;
		public string FileName;
		public string[] SupertypeNames = new string[0];
		public string[] IncludedInterfacePaths = new string[0];
		public UniqueStringCollection UsingLines = new UniqueStringCollection();

		private readonly DelegateDefinitionCollection _frameworkDelegates = new DelegateDefinitionCollection();
		private readonly DelegateDefinitionCollection _customDelegates = new DelegateDefinitionCollection();

		public SourceFile()
		{
			// Each literal line has exactly four words before '(', as ExtractDelegates requires.
			_frameworkDelegates.AddRange( Parser.ExtractDelegates(
@"public delegate void EventHandler(object sender, EventArgs e);
public delegate void ClickEventHandler(object sender, ClickEventArgs e);
public delegate void CancelEventHandler(object sender, CancelEventArgs e);
public delegate void TreeViewEventHandler(object sender, TreeViewEventArgs e);
public delegate void System.EventHandler(object sender, System.EventArgs e);
public delegate void System.Windows.Forms.ClickEventHandler(object sender, System.Windows.Forms.ClickEventArgs e);
public delegate void System.ComponentModel.CancelEventHandler(object sender, System.ComponentModel.CancelEventArgs e);
public delegate void System.Windows.Forms.TreeViewEventHandler(object sender, System.Windows.Forms.TreeViewEventArgs e);
") );
		}

		/// <summary>
		/// Framework entries come first, so GetDelegate never returns a custom delegate that shares
		/// a framework name.
		/// </summary>
		public DelegateDefinition[] Delegates
		{
			get
			{
				ArrayList list = new ArrayList();
				list.AddRange(_frameworkDelegates);
				list.AddRange(_customDelegates);

				return (DelegateDefinition[]) list.ToArray(typeof(DelegateDefinition));
			}
		}

		/// <summary>
		/// Returns the live collection; Parser adds the delegates of included files through it.
		/// </summary>
		public DelegateDefinitionCollection CustomDelegates
		{
			get { return _customDelegates; }
		}

		public void AddCustomDelegate(DelegateDefinition delegateDefinition)
		{
			_customDelegates.Add(delegateDefinition);
		}

		public void AddCustomDelegates(DelegateDefinition[] delegateDefinitions)
		{
			_customDelegates.AddRange(delegateDefinitions);
		}

		/// <summary>
		/// Matching on Name is exact and case-sensitive; an unknown name gets an
		/// EventHandler(object sender, EventArgs e) signature instead of an error.
		/// </summary>
		public DelegateDefinition GetDelegate(string delegateName)
		{
			foreach(DelegateDefinition delegateDef in this.Delegates)
				if (delegateDef.Name==delegateName)
					return delegateDef;

			return new DelegateDefinition("EventHandler", "void", new Parameter[] {
																					  new Parameter("sender", "object"),
																					  new Parameter("e", "EventArgs") });
		}
	}
}
