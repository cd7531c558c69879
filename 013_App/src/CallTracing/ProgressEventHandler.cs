namespace CallTracing {

public delegate void ProgressEventHandler(object sender, global::CallTreeModel.ProgressEventArgs e);
}

namespace NameUtilities {

/// <summary>
/// Returns true when the user canceled the running work.
/// </summary>
public delegate bool CancelCheckEventHandler(object sender);
}
