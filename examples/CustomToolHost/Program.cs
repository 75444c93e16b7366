using System;
using System.IO;
using Brarerex.Tools.MockGen;

namespace CustomToolHost
{
	// Plays Visual Studio's part: runs MockGen as the Custom Tool of an interface file.
	public class Program
	{
		public static int Main(string[] args)
		{
			// args[0] is the input interface file and args[1] the output path.
			string inputPath = Path.GetFullPath(args[0]);
			byte[] output;
			try
			{
				output = new Generator().Generate(inputPath, File.ReadAllText(inputPath));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
			// Written only after generation succeeds; an exception leaves args[1] untouched and
			// exits with 1.
			File.WriteAllBytes(args[1], output);
			return 0;
		}
	}
}
