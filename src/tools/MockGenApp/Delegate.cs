/*
 * Describes a delegate signature by its name, return type and parameters, along with the contract
 * for writing a counter class from that signature.
 */
namespace Brarerex.Tools.MockGen
{
	public interface IEventCounterWriter
	{
		string WriteEventCounter(DelegateDefinition def);
	}

	public struct DelegateDefinition
	{
		public string Name;
		public string ReturnTypeName;
		public Parameter[] Parameters;

		public DelegateDefinition(string name, string returnTypeName, Parameter[] parameters)
		{
			Name = name;
			ReturnTypeName = returnTypeName;
			Parameters = parameters;
		}
	}
}
