/*
 * Holds one parameter's name, type and modifier; the two-argument constructor sets an empty
 * modifier, which CreateParameterList treats as no modifier.
 */
namespace Brarerex.Tools.MockGen
{
	public struct Parameter
	{
		public string ParamName;
		public string TypeName;
		public string Modifier;

		public Parameter(string paramName, string typeName) : this(paramName, typeName, "")
		{
		}

		public Parameter(string paramName, string typeName, string modifier)
		{
			ParamName = paramName;
			TypeName = typeName;
			Modifier = modifier;
		}
	}
}
