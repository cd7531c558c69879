namespace App.ComApi {

/// <summary>
/// What a filter list needs to know of each entry.
/// </summary>
public interface IFilterState {
	bool IsActive { get; }
	bool IsComplexType { get; }
}
}
