// Stand-in for Visual Studio's custom-tool base class: Visual Studio, the host that loads
// a custom tool, does not run here. Generate is what its call to a custom tool comes to.
namespace CustomToolGenerator
{
	public abstract class BaseCodeGeneratorWithSite
	{
		protected abstract byte[] GenerateCode(string fileName, string contents);

		public byte[] Generate(string inputFilePath, string inputFileContents)
		{
			return GenerateCode(inputFilePath, inputFileContents);
		}
	}
}
