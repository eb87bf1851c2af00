namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// WindowsPathUtils provides simple utilities for handling windows paths.
	/// </summary>
	public abstract class WindowsPathUtils
	{
		
		// Prevent instantiation of this class
		internal WindowsPathUtils()
		{
		}
		
		/// <summary>
		/// Remove any path root present in the path
		/// </summary>
		public static string DropPathRoot(string path)
		{
			string result = path;
			
			// A null or empty path is returned as it is.
			if ( path != null && path.Length > 0 ) {
				if ( path[0] == '\\' || path[0] == '/' ) {
					if ( path.Length > 1 && (path[1] == '\\' || path[1] == '/') ) {
						int cutPoint = 2;
						int adjacentDirectorySeparators = 2;
						
						// Skips the server name, then the share name. The counter starts at 2 and
						// drops at each separator, so the loop stops at the second separator. For
						// example, "\\srv\share\dir\f" gives "dir\f".
						while ( cutPoint < path.Length && (path[cutPoint] != '\\' && path[cutPoint] != '/' || --adjacentDirectorySeparators > 0) ) {
							++cutPoint;
						}
						++cutPoint;
						if ( cutPoint < path.Length ) {
							result = path.Substring(cutPoint);
						} else {
							// A bare server or share root leaves nothing.
							result = "";
						}
					}
				} else if ( path.Length > 1 && path[1] == ':' ) {
					// Drops "C:", and also the separator when one follows. For example, "C:\x" and
					// "C:x" both give "x".
					int dropCount = 2;
					if ( path.Length > 2 ) {
						if ( path[2] == '\\' || path[2] == '/' ) {
							dropCount = 3;
						}
					}
					result = result.Remove(0, dropCount);
				}
			}
			
			return result;
		}
	}
}
