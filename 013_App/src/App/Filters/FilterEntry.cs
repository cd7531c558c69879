/*
 * Holds one filter entry: name, module, thread and process patterns, a result cap, and three
 * ranges. Each range is parsed from "min;max" text, where an empty side or "*" leaves that bound
 * unset. FilterList reads IsActive and IsComplexType to decide which entries apply and whether
 * matching needs brace-joined call paths. ParseDuration turns text with an ns, µs, ms or s suffix
 * into seconds; DurationRange2.Parse uses it when no unit factor is given.
 */
namespace App.Filters {
using System;

public class FilterEntry : global::App.ComApi.IFilterState {
	public bool IncludeMatches;
	public bool ExcludeMatches;

	public bool IsComplexType {
		get {
			// A brace in the name pattern makes the entry complex, and CallTreeNode then matches
			// it against brace-joined ancestor paths such as "{A}{B}" instead of the bare name.
			return this.NameFilter.IndexOf("{") >= 0;
		}
	}

	public bool IsActive {
		get {
			return (this.ExcludeMatches || this.IncludeMatches);
		}
	}

	public static double ParseDuration(string text) {
		double factor = 0;
		// An empty separator array makes TrimEnd remove trailing whitespace.
		text = text.TrimEnd(new char[] {});

		// Suffixes are tested longest first because ns, µs and ms also end with s. For example,
		// "250ms" becomes "250" × 0.001 = 0.25.
		if(text.EndsWith("ns")) {
			text = text.Replace("ns", "").TrimEnd(new char[] {});
			factor = 0.000000001;
		}
		else if(text.EndsWith("µs")) {
			text = text.Replace("µs", "").TrimEnd(new char[] {});
			factor = 0.000001;
		}
		else if(text.EndsWith("ms")) {
			text = text.Replace("ms", "").TrimEnd(new char[] {});
			factor = 0.001;
		}
		else if(text.EndsWith("s")) {
			text = text.Replace("s", "").TrimEnd(new char[] {});
			factor = 1;
		}

		return double.Parse(text) * factor;
	}

	public string NameFilter = "*";

	public string ModuleFilter = "*";

	public string ThreadFilter = "*";

	public string ProcessFilter = "*";

	public int MaxResults = -1;

	public FilterEntry.DateTimeRange CountRange = new FilterEntry.DateTimeRange();

	public FilterEntry.DurationRange2 DurationRange = new FilterEntry.DurationRange2();

	public FilterEntry.IntegerRange DateRange = new FilterEntry.IntegerRange();



	public class IntegerRange {

		public IntegerRange() {}

		public bool HasMinimum {
			get {
				// -1 is the unset marker, so -1 itself cannot serve as a bound.
				return (this.MinimumValue != -1);
			}
		}

		public bool HasMaximum {
			get {
				return (this.MaximumValue != -1);
			}
		}

		public long MinimumValue = -1;
		public long MaximumValue = -1;
		/// <summary>
		/// For example, "5;" sets only the minimum, ";9" only the maximum, and "5" or "1;2;3" throw
		/// because the split must give exactly two parts. Values go through int.Parse, so numbers
		/// outside the int range throw even though the fields are long.
		/// </summary>
		public static FilterEntry.IntegerRange Parse(string text) {
			FilterEntry.IntegerRange range = null;

			if(text.Trim() == "*" || text.Trim() == "") {
				range = new FilterEntry.IntegerRange();
			}
			else {
				range = new FilterEntry.IntegerRange();

				string[] parts = text.Trim().Split(new char[] {';'});
				if(parts.Length != 2)
					throw new ArgumentException("Range: [min];[max]");

				string minimumText = parts[0].Trim();
				string maximumText = parts[1].Trim();

				if(minimumText.Length > 0) {
					range.MinimumValue = int.Parse(minimumText);
				}

				if(maximumText.Length > 0) {
					range.MaximumValue = int.Parse(maximumText);
				}
			}

			return range;
		}
	}



	public class DateTimeRange {
		public bool HasMinimum {
			get {
				return (this.MinimumDate != DateTime.MinValue);
			}
		}

		public bool HasMaximum {
			get {
				return (this.MaximumDate != DateTime.MaxValue);
			}
		}

		public DateTimeRange() {}

		public DateTime MinimumDate = DateTime.MinValue;
		public DateTime MaximumDate = DateTime.MaxValue;
		/// <summary>
		/// DateTime.Parse gives a time-only string today's date, and such a bound is moved onto
		/// startDate's or endDate's day with its time of day kept. So "08:00;17:30" applies to the
		/// first and last trace days. A bound written with today's date is moved in the same way
		/// unless that trace day is today.
		/// </summary>
		public static FilterEntry.DateTimeRange Parse(string text, DateTime startDate, DateTime endDate) {
			FilterEntry.DateTimeRange range = null;

			if(text.Trim() == "*" || text.Trim() == "") {
				range = new FilterEntry.DateTimeRange();
			}
			else {
				string[] parts = text.Trim().Split(new char[] {';'});
				if(parts.Length != 2)
					throw new ArgumentException("Range: [min];[max]");

				range = new FilterEntry.DateTimeRange();

				string minimumText = parts[0].Trim();
				string maximumText = parts[1].Trim();

				if(minimumText.Length > 0) {
					range.MinimumDate = DateTime.Parse(minimumText);
					if(range.MinimumDate.Date != startDate.Date && range.MinimumDate.Date == DateTime.Today) {
						range.MinimumDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, range.MinimumDate.Hour, range.MinimumDate.Minute, range.MinimumDate.Second, range.MinimumDate.Millisecond);
					}
				}

				if(maximumText.Length > 0) {
					range.MaximumDate = DateTime.Parse(maximumText);
					if(range.MaximumDate.Date != endDate.Date && range.MaximumDate.Date == DateTime.Today) {
						range.MaximumDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, range.MaximumDate.Hour, range.MaximumDate.Minute, range.MaximumDate.Second, range.MaximumDate.Millisecond);
					}
				}
			}

			return range;
		}
	}



	public class DurationRange2 {
		public bool HasMinimum {
			get {
				return (this.MinimumDuration != -1);
			}
		}

		public bool HasMaximum {
			get {
				return (this.MaximumDuration != -1);
			}
		}

		public DurationRange2() {}

		public double MinimumDuration = -1;
		public double MaximumDuration = -1;
		/// <summary>
		/// A nonzero factor scales plain numbers: with factor 0.001, "5;20" gives 0.005 and 0.02.
		/// With factor 0, each side needs its own unit: "2ms;1s" gives 0.002 and 1.
		/// </summary>
		public static FilterEntry.DurationRange2 Parse(string text, double factor) {
			FilterEntry.DurationRange2 range = null;

			if(text.Trim() == "*" || text.Trim() == "") {
				range = new FilterEntry.DurationRange2();
			}
			else {
				range = new FilterEntry.DurationRange2();
				string[] parts = text.Trim().Split(new char[] {';'});
				if(parts.Length != 2)
					throw new ArgumentException("Range: [min];[max]");

				string minimumText = parts[0].Trim();
				string maximumText = parts[1].Trim();

				if(minimumText.Length > 0) {
					if(factor != 0) {
						range.MinimumDuration = double.Parse(minimumText) * factor;
					}
					else {
						range.MinimumDuration = FilterEntry.ParseDuration(minimumText);
					}
				}

				if(maximumText.Length > 0) {
					if(factor != 0) {
						range.MaximumDuration = double.Parse(maximumText) * factor;
					}
					else {
						range.MaximumDuration = FilterEntry.ParseDuration(maximumText);
					}
				}
			}

			return range;
		}
	}
}
}
