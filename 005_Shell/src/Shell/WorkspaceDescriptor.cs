namespace Shell
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Soap;

	/// <summary>
	/// The workspace file: a list of TraceConfig entries, one per project of the Workspace
	/// Explorer, and the entry named "Persistent" that holds the outputs of the Archive Explorer.
	/// Each explorer stores only its own part; Store keeps the other part as the file has it.
	/// </summary>
	[Serializable]
	public class WorkspaceDescriptor
	{
		public const string PersistentName = "Persistent";

		private ArrayList contents = new ArrayList();

		public ArrayList Contents
		{
			get { return contents; }
			set { contents = value; }
		}

		/// <summary>
		/// Config\Workspace.ice under the storage root.
		/// </summary>
		public static string FileName
		{
			get { return Path.Combine(ProjectStorage.StoragePaths.ConfigDir, "Workspace.ice"); }
		}

		/// <summary>
		/// The descriptor stored in the workspace file, or an empty one when there is none.
		/// </summary>
		public WorkspaceDescriptor Load()
		{
			WorkspaceDescriptor result = new WorkspaceDescriptor();
			if (File.Exists(FileName))
			{
				FileStream file = new FileStream(FileName, FileMode.Open, FileAccess.Read);
				try
				{
					SoapFormatter formatter = new SoapFormatter();
					result.Contents = (ArrayList)formatter.Deserialize(file);
				}
				finally
				{
					file.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the file: a descriptor holding the "Persistent" entry replaces the archive part,
		/// any other replaces the project part.
		/// </summary>
		public void Store()
		{
			bool archivePart = false;
			foreach (TraceConfig entry in contents)
			{
				if (entry.Filename == PersistentName)
				{
					archivePart = true;
				}
			}
			ArrayList stored = new ArrayList(contents);
			foreach (TraceConfig entry in Load().Contents)
			{
				if ((entry.Filename == PersistentName) != archivePart)
				{
					stored.Add(entry);
				}
			}
			FileStream file = new FileStream(FileName, FileMode.Create, FileAccess.Write);
			try
			{
				SoapFormatter formatter = new SoapFormatter();
				formatter.Serialize(file, stored);
			}
			finally
			{
				file.Close();
			}
		}
	}
}
