/*
 * COM-visible contract with two ways of turning a method token and a module file path into text.
 */
using System.Runtime.InteropServices;

namespace Model
{
    [GuidAttribute("6243989F-2B64-4ec6-A53B-F8B052DE9AA9")]
    public interface IMethodExporter
    {        //------------------------------------------
        // methods
        //
        string GetCachedText(int token, string strModulePath, int strMaximumParameters);
        string GetMethodSignature(int token, string strModulePath, int strMaximumParameters);
    }
}
