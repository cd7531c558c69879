namespace DocumentationIds {
	using System;
	using System.Collections;
	/// <summary>
	///	Klasse zum Umformatieren von Typen- und Methodennamen.
	/// </summary>
	public class DocIdBuilder {
		// Zusatzzeichen
		private const string Separators = " ,<[(*)]>";
		
		// Umzuwandelnde Typen
		private static string[,] typeAliases = new string[,] {
			{"System.Void","void"}, // Reihenfolge ist unbedingt zu beachten
			{"System.Boolean","bool"},
			{"System.SByte","sbyte"},
			{"System.Byte","byte"},
			{"System.Int16","short"},
			{"System.UInt16","ushort"},
			{"System.Int32","int"},
			{"System.UInt32","uint"},
			{"System.Int64","long"},
			{"System.UInt64","ulong"},
			{"System.Single","float"},
			{"System.Double","double"},
			{"System.Decimal","decimal"},
			{"System.Char","char"},
			{"System.String","string"},
			{"System.Object","object"}
		};
		///<summary>
		///	Konvertiert einen relativen in einen absoluten Methodennamen.
		/// </summary>
		/// <remarks>
		///	Untersttzt werden folgende quivalenzklassen:
		///	1) Name/Signatur/Rueckgabe/Namespace/Klasse
		///	2) Name/Signatur/Rueckgabe
		///	3) Name//Namespace/Klasse
		///	4) Name/Signatur/Namespace/Klasse
		///	5) Name
		/// </remarks>
		public static string ConvertMemberId(string methode) {
			string result;
			try {
				// Split on '/' gives the positional parts: 0 name, 1 signature, 2 return, 3
				// '~'-separated arguments, 4 namespace, 5 and later type names. A missing part
				// just ends the output early.
				string[] dekoration = methode.Split('/');
				if (dekoration.Length >= 2) {
					dekoration[1] = ConvertGenericName(dekoration[1]);
				}
				if (dekoration.Length >= 3) {
					dekoration[2] = ConvertGenericName(dekoration[2]);
				}
				// Output order is name.signature.return(args)/namespace/type. For
				// "Foo/System.Int32" the result is "Foo.int".
				result = dekoration[0];	// Name
				if (dekoration.Length > 1) {
					result += "."+ReplaceTypeNames(dekoration[1],true);	// Signatur
				}
				if (dekoration.Length > 2) {
					result += "."+dekoration[2];	// Rueckgabetyp
				}
				if (dekoration.Length > 3) {
					result += '(';
					string[] args = dekoration[3].Split('~');
					bool first = true;
					foreach (string arg in args) {
						// Each argument gets framework names swapped for aliases first and then
						// the backtick arity expanded, so "List`1" becomes "List<TYPE>".
						string uparg = ConvertGenericName(ReplaceTypeNames(arg,true));
						if (!first) {
							result += ',';
						}
						first = false;
						result += uparg;
					}
					result += ')';
				}
				if (dekoration.Length > 4) {
					result += '/'+ReplaceTypeNames(dekoration[4],true);	// Namespace
				}
				for (int i = 5; i < dekoration.Length; i++) {
					result += '/'+dekoration[i];	// Typname
				}
			}
			catch {
				result = methode;
			}
			return result;
		}
		///<summary>
		///	Ueberhaengende Haken werden darstellbar gemacht.
		///</summary>
		/// <remarks>
		///	FA "Header overhigh" #5088
		/// </remarks>
		public static string ConvertGenericName(string clazz) {
			string result = clazz;
			string tmpClazz = result;
			// Only a backtick after position 0 counts; one at index 0 or none leaves the name
			// untouched.
			int poz = tmpClazz.IndexOf("`");
			if (poz > 0) {
				tmpClazz = tmpClazz.Substring(poz+1);
				
				string meta    = null; // Zahl von meta
				string subType = null; // Text nach ]
				
				// Moegliche setzungen sind:
				//	- Zahl
				//	- Zahl[Type]
				//	- Zahl['Test'']
				//	- Zahl['Test']]
				//	- Zahl[]
				
				int state      = 0;
				
				// The scan is a small state machine: 0 reads arity digits, 1 copies text until
				// '[', 2 skips up to the first ']', and 3 collects what follows as the suffix.
				for (int i = poz+1; i < clazz.Length; i++) {
					char c = clazz[i];
					if (state == 0) {
						if (c >= '0' && c <= '9') {
							meta = meta+c;
							continue;
						}
						state = 1;
					}
					if (state == 1) {
						if (c == '[') {
							state = 2;
							continue;
						}
						// Text after the digits and before '[' (a nested type such as
						// "+KeyCollection") is kept as part of the suffix.
						subType = subType+c;
					}
					if (state == 2 && c == ']') {
						state = 3;
					}
					else if (state == 3) {
						subType = subType+c;
					}
				}
				
				uint nMeta = 0;
				// With no digits, meta stays null and TryParse fails, so the name is kept as it is.
				if (uint.TryParse(meta,out nMeta)) {
					// Everything from the backtick on is replaced. "Dictionary`2" becomes
					// "Dictionary<TYPE, TYPE>".
					result = result.Substring(0,poz)+"<";
					for (int i=0;i < nMeta;i++) {
						result+="TYPE";
						if (i < nMeta-1) {
							result+=", ";
						}
					}
					result+=">";
					result = result+subType;
				}
			}
			
			return result;	
		}
		///<summary>
		///	Konvertiert einen relativen in einen absoluten Typnamen.
		///</summary>
		/// <param name="clazz">
		///	Klasse in Tracer interner Schreibweise.
		///</param>
		public static string ToDocumentationId(string clazz) {
			try {
				// A name wrapped in angle brackets is returned as an anonymous-delegate marker and
				// is not parsed.
				if (clazz.StartsWith("<") && clazz.EndsWith(">"))	// Anonyme delegates
					return String.Format("//{0}///0/",clazz);
				 
				string result = "";
				
				// The last '(' splits the name path from the argument list, so parentheses nested
				// inside argument types do not move the split.
				int lastOpenParathesis = clazz.LastIndexOf('(');
				string[] stuff = new string[] { clazz, null };
				
				if (lastOpenParathesis == -1)
					stuff[1] = "";
				else {
					stuff[0] = clazz.Substring(0,lastOpenParathesis);
					stuff[1] = clazz.Substring(lastOpenParathesis+1);
				}

				string[] outerVisual = new string[] { "" };
				if (stuff.Length > 1)
					outerVisual = stuff[1].Split(')');
				
				int nsClazz = stuff[0].LastIndexOf('.')+1;
				string methodenName = stuff[0].Substring(nsClazz);
				
				string basisClazz = "";
				if (nsClazz > 0)
					basisClazz = stuff[0].Substring(0,nsClazz-1);
				
				int lastGenericPos = basisClazz.LastIndexOf('<');
				int lastDotPos = basisClazz.LastIndexOf('.');
				// A '<' only marks a generic type if no dot comes after it. Otherwise the
				// namespace is taken to end at the last dot.
				if (lastDotPos > lastGenericPos)
					lastGenericPos = -1;

				int nsTypeName = 0;
				
				if (lastGenericPos != -1) {
					string genericClassPath = basisClazz.Substring(0,lastGenericPos);
					nsTypeName = genericClassPath.LastIndexOf('.')+1;
				}
				else
					nsTypeName = basisClazz.LastIndexOf('.')+1;
				
				
				string typeName = basisClazz.Substring(nsTypeName);
				typeName = ReplaceTypeNames(typeName,false);
				
				string nameSpace = "";
				if (nsTypeName > 0)
					nameSpace = basisClazz.Substring(0,nsTypeName-1);
				
				// Builds namespace/type/method/ followed by the '~'-joined arguments.
				// ConvertMemberId reads parts back in a different order, so the two are not exact
				// inverses.
				result = result+nameSpace+"/"+typeName+"/"+methodenName+"/";
		 
				ArrayList types = splitStringToArgument(outerVisual[0]); // Argumenten
				bool first = true;
				foreach (object type in types) {	// Argumente
					string p = ReplaceTypeNames((string)type,false).Trim();
					if (!first) {
						result = result + '~';
					}
					result = result + p;
					first = false;
				}
				
				if (outerVisual.Length > 1) {
					if (outerVisual[1].Length > 0) {
						string[] returnType = outerVisual[1].Split('/');
						// Text after ')' is expected to start with '/'. Index 1 is the return
						// type, and an IndexOutOfRange here drops into the catch.
						result = result + '/'+ReplaceTypeNames(returnType[1],false);
						for (int i=2;i < returnType.Length;i++) {
							result = result + '/'+returnType[i];
						}
					}
				}
				
				return result;
			}
			catch {
				return clazz;
			}
		}
		///<summary>
		/// Zerlegt einen String an den "," und uebernimmt keine Typen +,+.
		/// </summary>
		private static ArrayList splitStringToArgument(string str) {
			ArrayList result = new ArrayList(); 
			int a = 0;
			int deepth = 0;
			int i;

			for (i=0; i < str.Length; i++) {
				if (deepth == 0 && str[i] == ',') {
					// Commas inside <...> do not split, so "Dictionary<int,string>,int" yields two
					// arguments.
					result.Add(str.Substring(a,i-a));
					a = i + 1;
				}
				if (str[i] == '<') deepth++;
				if (str[i] == '>') deepth--;
				
			}

			result.Add(str.Substring(a,i-a));
			return result;
		}
			
		///<summary>
		///	Tauscht alle Typen einer Aufrufliste aus.
		///</summary>
		public static string ReplaceTypeNames(string types, bool reverse) {
			// Column 0 holds framework names and column 1 holds aliases. When reverse is true,
			// aliases are turned back into framework names.
			int typ    = reverse?0:1;
			int result = reverse?1:0;

			string temp = types;
			// Table order matters because each row rewrites the text in place before the next row
			// searches it.
			for (int j=0;j<typeAliases.GetLength(0);j++){
				int keineAhnunkWz   = 0;
				int sucheIndex      = -1;
				while((sucheIndex = temp.IndexOf(typeAliases[j,typ],keineAhnunkWz))!=-1) {
					int sucheEndeIndex  = sucheIndex+typeAliases[j,typ].Length;
					bool erlaubterTausch = true;
					// Ist der vorherige Buchstabe O.K.
					if (sucheIndex > 0) {
						string sz = temp.Substring(sucheIndex-1,1);	// Zusatzzeichen
						// A match only counts when bounded by a separator or by the start or end
						// of the text, so "System.Int32" inside "MySystem.Int32x" stays.
						if (Separators.IndexOf(sz) == -1) {
							erlaubterTausch = false;
						}
					}
					// Ist der Folgebuchstabe O.K.
					if (erlaubterTausch && sucheEndeIndex < temp.Length) {
						string sz = temp.Substring(sucheEndeIndex,1);	// Zusatzzeichen
						if (Separators.IndexOf(sz) == -1) {
							erlaubterTausch = false;
						}
					}
					// Kann das Ersetzen durchgefuehrt werden
					if (erlaubterTausch) {
						// After a replacement the search restarts from the same offset in the
						// shorter text. A rejected match moves the offset by one, so the loop
						// always ends.
						temp = temp.Substring(0,sucheIndex)+typeAliases[j,result]+temp.Substring(sucheEndeIndex);
					}
					else {
						// The offset moves by just one character, so the next search may find a
						// match overlapping the rejected one.
						keineAhnunkWz++;
					}
				}
			}
			
			return temp;
		}
	}
}
