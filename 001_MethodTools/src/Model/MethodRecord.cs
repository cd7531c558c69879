/*
 * Carries one method's identity as plain fields (module, type, name, parameters, description,
 * token) and renders it as text. AsText joins the fields with NameSeparator in a fixed order.
 * AsTriggerText reparses that text into a new record before rewriting constructor names. Parameter
 * lists are held as one string split on ParameterDelimiter. Options is static, so display settings
 * are shared by every record in the process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Model
{
    [ComVisible(false)]
    public partial class MethodRecord
    {
        public int Token;

        //--------------------------------
        // Method token
        //
        public bool IsSpecial
        {
            get
            {
                // A zero token marks a record with no real metadata token, such as the fallback
                // record that AssemblyMethodIndex.FindMethod returns for an unknown token.
                return Token == 0;
            }
        }
        
        //--------------------------------
        // Host assembly
        //
        private string moduleName;
        private string modulePath;
        public string ModulePath
        {
            get { return modulePath; }
            // Setting the path also stores the file name in the private moduleName used by Module;
            // the public ModuleName field is separate and is not changed.
            set {
                modulePath = value;
                moduleName = Path.GetFileName(value);
            }
        }

        //--------------------------------
        // Module to display
        //
        public string Module
        {
            // Example: ModulePath "dir\a.dll" gives "dir\a.dll" when UseFullPath is set and
            // "a.dll" otherwise.
            get
            {
                if (MethodRecord.Options.UseFullPath)
                    return modulePath;
                else
                    return moduleName;
            }
        }

        public string ModuleName;

        //--------------------------------
        // Type name
        //
        public string TypeName;

        //--------------------------------
        // Method name
        //
        public string MethodName;

        //--------------------------------
        // Parameter type
        //
        public string Parameters;

        public string Description;

        //--------------------------------
        // Constructor
        //
        public MethodRecord()
        {
        }

        public string AsText
        {
            get {
                // Example: token 0x06000001 with module "a.dll", type "N.C" and method "M" renders
                // "a.dll/N.C/M///6000001/" followed by the path. Null fields become empty, and the
                // token is written in hex with no prefix.
                return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6:X}{0}{7}", NameSeparator,
                    ModuleName,
                    TypeName, MethodName, Parameters, Description, Token, ModulePath);
            }
        }

        public string AsCSharpText { get; }

        public string AsTriggerText
        {
            get
            {
                // The copy is built from AsText, so the renaming below never touches this record's
                // own MethodName.
                MethodRecord m = new MethodRecord(AsText, true);

                m.MethodName = m.MethodName.Replace(".ctor", "_ctor");
                m.MethodName = m.MethodName.Replace(".cctor", "_cctor");

                // The result keeps only module, type, method name and parameters, in that order,
                // separated by NameSeparator.
                return string.Format("{1}{0}{2}{0}{3}{0}{4}", NameSeparator, m.ModuleName, m.TypeName, m.MethodName, m.Parameters);
            }
        }



        public string AsDisplayText { get; }

        public string ParameterAsLongString
        {
            get
            {
                return GetParameterPart(true);
            }
        }

        public string ParameterAsShortString
        {
            get
            {
                return GetParameterPart(false);
            }
        }

        /// <summary>
        /// Index iD picks one '~'-separated piece; for example, Parameters "int~string" with iD 1
        /// gives "string". An index past the end, or any index when Parameters is null, throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetParameterPart(int iD)
        {
            string[] strPara = SplitParameters();
            return strPara[iD];
        }

        public string[] SplitParameters()
        {
            if (Parameters != null)
            {
                return Parameters.Split(MethodRecord.ParameterDelimiter);
            }
            else
            {
                return new string[] { };
            }
        }

        public static char ParameterDelimiter = '~';
        public static char NameSeparator = '/'; 

        /// <summary>
        /// Static and shared, so changing it alters Module for every record at once.
        /// </summary>
        public static MethodRecord.DisplayOptions Options = new MethodRecord.DisplayOptions();
        public class DisplayOptions
        {
            public bool ShowParameters;
            public bool UseFullPath;
            public bool ShowReturnType;
        }
    }
}
