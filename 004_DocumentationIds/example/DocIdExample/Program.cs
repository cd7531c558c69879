using System;
using DocumentationIds;

// Example: DocIdExample "<Namespace.Type.Method(args)/return>" | "<type name>" ...
// Prints DocIdBuilder's conversions for each member or type name given on the command line.
class Program {
	static void Main(string[] args) {
		foreach (string arg in args) {
			Console.WriteLine(arg);
			if (arg.IndexOf('(') >= 0) {
				string id = DocIdBuilder.ToDocumentationId(arg);
				Console.WriteLine("  ToDocumentationId:        " + id);
				Console.WriteLine("  ConvertMemberId:          " + DocIdBuilder.ConvertMemberId(id));
			}
			else {
				Console.WriteLine("  ConvertGenericName:       " + DocIdBuilder.ConvertGenericName(arg));
				Console.WriteLine("  ReplaceTypeNames(,true):  " + DocIdBuilder.ReplaceTypeNames(arg, true));
				Console.WriteLine("  ReplaceTypeNames(,false): " + DocIdBuilder.ReplaceTypeNames(arg, false));
			}
		}
	}
}
