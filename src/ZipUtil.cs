using System.IO;
using System.IO.Compression;
using UnityEngine;

	public class ZipUtil
	{
		public ZipUtil ()
		{
		}

		/// <summary>
		/// Extracts every entry into the folder, replacing files of the same name.
		/// </summary>
		public static void Unzip (string zipFilePath, string location)
		{		
			ZipFile.ExtractToDirectory (zipFilePath, location, true);
		}

		public static void Zip (string zipFileName, params string[] files)
		{
			using (ZipArchive zip = new ZipArchive (File.Create (zipFileName), ZipArchiveMode.Create)) {
				foreach (string file in files)
					zip.CreateEntryFromFile (file, Path.GetFileName (file));
			}
		}
	}
