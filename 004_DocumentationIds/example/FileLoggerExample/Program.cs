using System;
using Logging;

// Example: FileLoggerExample <application> <message>
// Logs the message for the application under the root set in FileLoggerExample.exe.config
// (or machine.config); it is written when <Root>\Config.ini holds "<application>=true".
class Program {
	static int Main(string[] args) {
		try {
			FileLogger logger = new FileLogger(args[0]);
			logger.LogFormat("{0}", String.Join(" ", args, 1, args.Length - 1));
			Console.WriteLine("Config: " + System.IO.Path.Combine(logger.Root, "Config.ini"));
			Console.WriteLine((System.IO.File.Exists(logger.Filename) ? "Written: " : "Not written: ") + logger.Filename);
			return 0;
		}
		catch (Exception e) {
			Console.WriteLine(e.Message);
			return 1;
		}
	}
}
