using System;
namespace Logging {
	/// <summary>
	///	Klasse zum Tracen von Applikationen
	///	Aufbau der Tracerausgabe: 
	///	[Applikation] [Thread] [TimePrefix] [Ausgabe]
	/// </summary>
	[Serializable()]
	public class FileLogger {
		// Basispfad der Ausgaben
		private string rootPath;
		// Dateiname der Ausgaben
		private String application = "";
		// Dateinamenformat der Ausgaben (Siehe DateTime-Benutzerdefinierte Formatzeichenfolgen)
		private String fileFormat = "yyyyMMdd-HH00.TXT";
		// Praefix einfuegen
		private bool withTimePrefix = true;
		// Caller einfuegen [Applikation] [Datum-] [Caller] [Ergebnis]
		private bool withCaller = false;
		// Konsolenausgabe
		private bool toConsole = false;
		// Maximale Dateigroesse
		private long maxFileSize = 1024 * 1024 * 5;
		// Hash von Applikationsnamen und Enable - Wert
		System.Collections.Hashtable enabledFlags = new System.Collections.Hashtable(); 
		// Dateinameeigenschaften zur Ermittung des Filezeitpunktes
		System.DateTime configWriteTime = new System.DateTime(1990,1,1);
		///<summary>
		///	Wird der Tracer mit Enable = true in die Dateiinformation eingetragen, werden alle Traceraufrufe
		///	ausgegeben. Dateiinformation: Zu aendern ist der Wert der Tracerausgabe in der Datei Config.ini im Basispfad.
		/// Aufbau der Datei:
		///		TracerFlag=true
		/// </summary>
		private String ApplicationConfig {
			get {return System.IO.Path.Combine(Root,"Config.ini") ;}
		}
		
		// Test ob Datei geaendert
		private void laderegeln() {
			string line = "";
			if (!System.IO.Directory.Exists(Root)) {
				System.IO.Directory.CreateDirectory(Root);
			}
			if (!System.IO.File.Exists(ApplicationConfig)) {
				return;
			}
			// The file is re-read only when its write time changes, so edits take effect without a
			// restart. The first read happens because the initial timestamp is a fixed past date.
			System.DateTime d = new System.IO.FileInfo(ApplicationConfig).LastWriteTime;
			if (d == configWriteTime) {
				return;
			}
			configWriteTime = d;
			// Flags are rebuilt from scratch, which removes entries deleted from the file.
			enabledFlags = new System.Collections.Hashtable();
			
			// Lese Datei
			try {
				lock(typeof(FileLogger)) {
					System.IO.StreamReader sr = System.IO.File.OpenText(ApplicationConfig);
					line = sr.ReadToEnd();
					sr.Close();
				}
			}
			catch (System.Exception) {
				// A failed read keeps the new timestamp and the now-empty table, so checkEnable
				// falls back to adding a default line.
				return;
			}
	 
			string[] lines = line.Split('\n');
			foreach (string l in lines) {
				string tl = l.Trim();
				// Lines starting with "//" are comments. Only "key=value" lines with exactly one
				// '=' are used, and only "true" or "1" enables logging.
				if (! tl.StartsWith("//") && tl != "") {
					string[] values = tl.Split('=');
					 
					if (values.Length == 2) {
						if (values[1].Trim() == "true" || values[1].Trim() == "1") {
							enabledFlags[values[0].Trim()] =  true;
						}
						else {
							enabledFlags[values[0].Trim()] =  false;
						}
					}
				}
			}
			
			
		}
		
		public string ApplicationDomain {
			get {
				if (domainName != null)
					return domainName;
				// The result is cached in a static field, so every instance shares the first
				// domain name it computes.
				domainName = AppDomain.CurrentDomain.FriendlyName.Replace("\\",".").Replace("/",".");
				return domainName;
			}
		}
		 
		///<summary>
		///	Lade Regeln und gebe ein, ob die Applikation geloggt werden soll
		/// </summary>
		// [Thread] 11.05.2004 --> Flag bleibt nach Einschalten. Neustart des Clients sollte nicht noetig sein
		private bool checkEnable() {
			laderegeln();
			// An unknown application is appended to the file as disabled, so it appears there
			// ready to be switched on. The write changes the file's timestamp, and the file is
			// reloaded on the next call.
			if (enabledFlags[Application] == null) {
				lock(typeof(FileLogger)) {
					System.IO.StreamWriter sw = System.IO.File.AppendText(ApplicationConfig);
					sw.WriteLine("{0}=false",Application);
					sw.Close();
					enabledFlags[Application] = false;
				}
			}
			return (bool)enabledFlags[Application];
		}
		private static string domainName;
		
