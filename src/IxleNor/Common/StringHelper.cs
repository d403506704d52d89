/*
 * String helpers: a lower-case MD5 hex digest, and parsing a URL's query into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace IxleNor.Common
{
	public static class StringHelper
	{
		/// <summary>
		/// Lower-case hex MD5 of the UTF-8 text.
		/// </summary>
		public static string Md5Sum(string text)
		{
			// Null hashes the same as an empty string.
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		/// <summary>
		/// The query parameters of a URL ("a?x=1&amp;y=2", also after '#'), unescaped.
		/// </summary>
		public static Dictionary<string, string> ParseUrlParameters(string url)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			// Only the text after the first '?' or '#' is parsed; with neither, the whole URL is.
			int start = url.IndexOfAny(new[] { '?', '#' });
			string query = start >= 0 ? url.Substring(start + 1) : url;
			// Splitting on '?' and '#' too lets the fragment's parameters join the query's.
			foreach (string part in query.Split('&', '?', '#'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				int eq = part.IndexOf('=');
				string key = Uri.UnescapeDataString((eq >= 0 ? part.Substring(0, eq) : part).Replace('+', ' '));
				string value = eq >= 0 ? Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' ')) : string.Empty;
				// A repeated key keeps its last value. For example, "a?x=1&x=2&y" gives x=2 and
				// y="".
				result[key] = value;
			}
			return result;
		}
	}
}
