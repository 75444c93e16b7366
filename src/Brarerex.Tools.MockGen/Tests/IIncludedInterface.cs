/*
 * Declares a one-method interface and a delegate, both parameterless and returning void.
 */
using IncludedNamespace;

namespace Brarerex.Tools.MockGen.Tests
{
	public interface IIncludedInterface
	{
		void IncludedInterfaceMethod();
	}

	public delegate void IncludedDelegate();
}
