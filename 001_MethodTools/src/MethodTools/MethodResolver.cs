/*
 * Turns a method token in a module file into one line of text of the form
 * TypeFullName.Method(params), using reflection and no caching.
 */
using System;
using System.Reflection;
using Model;

namespace MethodTools
{
	class MethodResolver
	{
        public MethodResolver()
		{
        }

        /// <summary>
        /// Example: a method M with two parameters on type N.C gives "N.C.M(p1, p2)", where each
        /// part comes from ParameterInfo.ToString(); with no parameters it gives "N.C.M()". Errors
        /// from loading or resolving are not caught.
        /// </summary>
        static public string DescribeMethod(int token, string strMod)
        {
            Assembly ass = Assembly.LoadFrom(strMod);
            Module module = ass.GetModules()[0];

            RuntimeMethodHandle handle = module.ModuleHandle.ResolveMethodHandle(token);
            MethodBase method = MethodBase.GetMethodFromHandle(handle);
            string strResult = method.ReflectedType.FullName + "." + method.Name + "(";

            System.Collections.ArrayList arrPara = new System.Collections.ArrayList();
            ParameterInfo[] infos = method.GetParameters();
            int i = 0;
            foreach(ParameterInfo info in infos)
            {
                strResult += info.ToString();
                // The separator follows every parameter except the last, so no trailing comma
                // appears.
                if (i < infos.Length - 1)
                {
                    strResult += ", ";
                    arrPara.Add(info.ToString());
                }
                i++;
            }
            strResult += ")";

            return strResult;
        }
    }
}
