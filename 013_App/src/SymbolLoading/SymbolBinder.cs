// The metadata and symbol reader shapes that SymbolFile calls, over Mono.Cecil: there is no COM
// runtime here, so the dispenser opens the assembly with Cecil and the binder reads its pdb.
namespace SymbolLoading {
using System;
using System.IO;
using Mono.Cecil;
using Mono.Cecil.Cil;

/// <summary>
/// Asked when no symbol file was found; returns further search folders (";"-separated), or null
/// to give up.
/// </summary>
public delegate string PdbNotFoundHandler(SymbolFile file, string fileName, string directory);

public class SymbolBinder : global::NameUtilities.ISymbolBinder {
	/// <summary>
	/// Looks for the assembly's pdb in each search folder and throws when none is there.
	/// </summary>
	public object GetReader(global::Keys.IMetaDataImport importer, string fileName, string searchPath, int searchPolicy) {
		ModuleDefinition module = ((global::App.ComCalls.MetaDataImport) importer).Module;
		string pdbName = Path.ChangeExtension(Path.GetFileName(fileName), ".pdb");

		foreach(string folder in searchPath.Split(new char[] {';'})) {
			string pdbPath = Path.Combine(folder, pdbName);
			if(folder.Length > 0 && File.Exists(pdbPath)) {
				module.ReadSymbols(new global::Mono.Cecil.Pdb.PdbReaderProvider().GetSymbolReader(module, pdbPath));
				return new SymbolReader(module);
			}
		}

		throw new FileNotFoundException("no symbol file", pdbName);
	}
}

public class SymbolReader : global::App.ComApi.IStackWalker {
	private ModuleDefinition module;

	public SymbolReader(ModuleDefinition module) {
		this.module = module;
	}

	public global::CallTracing.IFrameInfo GetMethod(uint token) {
		MethodDefinition method = this.module.LookupToken((int) token) as MethodDefinition;
		if(method == null || !method.DebugInformation.HasSequencePoints)
			throw new ArgumentException("no symbols for method", "token");

		return new MethodSymbols(method.DebugInformation);
	}
}

public class MethodSymbols : global::CallTracing.IFrameInfo {
	private MethodDebugInformation information;

	public MethodSymbols(MethodDebugInformation information) {
		this.information = information;
	}

	/// <summary>
	/// Each document pointer is a counted reference that the caller releases.
	/// </summary>
	public void GetSequencePoints(int size, out int count, int[] offsets, IntPtr[] documents, int[] lines, int[] columns, int[] endLines, int[] endColumns) {
		count = Math.Min(size, this.information.SequencePoints.Count);

		for(int index = 0; index < count; index++) {
			SequencePoint point = this.information.SequencePoints[index];

			offsets[index] = point.Offset;
			documents[index] = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(new SourceDocument(point.Document.Url));
			lines[index] = point.StartLine;
			columns[index] = point.StartColumn;
			endLines[index] = point.EndLine;
			endColumns[index] = point.EndColumn;
		}
	}
}

public class SourceDocument : global::CallTracing.IFrameHandle {
	private string url;

	public SourceDocument(string url) {
		this.url = url;
	}

	/// <summary>
	/// Copies the url with a terminating null; length counts the null.
	/// </summary>
	public void GetUrl(int size, out int length, char[] buffer) {
		length = Math.Min(this.url.Length, size - 1);
		this.url.CopyTo(0, buffer, 0, length);
		buffer[length] = '\0';
		length += 1;
	}
}
}

namespace App.ComCalls {
using System;
using Mono.Cecil;

public class MetaDataDispenser : global::NameUtilities.IMetaDataDispenser {
	public void DefineScope(ref Guid classId, uint flags, ref Guid interfaceId, out object scope) {
		scope = new object();
	}

	/// <summary>
	/// Throws when the file is not an assembly.
	/// </summary>
	public void OpenScope(string path, uint flags, ref Guid interfaceId, out object scope) {
		ReaderParameters parameters = new ReaderParameters();
		parameters.InMemory = true;
		scope = new MetaDataImport(ModuleDefinition.ReadModule(path, parameters));
	}
}

public class MetaDataImport : global::Keys.IMetaDataImport {
	public ModuleDefinition Module;

	public MetaDataImport(ModuleDefinition module) {
		this.Module = module;
	}
}
}

namespace NameUtilities {
using System;

public interface IMetaDataDispenser {
	void DefineScope(ref Guid classId, uint flags, ref Guid interfaceId, out object scope);
	void OpenScope(string path, uint flags, ref Guid interfaceId, out object scope);
}

public interface ISymbolBinder {
	object GetReader(global::Keys.IMetaDataImport importer, string fileName, string searchPath, int searchPolicy);
}
}

namespace Keys {
using System;

public interface IMetaDataImport {
}

/// <summary>
/// Ids of the metadata dispenser and of its emit and import scopes.
/// </summary>
public class ComGuids {
	public static readonly Guid RuntimeClassId = new Guid("E5CB7A31-7512-11d2-89CE-0080C792E5D8");
	public static readonly Guid EmitInterfaceId = new Guid("BA3FEE4C-ECB9-4e41-83B7-BEE3DD2B4108");
	public static readonly Guid ImportInterfaceId = new Guid("7DAC8207-D3AE-4c75-9B67-92801A497D44");
}
}

namespace App.ComApi {

public interface IStackWalker {
	global::CallTracing.IFrameInfo GetMethod(uint token);
}
}

namespace CallTracing {
using System;

public interface IFrameInfo {
	void GetSequencePoints(int size, out int count, int[] offsets, IntPtr[] documents, int[] lines, int[] columns, int[] endLines, int[] endColumns);
}

public interface IFrameHandle {
	void GetUrl(int size, out int length, char[] buffer);
}
}
