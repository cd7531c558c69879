/*
 * Opens a module's metadata through a COM dispenser, binds a symbol reader to it, and caches one
 * SymbolFile per path in the static openFiles table. GetFunctionInfo finds a cached file and has
 * LoadFunctionInfo turn a method token's sequence points into a SourceInfo, cached per token. When
 * binding fails, a PdbNotFound handler may supply further search paths; otherwise the object keeps
 * no reader and gives no source info.
 */
namespace SymbolLoading {
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using CallTreeModel;

public class SymbolFile {
	private PdbNotFoundHandler pdbNotFound = null;
	public string FilePath;
	private global::App.ComApi.IStackWalker symbolReader;
	private global::Keys.IMetaDataImport metaDataImport;

	public event PdbNotFoundHandler PDBNotFound {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add {
			pdbNotFound += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove {
			pdbNotFound -= value;
		}
	}

	public static void ClearCache() {
		// Drops every cached file, cached nulls included, so the next Open builds a new one.
		openFiles.Clear();
	}

	public static SymbolFile Open(string path, bool askForPdb, PdbNotFoundHandler handler) {
		if(path == null || !File.Exists(path))
			return null;

		SymbolFile file = null;

		// A cached entry, even null, is reused only when no handler is wanted; asking for a PDB
		// always builds a new object and replaces the entry.
		if(!askForPdb) {
			if(openFiles.ContainsKey(path))
				return openFiles[path];
		}

		try {
			if(askForPdb) {
				file = new SymbolFile(path, handler);
			}
			else {
				file = new SymbolFile(path, null);
			}
		}
		catch {}

		// A constructor failure is swallowed and null is cached for the path, so later plain Opens
		// return null without retrying.
		openFiles[path] = file;

		return file;
	}

	Dictionary<uint, SourceInfo> functionInfoCache = new Dictionary<uint, SourceInfo>();

	private SymbolFile(string path, PdbNotFoundHandler handler) {
		if(this.pdbNotFound == null && handler != null) {
			this.pdbNotFound += handler;
		}

		global::NameUtilities.IMetaDataDispenser dispenser = new global::App.ComCalls.MetaDataDispenser();
		object emitScope = null;
		Guid classId = global::Keys.ComGuids.RuntimeClassId;
		Guid emitId = global::Keys.ComGuids.EmitInterfaceId;

		dispenser.DefineScope(ref classId, 0, ref emitId, out emitScope);

		object importScope = null;
		Guid importId = global::Keys.ComGuids.ImportInterfaceId;
		dispenser.OpenScope(path, 1u, ref importId, out importScope);

		this.metaDataImport = (global::Keys.IMetaDataImport)importScope;

		global::NameUtilities.ISymbolBinder binder = new SymbolBinder();

		string searchPath = ".";

		object reader = null;
		string fileName = Path.GetFileName(path).ToLower();
		string directory = Path.GetDirectoryName(path);

		// The search path lists the current directory and the module's directory, separated by
		// ';'.
		searchPath = "." + ";" + directory;

		// Retries binding with each path the handler returns. A null path, no handler, or a module
		// whose lower-case file name starts with system., microsoft. or mscorlib ends construction
		// with no symbol reader and FilePath left null.
		while(true) {
			try {
				reader = binder.GetReader(this.metaDataImport, path, searchPath, Int32.MaxValue);
				this.symbolReader = (global::App.ComApi.IStackWalker)reader;
				break;
			}
			catch {
				if(fileName.StartsWith("system.") || fileName.StartsWith("microsoft.") || fileName.StartsWith("mscorlib"))
					return;

				if(this.pdbNotFound != null) {
					searchPath = this.pdbNotFound(this, fileName, directory);
					if(searchPath == null)
						return;
				}
				else {
					return;
				}
			}
		}

		this.SetFilePath(path);
	}

	public static SourceInfo GetFunctionInfo(string path, uint token) {
		// Works only for paths opened earlier; any failure, including a cached null file, yields
		// null.
		if(!openFiles.ContainsKey(path))
			return null;

		SymbolFile file = openFiles[path];
		try {
			return file.LoadFunctionInfo(token);
		}
		catch {
			return null;
		}
	}

	internal SourceInfo LoadFunctionInfo(uint token) {
		if(this.symbolReader == null)
			return null;

		// Results are cached per token, so a method's sequence points are read once.
		if(functionInfoCache.ContainsKey(token))
			return functionInfoCache[token];

		global::CallTracing.IFrameInfo method = this.symbolReader.GetMethod(token);
		IntPtr[] documents = new IntPtr[1024];

		// At most 1000 sequence points are read per method.
		int[] lines = new int[1000];
		int[] columns = new int[1000];
		int[] endLines = new int[1000];
		int[] endColumns = new int[1000];
		int[] offsets = new int[1000];
		int count = 0;

		method.GetSequencePoints(1000, out count, offsets, documents, lines, columns, endLines, endColumns);

		string url = "";

		char[] buffer = new char[2048];
		int length = 0;

		SourceInfo info = new SourceInfo();

		for(int index = 0; index < count; index++) {
			// Points carrying this line value are skipped and add no line.
			if(lines[index] == 0xfeefee) {
				continue;
			}

			global::CallTracing.IFrameHandle document = (global::CallTracing.IFrameHandle)Marshal.GetObjectForIUnknown(documents[index]);

			document.GetUrl(buffer.Length, out length, buffer);
			// Each kept point overwrites url, so the document of the last one names the source
			// file.
			url = new string(buffer, 0, length - 1);

			info.ItemOffsets.Add(lines[index]);
			info.Module = this.ModulePath;
		}

		// Every returned document pointer is released after the loop, skipped points included.
		for(int index = 0; index < count; index++) {
			if(documents[index] != IntPtr.Zero) {
				Marshal.Release(documents[index]);
			}
		}

		if(url != null) {
			info.sourceFilePath = url;
			functionInfoCache[token] = info;
			return info;
		}
		else {
			info = null;
			return null;
		}
	}

	private string ModulePath {
		get {
			return FilePath;
		}
	}

	private static Dictionary<string, SymbolFile> openFiles = new Dictionary<string, SymbolFile>();
	private void SetFilePath(string path) {
		FilePath = path;
	}
}
}
