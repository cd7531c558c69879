using System;
using System.Reflection;

namespace Shell
{
	/// <summary>
	/// Orders the reflection browser's rows by their names, ignoring case: modules by file name,
	/// types by name and methods by name, then signature.
	/// </summary>
	public partial class RowComparer
	{
		public int Compare(object x, object y)
		{
			int result = String.Compare(NameOf(x), NameOf(y), StringComparison.OrdinalIgnoreCase);
			return result != 0 ? result : String.Compare(x.ToString(), y.ToString(), StringComparison.Ordinal);
		}

		private static string NameOf(object item)
		{
			if (item is Module)
			{
				return ((Module)item).Name;
			}
			if (item is MemberInfo)
			{
				return ((MemberInfo)item).Name;
			}
			return item.ToString();
		}
	}
}
