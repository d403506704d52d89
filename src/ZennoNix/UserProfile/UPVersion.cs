/*
 * Parses a dotted version string into two numbers and orders versions by them.
 */
using System;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A "major.minor" version, ordered by major then minor.
	/// </summary>
	public class UPVersion : IComparable<UPVersion>
	{
		public UPVersion(string version)
		{
			// Null counts as "0", a missing minor as 0, and parts after the second are ignored;
			// int.Parse throws on a non-numeric part. Example: "2.10" gives 2.10, which is above
			// "2.9" since 10 > 9.
			string[] parts = (version ?? "0").Split('.');
			Major = int.Parse(parts[0]);
			Minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
		}

		public int Major { get; private set; }
		public int Minor { get; private set; }

		public int CompareTo(UPVersion other)
		{
			// Major decides unless both majors are equal; for example, 3.0 against 2.9 compares 3
			// with 2.
			return Major != other.Major ? Major.CompareTo(other.Major) : Minor.CompareTo(other.Minor);
		}

		public static bool operator >=(UPVersion a, UPVersion b) { return a.CompareTo(b) >= 0; }
		public static bool operator <=(UPVersion a, UPVersion b) { return a.CompareTo(b) <= 0; }
		public static bool operator >(UPVersion a, UPVersion b) { return a.CompareTo(b) > 0; }
		public static bool operator <(UPVersion a, UPVersion b) { return a.CompareTo(b) < 0; }

		public override string ToString()
		{
			return Major + "." + Minor;
		}
	}
}