		/// <summary>
		/// Eine Variable mit der eine Indetierbare Aufrucheebener von Traceraufrufen
		/// dargestellt werden kann. 0 (Default) steht an der ersten Stelle der Methodenaufrufe.
		/// In jeder Methode, die den Tracer aufruft kann mit dieser propertye die IdentEbene gespeichert
		/// werden. Am Methodenanfang kann dieses level erhÃ¶ht werden (UserIdentLevel + 1), am Methodenende
		/// wieder verkleinert werden (UserIdentLevel - 1).
		/// Kommt bei Exceptions vor.
		/// </summary>
		public int UserIdentLevel {
			get {
				return identLevel;
			}
			set {
				identLevel = value;
			}
		}
		
		/// <summary>
		/// Liefert die IdentIndent des Clallaufes zurÃ¼ck
		/// </summary>
		public int IdentLevel {
			get {
				if (this.WithTimePrefix) {
					// The time prefix adds one extra tab of indent.
					return identLevel+1;
				}
				return identLevel;
			}
		}
		
		/// <summary>
		/// Liefert den Indent Text "\t" zurÃ¼ck, um den IdentLevel der vor jedem Tracerausgabeobjekt
		/// stattfinden kann
		/// </summary>
		private string IndentText {
			get {
				string result = "";
				for (int i=0;i < IdentLevel;i++) {
					result += "\t";
				}
				return result;
			}
		}
		
		private int identLevel = 0;
		 
		///<summary>
		///	Konstruktor.
		///</summary>
		public FileLogger() {
			// The placeholder is expanded by the Root setter. An empty expansion throws.
			Root = "%velnotec.SystemBase.Tracer.home%";
		}
		
		///<summary>
		///	Konstruktor.
		///</summary>
		public FileLogger(string newApplication) {
			Root = "%velnotec.SystemBase.Tracer.home%";
			Application = newApplication;
		}
		///<summary>
		///	Basispfad der Tracerausgabedatei
		///</summary>
		public string Root {
			get {return rootPath;}
			set {
				// LÃ¶schen den \\ am Ende, graue FlÃ¤chen in Labeln kÃ¶nnen Leerzeichen einfÃ¼gen, 
				this.rootPath = global::a.B.A(value).TrimEnd('\\');
				if (this.rootPath.Length == 0) {
					throw new Exception("'velnotec.SystemBase.Tracer.home' not found in machine.config");
				}
			}
		}
		
		///<summary>
		///	Applikation, deren tracer geschrieben wird.
		///</summary>
		public string Application {
			get {return application;}
			set {application = value;}
		}
		///<summary>
		///	Dateiformat.
		///</summary>
		public string FileFormat {
			get {return fileFormat;}
			set {fileFormat = value;}
		}
		///<summary>
		///	Der vollstaendige Name der Datei.
		///</summary>
		public string Filename {
			// The file name is built from the current time, so with the default format a new file
			// starts every hour. For example, App at 14:37 on 2024-03-05 writes to
			// App_20240305-1400.TXT.
			get { return System.IO.Path.Combine(Root, Application + "_" + DateTime.Now.ToString(FileFormat)); }
		}
		///<summary>
		///	Das Verzeichnis der Datei.
		///</summary>
		public string Directoryname {
			get {
				System.IO.FileInfo fi = new System.IO.FileInfo(Filename);
				return fi.DirectoryName;
			}
		}
		///<summary>
		///	Einfuegen des TimePrefix.
		///</summary>
		public bool WithTimePrefix {
			get {return withTimePrefix;}
			set {withTimePrefix = value;}
		}
		///<summary>
		///	Caller des Datensatzes mit aufnehmen.
		///</summary>
		public bool WithCaller {
			get {return withCaller;}
			set {withCaller = value;}
		}
		///<summary>
		///	Ausgabe des Deatensatzes auf die Console.
		///</summary>
		public bool ToConsole {
			get {return toConsole;}
			set {toConsole = value;}
		}
		/// <summary>
		/// Die MaxDateigroesse ist auf 5MB gesetzt
		/// </summary>
		public long MaxFileSize {
			get { return maxFileSize; }
			set { maxFileSize = value; }
		}
		///<summary>
		///	Eine neue Zeile in die Tracedatei einfuegen. Basis ist ein srtin.Format.
		///</summary>
		///<remarks>
		/// Format sieh MSDN-Java-Erweiterungen der String.Format(format, arguments)-Methode
		///</remarks>
		public void LogFormat(string msg, params object[] arguments) {
			// Console output does not depend on the enable flag, so a disabled application can
			// still write to the console.
			if (this.checkEnable()||this.ToConsole) {
				this.WriteMessage(String.Format(msg,arguments));
			}
		}
		
