/*
 * Keeps filter entries sorted by int key, plus a derived index of the active ones numbered from 0.
 * RefreshCounts must run after entries are added, removed or toggled, because ActiveCount,
 * GetActiveEntry and IsComplexType reflect only the last refresh.
 */
namespace App.Sorting {
using System;
using System.Collections;
using System.Collections.Generic;

public class FilterList<FilterEntryType> : SortedList<Int32, FilterEntryType> where FilterEntryType : global::App.ComApi.IFilterState {
	public void RefreshCounts() {
		// The active index is rebuilt first because HasComplexEntry scans only that index.
		ActiveCount = this.CountActiveEntries();
		IsComplexType = this.HasComplexEntry();
	}

	public FilterEntryType GetActiveEntry(int index) {
		// Valid indexes are 0 to ActiveCount - 1 in key order; any other index throws
		// KeyNotFoundException.
		return activeEntries[index];
	}

	public FilterList<FilterEntryType> Clone() {
		FilterList<FilterEntryType> copy = new FilterList<FilterEntryType>();

		// The copy is keyed 0 to Count - 1 in the current order, so gaps close up: keys 3 and 7
		// become 0 and 1.
		for(int index = 0; index < Count; index++) {
			FilterEntryType entry = this.Values[index];

			copy.Add(index, entry);
		}

		copy.RefreshCounts();

		return copy;
	}

	public ArrayList ToArrayList() {
		ArrayList list = new ArrayList();

		for(int index = 0; index < this.Count; index++) {
			FilterEntryType entry = this.Values[index];
			list.Add(entry);
		}

		return list;
	}

	private int CountActiveEntries() {
		this.activeEntries.Clear();
		int activeCount = 0;

		for(int index = 0; index < this.Count; index++) {
			FilterEntryType entry = this.Values[index];

			if(entry.IsActive) {
				this.activeEntries.Add(activeCount, entry);
				activeCount += 1;
			}
		}

		return activeCount;
	}

	public int ActiveCount {
		get {
			return activeCount;
		}
		set {
			activeCount = value;
		}
	}

	public bool IsComplexType {
		get {
			return isComplexType;
		}
		set {
			isComplexType = value;
		}
	}

	private bool HasComplexEntry() {
		for(int index = 0; index < activeEntries.Count; index++) {
			if(activeEntries[index].IsComplexType) {
				return true;
			}
		}

		return false;
	}

	private Dictionary<int, FilterEntryType> activeEntries;
	private int activeCount;
	private bool isComplexType;
	public FilterList() {
		activeEntries = new Dictionary<int, FilterEntryType>();
	}
}
}
