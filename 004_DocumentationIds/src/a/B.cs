using System.Configuration;
using System.Text.RegularExpressions;
namespace a {
	/// <summary>
	///	Expands the %name% placeholders of a path with the appSettings value of that name, from the
	///	application's .config or machine.config. A name that is not set expands to "".
	/// </summary>
	internal sealed class B {
		internal static string A(string path) {
			return Regex.Replace(path, "%([^%]+)%", m => ConfigurationManager.AppSettings[m.Groups[1].Value] ?? "");
		}
	}
}
