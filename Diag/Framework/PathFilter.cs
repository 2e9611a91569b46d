using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Provides a simple wildcard matching of paths.
	/// </summary>
	public class PathFilter
	{
		string[] parts;
		static char[] wildcards = "*?".ToCharArray();

		/// <summary>
		/// Initialize a new instance of the <see cref="PathFilter"/> class.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="allow_partial_patterns">Specifies if a path can match a filter of just a filename.</param>
		public PathFilter(string filter, bool allow_partial_patterns = false)
		{
			// The filter and the paths in Matches get the same normalization: forward slashes and
			// lower case. This makes matching case-insensitive.
			filter = filter.Replace('\\', '/');
			filter = filter.ToLowerInvariant();
			///handles relative directories
			bool rooted = filter.StartsWith("//") || IsDriveRooted(filter);
			if (allow_partial_patterns == true && rooted == false)
				filter = "**/" + filter;
			filter = filter.ReplaceRecursive("//", "/");
			filter = filter.ReplaceRecursive("/**/**/", "/**/");
			if (filter.StartsWith("**/**/"))
				filter = filter.Substring(3);
			// A leading "/" leaves an empty first part, which only matches a path whose first
			// segment is also empty. "c:/x" splits into "c:" and "x".
			parts = filter.Split('/');
			for (int i = 0; i < parts.Length; i++)
				if (parts[i] != "**")
					parts[i].ReplaceRecursive("**", "*");
		}

		/// <summary>
		/// Determines if the specified path/filename matches the filter. Both forward and backward slash
		/// delimiters are both acceptable.
		/// </summary>
		/// <param name="s">Path to be checked against the current filter.</param>
		public bool Matches(string s)
		{
			s = s.Replace('\\', '/');
			s = s.ReplaceRecursive("//", "/");
			s = s.ToLowerInvariant();
			string[] path = s.Split('/');
			return MatchFilter(parts, 0, path, 0);
		}

		bool MatchFilter(string[] filter, int filter_index, string[] path, int path_index)
		{
			/// we got all the way through the filter, if the path is also at the end, then we matched the filter
			if (filter_index >= filter.Length)
			{
				if (path_index >= path.Length)
					return true;
				return false;
			}

			/// we got to the end of the path before matching the whole filter.
			if (path_index >= path.Length)
				return false;

			/// handle the '**' single token which matches one or more directories
			if (filter[filter_index] == "**")
			{
				for (int i = path_index; i <= path.Length; i++)
					if (MatchFilter(filter, filter_index + 1, path, i) == true)
						return true;
				return false;
			}

			/// compare the filter part with the path, such as with wildcards
			if (MatchFilter(filter[filter_index], path[path_index]) == false)
				return false;

			return MatchFilter(filter, filter_index + 1, path, path_index + 1);
		}

		bool MatchFilter(string f, string p)
		{
			// A part without wildcards is a plain equality test.
			if (f.IndexOfAny(wildcards) < 0)
				return f == p;
			return MatchFilter(f, 0, p, 0);
		}

		bool MatchFilter(string filter, int filter_index, string path, int path_index)
		{
			/// we got all the way through the filter, if the path is also at the end, then we matched the filter
			if (filter_index >= filter.Length)
			{
				if (path_index >= path.Length)
					return true;
				return false;
			}

			// A '*' left over once the segment is used up can still match zero characters.
			// "log*" matches "log".
			if (path_index >= path.Length && filter[filter_index] != '*')
				return false;

			if (filter[filter_index] == '*')
			{
				for (int i = path_index; i <= path.Length; i++)
					if (MatchFilter(filter, filter_index + 1, path, i) == true)
						return true;
				return false;
			}

			// '?' matches exactly one character.
			if (filter[filter_index] == path[path_index] || filter[filter_index] == '?')
				return MatchFilter(filter, filter_index + 1, path, path_index + 1);

			return false;
		}

		static bool IsDriveRooted(string path)
		{
			path = path.ToLowerInvariant();
			// Only a letter followed by a colon counts, such as "c:". "1:" does not.
			return path.Length >= 2 && path[1] == ':' && path[0] >= 'a' && path[0] <= 'z';
		}
	}
}
