/*
 * Holds a parsed interface's name and its list of members.
 */
namespace Brarerex.Tools.MockGen
{
	public class Interface
	{
		public string InterfaceName;
		public MemberCollection Members = new MemberCollection();
	}
}
