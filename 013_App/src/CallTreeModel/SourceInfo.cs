/*
 * Holds a function's source file path, module and line numbers; SourcePart rereads the whole file
 * on each call and joins those 1-based lines with newlines, or returns null when there are none.
 */
namespace CallTreeModel {
using System;
using System.Collections;
using System.IO;

public class SourceInfo {

	public string sourceFilePath;
	public string Module;
	public ArrayList ItemOffsets = new ArrayList();

	public string SourcePart {
		get {
			StreamReader reader = new StreamReader(sourceFilePath);

			string content = reader.ReadToEnd();

			string[] lines = content.Split(new char[] {'\n'});

			string part = null;

			for(int index = 0; index < ItemOffsets.Count; index++) {
				int line = (int) ItemOffsets[index];

				part += lines[line - 1] + System.Environment.NewLine;
			}

			return part;
		}
	}

}
}