		private string FormatLine(string message) {
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			if (WithTimePrefix) {
				buffer.Append(DateTime.Now.ToString("dd.MM.yy HH:mm:ss.fff"));
			}
			if (WithCaller) {
				System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace(true);
				// Frame 2 skips FormatLine and WriteMessage, so it points at the caller of
				// WriteMessage. Calls that go through LogFormat report LogFormat instead.
				System.Diagnostics.StackFrame f = t.GetFrame(2);
				buffer.Append("\t\t"+this.ApplicationDomain+"\t\t");
				buffer.Append(f.GetMethod().ToString()+"\t\t");
				buffer.Append(f.ToString());
				buffer.Append("\t\t\t\t\t\t"+message);
			}
			else {
				buffer.Append(message);
			}
			return buffer.ToString();
		}
		
		///<summary>
		///	Anhaengen eines Strings an die vorhandene Tracedatei.
		///</summary>
		///<param name="Message">Anzuhaengender String.</param>
		public void WriteMessage(string Message) {
			string fileName = this.Filename;
			// Every continuation line gets the same indent as the first line.
			Message = Message.Replace("\n", "\n" + IndentText);
			Message = IndentText + Message;
			
			if (ToConsole) {
				System.Console.WriteLine(FormatLine(Message));
			}
			if (! checkEnable()) {
				return;
			}

			string line = FormatLine(Message);
			if (! System.IO.File.Exists(fileName)) {
				System.IO.Directory.CreateDirectory(Directoryname);
			}
			//  Wird die maximale Dateigroesse ueberschritten, dann wird diese Datei nicht weiter beschrieben
			else {
				// Once a file goes over MaxFileSize, further messages are dropped until the name
				// changes at the next hour.
				if (new System.IO.FileInfo(fileName).Length > MaxFileSize) {
					return;
				}
			}
			
			System.IO.StreamWriter sw;
			
			lock(typeof(FileLogger)) {
				// Filename is read again here, so a write that crosses the hour lands in the new
				// file even though the size check used the old one.
				sw = System.IO.File.AppendText(this.Filename);
				sw.WriteLine(line);
				sw.Flush();
				sw.Close();
				sw = null;
			}
		}
		///<summary>
		///	Trace einer Exception.
		///</summary>
		public void LogException(System.Exception e) {
			if (this.checkEnable()||this.ToConsole) {
				bool oldWithCaller = WithCaller;
				// Caller information is turned off for exceptions because the stack trace already
				// names the source.
				WithCaller = false;
				WriteMessage(e.ToString());
				WithCaller=oldWithCaller;
			}
		}
		
		///<summary>
		///	Trace des ResultSets.
		///</summary>
		public void LogTable(string pattern, System.Data.DataTable table) {
			if (! checkEnable()) {
				return;
			}
			WriteTable(this,pattern,table);
		}
		///<summary>
		///	Trace des ResultSets.
		///</summary>
		private static void WriteTable(FileLogger logger, string message, System.Data.DataTable table) {
			if (logger == null) return;
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			buffer.Append(message).Append(System.Environment.NewLine);
			foreach (System.Data.DataColumn c in table.Columns) {
				buffer.Append(c.ColumnName).Append("\t");
			}
			buffer.Append(System.Environment.NewLine);
			// An empty table writes a marker line, so an empty result can be told apart from a
			// missing log.
			if (table.Rows.Count == 0) {
				buffer.Append("  !! Daten sind nicht vorhanden !!");
			}
			foreach (System.Data.DataRow r in table.Rows) {
				for (int i=0;i<table.Columns.Count;i++) {
					buffer.Append(System.Convert.ToString(r[i])).Append("\t");
				}
				buffer.Append(System.Environment.NewLine);
			}
			logger.WriteMessage(buffer.ToString());
		}
		
	}
}
