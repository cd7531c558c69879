/*
 * Builds text describing a method identified by a metadata token in a module file, either from a
 * per-path index cache or by resolving the token through reflection. GetMethodSignature loads the
 * assembly and resolves the token to a method formatted as C# text. If the public lookup throws
 * ArgumentException, it retries through a non-public runtime method found by the constructor; if
 * that fails too, or any other error occurs, it returns a placeholder record instead.
 * GetCachedText keeps one index per module path and truncates its text. Static COM registration
 * hooks add and remove an AppID key so the class can run in a surrogate process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace ComInterop
{
    [Guid("E491FC2E-744F-428e-AC0A-11A89E693182")]
    public class MethodSignatureExporter : Model.IMethodExporter
    {
        /// <summary>
        /// Non-public static runtime method that turns a RuntimeMethodHandle into a MethodBase; set
        /// by the constructor, and null if neither lookup finds one.
        /// </summary>
        System.Reflection.MethodInfo getMethodBase;
        /// <summary>
        /// One index per module path, created on first request and reused for later calls with the
        /// same path string.
        /// </summary>
        Dictionary<string, TreeNodes.AssemblyMethodIndex> dicCache = new Dictionary<string, TreeNodes.AssemblyMethodIndex>();

        System.Collections.ArrayList cachedMethod = new System.Collections.ArrayList();

        public MethodSignatureExporter()
        {
            // The internal System.RuntimeType type from the core library is the type of any Type.
            System.Type o = typeof(string).GetType();

            // Searches the runtime type for a non-public static GetMethodBase taking exactly one
            // RuntimeMethodHandle.
            getMethodBase = o.GetMethod("GetMethodBase", System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy,
                null, new Type[] { typeof(System.RuntimeMethodHandle) }, new ParameterModifier[] { });
            // Mono offers the same lookup as RuntimeMethodInfo.GetMethodFromHandleNoGenericCheck.
            if (getMethodBase == null)
                getMethodBase = typeof(string).Assembly.GetType("System.Reflection.RuntimeMethodInfo").GetMethod("GetMethodFromHandleNoGenericCheck",
                    System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(System.RuntimeMethodHandle) }, null);
        }

        public string GetCachedText(int token, string strModulePath, int strMaximumParameters)
        {
            TreeNodes.AssemblyMethodIndex cache = null;
            // The path string is the key as given, so one file reached through differently written
            // paths gets separate indexes.
            if (dicCache.ContainsKey(strModulePath) == false)
            {
				cache = new TreeNodes.AssemblyMethodIndex(strModulePath);
                dicCache[strModulePath] = cache;
            }
            cache = dicCache[strModulePath];

            // Joins the file name and token, e.g. "Lib.dll_42".
            string strKey = Path.GetFileName(strModulePath) + "_" + token;
            if (cachedMethod.Contains(strKey) == false)
            {
                cachedMethod.Add(strKey);
            }

            string strText = cache.GetMethodText(token);
			
			//计算结果字符串长度
            int iLength = Math.Min(strMaximumParameters, strText.Length);

			//返回结果
            return strText.Substring(0, iLength);
        }

        public string GetMethodSignature(int token, string strModulePath, int strMaximumParameters)
        {
            // Only the first module is searched for the token.
            System.Reflection.Assembly ass = System.Reflection.Assembly.LoadFrom(strModulePath);
            System.Reflection.Module module = ass.GetModules()[0];

            System.Reflection.MethodBase method = null;
            object objMethod = null;


            try
            {
                RuntimeMethodHandle handle = module.ModuleHandle.ResolveMethodHandle(token);
                // GetMethodFromHandle throws ArgumentException when the handle alone cannot
                // identify the method, such as one declared on a generic type.
                method = MethodBase.GetMethodFromHandle(handle);

            }
			catch (ArgumentException ae)
            {

                try
                {
                    RuntimeMethodHandle handle = module.ModuleHandle.ResolveMethodHandle(token);
                    // The internal lookup skips that generic check, so it can return a method the
                    // public call rejected.
                    objMethod = getMethodBase.Invoke(getMethodBase, new object[] { handle });
                    MethodBase mb = (System.Reflection.MethodBase)objMethod;
                    string strout = new Model.MethodRecord(mb).AsCSharpText;
                    return strout;
                }
                catch
                {

                }
                // When the fallback also fails, the exception message takes the place of the
                // method name in the returned text.
                Model.MethodRecord meth = new Model.MethodRecord();
                meth.ModulePath = strModulePath;
                meth.Token = token;
                meth.MethodName = ae.Message;
                return meth.AsCSharpText;
            }
            catch
            {
                // Any other failure, such as a token that does not resolve, gives plain text with
                // "<na>" as module and type and the token as the name.
                Model.MethodRecord meth = new Model.MethodRecord();
                meth.ModuleName = "<na>";
                meth.TypeName = "<na>";
                meth.MethodName = token.ToString();
                meth.ModulePath = strModulePath;
                meth.Token = token;
                return meth.AsText;
            }






            // Reached only when the first resolution succeeded.
            return new Model.MethodRecord(method).AsCSharpText;
        }


        // COM note
        // These two methods must use static funtions

        /// <summary>
        /// This function must be a static function, and it will be called when register the dll.
        /// </summary>
        /// <param name="x"></param>
        [System.Runtime.InteropServices.ComRegisterFunctionAttribute()]
        public static void RegisterComServer(Type x)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot;
            Microsoft.Win32.RegistryKey key1 = key.CreateSubKey("AppID\\{" + x.GUID.ToString() + "}");
            // An empty DllSurrogate value under the class's AppID lets COM host this in-process
            // server in the system's default surrogate.
            key1.SetValue("DllSurrogate", "");
        }

        /// <summary>
        /// This function must be a static function,and it will be called when unregister the dll.
        /// </summary>
        /// <param name="x"></param>
		[System.Runtime.InteropServices.ComUnregisterFunctionAttribute()]
        public static void UnregisterComServer(Type x)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot;
            string strKeyName = "AppID\\{" + x.GUID.ToString() + "}";
            // Removes the key added at registration; DeleteSubKey throws if the key is absent.
            key.DeleteSubKey(strKeyName);
        }

    }
}
