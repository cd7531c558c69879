using System;
using System.Globalization;

namespace MethodToolsExample
{
    /// <summary>
    /// Plays the native profiler that uses the COM class: creates it by type, as a COM client
    /// gets it, and asks it for the text and signature of each token.
    /// Usage: MethodToolsExample assemblyPath token [token ...], tokens in hex (0x06000001) or decimal.
    /// </summary>
    class Program
    {
        const int MaximumLength = 1024;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: MethodToolsExample assemblyPath token [token ...]");
                return 1;
            }

            Type type = Type.GetType("ComInterop.MethodSignatureExporter, MethodTools", true);
            Model.IMethodExporter exporter = (Model.IMethodExporter)Activator.CreateInstance(type);

            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i];
                int token = arg.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? int.Parse(arg.Substring(2), NumberStyles.HexNumber)
                    : int.Parse(arg);
                Console.WriteLine("0x{0:X8}", token);
                Console.WriteLine("  text:      " + exporter.GetCachedText(token, args[0], MaximumLength));
                Console.WriteLine("  signature: " + exporter.GetMethodSignature(token, args[0], MaximumLength));
            }
            return 0;
        }
    }
}
