using System;
using System.IO;

namespace DalsaLix
{
	public class FileIO
	{
		/// <summary>
		/// The folder of the running program, ending with the directory separator.
		/// </summary>
		public static string GetApplicationPath()
		{
			return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Returns null when the file can't be read.
		/// </summary>
		public static string FileToString(string path)
		{
			try
			{
				return File.ReadAllText(path);
			}
			catch
			{
				return null;
			}
		}

		public static void StringToFile(string text, string path)
		{
			File.WriteAllText(path, text);
		}
	}

	public class Shell
	{
		/// <summary>
		/// Opens the file with the system's own program for it. Where there is none, the file is
		/// left as it is.
		/// </summary>
		public static void Execute(string file)
		{
			try
			{
				System.Diagnostics.Process.Start(file);
			}
			catch { }
		}
	}
}
