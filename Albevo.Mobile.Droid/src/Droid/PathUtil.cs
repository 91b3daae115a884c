/*
 * Supplies the Android file locations for the shared PathUtility. Configure registers an instance,
 * and the Library folder sits beside the personal documents folder, reached through a
 * parent-directory step.
 */
using System;
using System.IO;
using Albevo.Mobile.Core;

namespace Albevo.Mobile.Droid
{
	public class PathUtil: IPathUtility
	{
		public PathUtil ()
		{
		}

		public static void Configure()
		{
			var pathUtil = new PathUtil ();
			PathUtility.Configure(pathUtil);
		}

		public string GetDocumentsPath()
		{
			return Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);
		}

		public string GetLibraryPath()
		{
			return Path.Combine (GetDocumentsPath(), "..", "Library");
		}

		public string GetLibraryPath(string subPath)
		{
			// subPath under the Library path, as the overload above gives it.
			return Path.Combine(GetLibraryPath(), subPath);
		}
	}
}
