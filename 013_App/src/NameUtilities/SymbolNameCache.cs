namespace NameUtilities {
using System;
using System.Collections;

public class SymbolNameCache {
	private const int BufferSize = 1024;
	private Hashtable names;

	public ICollection Keys {
		get {
			return this.names.Keys;
		}
	}

	private Hashtable ids = new Hashtable();

	public SymbolNameCache() {
		names = new Hashtable();
	}

	/// <summary>
	/// Stores the name of a function id; an id already known keeps its name unless replace is set.
	/// </summary>
	public void Add(uint id, string name, bool replace) {
		if(!replace && names.ContainsKey(id))
			return;

		names[id] = name;
		this.ids[name] = id;
	}

	/// <summary>
	/// Name of a function id; an unknown id gives its number in angle brackets.
	/// </summary>
	public string GetName(uint id) {
		string name = (string) names[id];
		if(name == null)
			return "<" + id + ">";

		return name;
	}

	public void Reset() {
		names.Clear();
		this.ids.Clear();
	}

	/// <summary>
	/// Drops the argument list and the last dotted part. Example: "A.B.Run(int)" gives "A.B";
	/// "A.B..ctor" gives "A.B" because ctor names are shielded with @ first.
	/// </summary>
	public static string GetTypeName(string fullName) {
		string typeName = fullName;

		int argumentsStart = fullName.IndexOf("(");
		if(argumentsStart > 0) {
			typeName = fullName.Substring(0, argumentsStart);
		}

		typeName = typeName.Replace(".ctor", "@ctor");
		typeName = typeName.Replace(".cctor", "@cctor");

		char[] separators = new char[1];
		separators[0] = '.';

		string[] parts = typeName.Split(separators);

		typeName = string.Join(".", parts, 0, parts.Length - 1);

		return typeName;
	}
}
}
