/*
 * Passes text reads and writes straight to System.IO.File, with its paths and exceptions.
 */
namespace WorkAround.IO
{
	public static class File
	{
		public static string ReadAllText(string path)
		{
			return System.IO.File.ReadAllText(path);
		}

		public static void WriteAllText(string path, string contents)
		{
			System.IO.File.WriteAllText(path, contents);
		}
	}
}
