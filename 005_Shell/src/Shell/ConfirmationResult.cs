using System;

namespace Shell
{
	internal enum ConfirmationResult
	{
		Yes,
		YesToAll,
		No,
		Cancel,
		notDefined,
	}

	/// <summary>
	/// The connection state reported through the shared connection types.
	/// </summary>
	public enum ConnectionState
	{
		Offline,
		Pinged,
		Connected,
		Registered,
	}

	/// <summary>
	/// Type definition for delegate callback routine ConnectionChanged.
	/// </summary>
	public delegate void MessageHandler (object sender, string message);
	/// <summary>
	/// Type of delegate callback routine for changes of filterlist.
	/// </summary>
	public delegate void AssemblyPathHandler (string path);


}//end namespace
