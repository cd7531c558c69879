/*
 * A configuration tree node whose file path is the base PathName joined directly to the node text.
 * DeleteFiles removes that file and a companion file with ".rawdata" appended, skipping either one
 * if it is absent.
 */
namespace Shell
{
	using System.IO;
	using System.Windows.Forms;
	using static velnotec.ipTrace.RemoteObject.Msg;

	public class ConfigFileNode:ConfigNodeBase{
		public void DeleteFiles(){
			string s = GetFilePath();
			if (File.Exists (s))
				File.Delete (s);

			string ss = s+".rawdata";
			if (File.Exists (ss))
				File.Delete (ss);
		}
		
		public string GetFilePath(){
			return base.PathName+this.Text;
		}

		public override string GetStoragePath(){
			return base.PathName+this.Text;
		}

		public string GetDisplayName(){
			return this.Text;
		}

	}
}
