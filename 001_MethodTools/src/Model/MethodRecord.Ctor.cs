using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Model
{
    public partial class MethodRecord
    {
        //--------------------------------
        // Constructor from a method or constructor
        //
        public MethodRecord(MethodBase method)
        {
            Token = method.MetadataToken;
            ModulePath = method.Module.FullyQualifiedName;
            ModuleName = method.Module.Name;
            TypeName = method.DeclaringType.FullName;
            MethodName = method.Name;

            ParameterInfo[] infos = method.GetParameters();
            string[] types = new string[infos.Length];
            string[] named = new string[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                types[i] = CSharpName(infos[i].ParameterType);
                named[i] = types[i] + " " + infos[i].Name;
            }
            Parameters = string.Join(ParameterDelimiter.ToString(), types);

            // Constructors have no return type, e.g. "N.T..ctor(System.String s)".
            MethodInfo info = method as MethodInfo;
            string returnType = info == null ? null : CSharpName(info.ReturnType);

            // E.g. "System.Void N.G<T>.M(T x, System.Int32 i)".
            AsCSharpText = (returnType == null ? "" : returnType + " ")
                + CSharpName(method.DeclaringType) + "." + MethodName + "(" + string.Join(", ", named) + ")";

            // E.g. "a.dll/N.T.M" or, with every option, "System.Void /p/a.dll/N.T.M(String, Int32)".
            AsDisplayText = (Options.ShowReturnType && returnType != null ? returnType + " " : "")
                + Module + NameSeparator + TypeName + "." + MethodName
                + (Options.ShowParameters ? "(" + ParameterAsShortString + ")" : "");
        }

        //--------------------------------
        // Constructor from AsText; bFullText tells whether description, token and path follow
        // the four names. The path comes last and keeps any separator it holds.
        //
        public MethodRecord(string strText, bool bFullText)
        {
            string[] parts = strText.Split(new char[] { NameSeparator }, bFullText ? 7 : 4);
            ModuleName = parts[0];
            TypeName = parts[1];
            MethodName = parts[2];
            Parameters = parts[3];
            if (bFullText)
            {
                Description = parts[4];
                Token = int.Parse(parts[5], NumberStyles.HexNumber);
                ModulePath = parts[6];
            }
        }

        /// <summary>
        /// The parameter types joined by ", ", with namespaces (long) or without them (short).
        /// </summary>
        public string GetParameterPart(bool bLong)
        {
            string strPart = string.Join(", ", SplitParameters());
            return bLong ? strPart : Regex.Replace(strPart, @"\w+\.", "");
        }

        // C# form of a type name, e.g. "System.Collections.Generic.List<System.String>".
        static string CSharpName(Type t)
        {
            if (t.HasElementType)
                return CSharpName(t.GetElementType()) + t.Name.Substring(t.GetElementType().Name.Length);
            if (t.IsGenericParameter)
                return t.Name;
            if (!t.IsGenericType)
                return t.FullName.Replace('+', '.');
            string name = Regex.Replace(t.GetGenericTypeDefinition().FullName.Replace('+', '.'), @"`\d+", "");
            return name + "<" + string.Join(", ", Array.ConvertAll(t.GetGenericArguments(), CSharpName)) + ">";
        }
    }
}
