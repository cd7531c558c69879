/*
 * Indexes by metadata token every method and constructor declared by the types of one assembly
 * file, loading the assembly once in the constructor. FindMethod turns a token into a
 * MethodRecord, falling back to a bare record holding the decimal token when the token is not
 * indexed. GetMethodText serves the exporter's cached lookups. BuildTree feeds matching records
 * into a ModuleNode, which spreads them into type and group nodes.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace TreeNodes
{
    [ComVisible(false)]
    public class AssemblyMethodIndex
    {
        string modulePath;
        System.Collections.Generic.Dictionary<int, MethodBase> methods = new System.Collections.Generic.Dictionary<int, MethodBase>();
        /// <summary>
        /// All indexing happens here, so a bad path or a type that fails to load throws out of the
        /// constructor and no index is created.
        /// </summary>
        public AssemblyMethodIndex(string strModuleText)
        {
            Type[] types = Assembly.LoadFrom(strModuleText).GetTypes();
            modulePath = strModuleText;

            foreach (Type type in types)
            {
                CollectMethods(type, ref methods);
            }
        }

        private void CollectMethods(Type x, ref System.Collections.Generic.Dictionary<int, MethodBase> y)
        {

            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
            foreach (MethodInfo method in x.GetMethods(flags))
            {
                // Methods declared by interfaces are left out; constructors are not filtered this
                // way.
                if (method.DeclaringType.IsInterface) continue;
				//记录该方法
                y[method.MetadataToken] = method;
            }

			//记录该构造器
            foreach (ConstructorInfo cons in x.GetConstructors(flags))
            {
                y[cons.MetadataToken] = cons;
            }
        }

		//获取方法名文本
        internal string GetMethodText(int token)
        {
            Model.MethodRecord netMethod = FindMethod(token);
            return netMethod.AsText;
        }

        internal Model.MethodRecord FindMethod(int token)
        {
            MethodBase method = null;
            methods.TryGetValue(token, out method);
            // Example: an unindexed token 123 yields a record with only MethodName "123" and Token
            // 0, so GetMethodText returns "//123///0/".
            if (method == null)
            {
                Model.MethodRecord meth = new Model.MethodRecord();
                meth.MethodName = token.ToString();
                return meth;
            }

            return new Model.MethodRecord(method);
        }

        public MethodTools.ModuleNode BuildTree(string strKeywords)
        {
            MethodTools.ModuleNode tree = new MethodTools.ModuleNode(modulePath);
            foreach (int token in methods.Keys)
            {
                Model.MethodRecord meth = FindMethod(token);

                // A null keyword keeps every method; otherwise the match is a case-sensitive
                // substring test on the display text.
                if (strKeywords == null || meth.AsDisplayText.Contains(strKeywords))
                {
                    // A record that a tree node rejects, for example one with a null TypeName, is
                    // skipped silently instead of ending the build.
                    try
                    {
						tree.AddMethod(meth);
                    }
                    catch
                    { }
                }
            }
            return tree;
        }
    }
}
