/*
 * Forwards path lookups to the IPathUtility passed to Configure. Configure must run first, since
 * every lookup dereferences the stored instance.
 */
namespace Albevo.Mobile.Core
{
	public static class PathUtility
	{
		private static IPathUtility Instance;
		
		public static void Configure(IPathUtility pathUtil)
		{
			Instance = pathUtil;
		}

		public static string GetDocumentsPath()
		{
			return Instance.GetDocumentsPath();
		}

		public static string GetLibraryPath()
		{
			return Instance.GetLibraryPath();
		}

		public static string GetLibraryPath(string subPath)
		{
			return Instance.GetLibraryPath(subPath);
		}
	}
}
