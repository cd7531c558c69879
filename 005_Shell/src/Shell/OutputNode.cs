namespace Shell
{
	using System;
	using System.IO;
	using System.Xml;
	using ProjectStorage;
	using velnotec.SpeedTrace.Migration;
	using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

	/// <summary>
	/// A trace output (.prf) under its project in the Workspace Explorer. A new output lies in the
	/// temporary output folder until it is archived.
	/// </summary>
	public class OutputNode : ConfigFileNode
	{
		public OutputNode()
		{
			PathName = StoragePaths.TemporaryOutputDir;
			ImageIndex = SelectedImageIndex = 22;
		}

		/// <summary>
		/// Writes the output (the .prf text) into the temporary output folder under the given
		/// name; the trace words its RawData carries (base64) go to the ".rawdata" companion file,
		/// where the analyzer reads them.
		/// </summary>
		public static void Save(string data, string name)
		{
			string fileName = System.IO.Path.Combine(StoragePaths.TemporaryOutputDir, name);
			XmlDocument document = new XmlDocument();
			document.LoadXml(data);
			XmlNode raw = document.SelectSingleNode("/TraceOutput/TraceItems/RawData");
			if (raw != null && raw.InnerText.Length > 0)
			{
				File.WriteAllBytes(fileName + ".rawdata", Convert.FromBase64String(raw.InnerText));
				raw.InnerText = "";
			}
			document.Save(fileName);
		}

		/// <summary>The folder of the file, ending with a separator.</summary>
		public string Path
		{
			get { return PathName; }
			set { PathName = value; }
		}

		public string GetFileName()
		{
			return Text;
		}

		public string GetFullName()
		{
			return GetFilePath();
		}

		public string GetFullPath()
		{
			return System.IO.Path.GetFullPath(GetFilePath());
		}

		/// <summary>
		/// An output that is not archived is dropped with its files.
		/// </summary>
		public void Release()
		{
			DeleteFiles();
		}

		/// <summary>
		/// Moves the file (and its ".rawdata" companion) to the given full name.
		/// </summary>
		public void MoveTo(string fullName)
		{
			string source = GetFilePath();
			File.Move(source, fullName);
			if (File.Exists(source + ".rawdata"))
			{
				File.Move(source + ".rawdata", fullName + ".rawdata");
			}
			Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fullName)) + System.IO.Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Moves the output into the output folder and returns its node for the Archive Explorer.
		/// </summary>
		public ArchiveNode CreateArchiveNode()
		{
			ArchiveNode node = new ArchiveNode();
			MoveTo(System.IO.Path.Combine(StoragePaths.OutputDir, Text));
			node.Path = Path;
			node.Text = Text;
			if (Parent is ProjectNode)
			{
				node.ConfigName = ((ProjectNode)Parent).ConfigFilename;
			}
			return node;
		}
	}

	/// <summary>
	/// An output kept in the Archive Explorer, with the project it was recorded with.
	/// </summary>
	public class ArchiveNode : OutputNode
	{
		private string configName = "";
		private ProjectDocument configuration;
		private string guid = Guid.NewGuid().ToString();

		public string ConfigName
		{
			get { return configName; }
			set { configName = value; }
		}

		public ProjectDocument Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}

		/// <summary>Identifies the properties document of this output.</summary>
		public string GUID
		{
			get { return guid; }
		}

		/// <summary>
		/// Reads the project stored in the output file.
		/// </summary>
		public void LoadConfiguration(string fileName)
		{
			TraceOutput output = TraceOutputMigration.fromXml(fileName);
			if (output != null && output.Project != null)
			{
				configuration = ProjectDocument.Create(output.Project);
				if (output.Project.GUID != null && output.Project.GUID.Length > 0)
				{
					guid = output.Project.GUID;
				}
			}
		}

		/// <summary>
		/// Reads the project of the archived file and shows the node collapsed.
		/// </summary>
		public void CollapseFile(string fileName)
		{
			if (File.Exists(fileName))
			{
				LoadConfiguration(fileName);
			}
			Collapse();
		}

		public string GetFullFileName()
		{
			return GetFilePath();
		}

		public string GetStoredFileName()
		{
			return Text;
		}

		public void DeleteFile()
		{
			DeleteFiles();
		}

		public void RenameFile(string fullName)
		{
			MoveTo(fullName);
		}
	}
}
