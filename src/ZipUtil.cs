using UnityEngine;

	public class ZipUtil
	{
		public ZipUtil ()
		{
		}

		/// <summary>
		/// The body is empty, so calling this extracts nothing.
		/// </summary>
		public static void Unzip (string zipFilePath, string location)
		{		

		}

		public static void Zip (string zipFileName, params string[] files)
		{
		}
	}
