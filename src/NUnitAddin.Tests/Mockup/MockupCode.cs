/*
 * Declares an interface with a property, two overloaded methods and an event.
 */
using System;

namespace Brarerex.Tools.MockGen.Tests
{
	public interface ScratchPad
	{
		int Number { get; }
		void MethodName();
		void MethodName(int number);
		event System.EventHandler MyEvent;
	}
}
