/*
 * Tests text conversions of documentation ids and the file logger. DocIdBuilder turns a readable
 * member such as "Type.Method(args)/return" into slash-separated namespace, type, method,
 * '~'-joined arguments and return, and converts it back. Generic arity becomes TYPE placeholders,
 * and type names swap between framework names and aliases. FileLogger runs inside a separate
 * AppDomain whose .config supplies or omits the root folder, and a Config.ini under that root
 * switches each application's logging on or off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentationIds;
using Logging;
using Xunit;

public class DocIdBuilderTests
{
    [Fact]
    public void ToDocumentationIdSplitsAMemberIntoNamespaceTypeMethodArgumentsAndReturn()
    {
        // Aliases become framework names, int to System.Int32 and string to System.String, and the
        // two arguments are joined by '~'.
        Assert.Equal("System/String/Substring/System.Int32~System.Int32/System.String",
            DocIdBuilder.ToDocumentationId("System.String.Substring(int,int)/string"));
    }

    [Fact]
    public void ConvertMemberIdTurnsADocumentationIdBackIntoAReadableMember()
    {
        Assert.Equal("System.String.Substring(int,int)/string",
            DocIdBuilder.ConvertMemberId("System/String/Substring/System.Int32~System.Int32/System.String"));
    }

    [Fact]
    public void ConvertGenericNameShowsTheArityAsTypePlaceholders()
    {
        // List`1 has arity 1, so a single TYPE placeholder replaces the [System.Int32] argument,
        // while the array suffix stays.
        Assert.Equal("System.Collections.Generic.List<TYPE>[]", DocIdBuilder.ConvertGenericName(typeof(List<int>[]).ToString()));
    }

    [Fact]
    public void ReplaceTypeNamesSwapsFrameworkNamesAndAliasesBothWays()
    {
        string name = typeof(Dictionary<string, int>).ToString();
        // true maps framework names to aliases inside the generic brackets, and false maps them
        // back.
        Assert.Equal("System.Collections.Generic.Dictionary`2[string,int]", DocIdBuilder.ReplaceTypeNames(name, true));
        Assert.Equal(name, DocIdBuilder.ReplaceTypeNames("System.Collections.Generic.Dictionary`2[string,int]", false));
    }

    [Theory]
    // Text between the arity and '[' (a nested type) stays once, after the placeholders.
    [InlineData("System.Collections.Generic.Dictionary`2+KeyCollection[System.Int32,System.String]", "System.Collections.Generic.Dictionary<TYPE, TYPE>+KeyCollection")]
    // No arity after the backtick (a generic method's doc-id name): the name is kept as it is.
    [InlineData("Select``2", "Select``2")]
    // A backtick at the start does not count.
    [InlineData("`1", "`1")]
    public void ConvertGenericNameRules(string name, string expected)
    {
        Assert.Equal(expected, DocIdBuilder.ConvertGenericName(name));
    }

    /// <summary>
    /// System.String is a prefix of System.StringComparison but is followed by a letter rather than
    /// a separator, so nothing changes.
    /// </summary>
    [Fact]
    public void ReplaceTypeNamesSwapsOnlyWholeNames()
    {
        // A name is swapped only between separators.
        Assert.Equal("System.StringComparison", DocIdBuilder.ReplaceTypeNames("System.StringComparison", true));
    }

    [Theory]
    [InlineData("<Main>", "//<Main>///0/")]
    [InlineData("System.Collections.Generic.Dictionary<TKey,TValue>.TryGetValue(TKey,TValue)/bool",
        "System.Collections.Generic/Dictionary<TKey,TValue>/TryGetValue/TKey~TValue/System.Boolean")]
    // A return part that does not start with '/' leaves the text as it is.
    [InlineData("System.String.Trim()string", "System.String.Trim()string")]
    public void ToDocumentationIdRules(string member, string expected)
    {
        // In the Dictionary case the generic type text stays as written in the type slot, TKey and
        // TValue are not expanded, and bool becomes System.Boolean.
        Assert.Equal(expected, DocIdBuilder.ToDocumentationId(member));
    }
}

public class FileLoggerTests : IDisposable
{
    /// <summary>
    /// The application name is the key in Config.ini and the prefix of each log file name.
    /// </summary>
    const string App = "LoggerTest";
    /// <summary>
    /// Unique for each test instance; Dispose deletes it only if a test created it.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "FileLoggerTests_" + Guid.NewGuid().ToString("N"));

    // Runs FileLogger in an AppDomain whose .config sets the root (or clears every setting, also
    // machine.config's), as an application's .config does.
    public class Worker : MarshalByRefObject
    {
        /// <summary>
        /// MaxFileSize is set after the first LogFormat, so that message is written before the
        /// limit applies: with a limit of 1, "format #1" is logged and "message" is not.
        /// </summary>
        public void Log(long maxFileSize)
        {
            FileLogger logger = new FileLogger(App);
            logger.LogFormat("{0} #{1}", "format", 1);
            logger.MaxFileSize = maxFileSize;
            logger.WriteMessage("message");
            logger.LogException(new InvalidOperationException("boom"));
            DataTable table = new DataTable();
            table.Columns.Add("Col");
            table.Rows.Add("cell");
            logger.LogTable("table", table);
        }
    }

    void InDomain(bool rootSet, long maxFileSize)
    {
        Directory.CreateDirectory(root);
        string config = Path.Combine(root, "test.config");
        // <clear/> drops the inherited appSettings, so without rootSet the domain sees no root key
        // at all.
        File.WriteAllText(config, "<configuration><appSettings><clear/>"
            + (rootSet ? "<add key=\"velnotec.SystemBase.Tracer.home\" value=\"" + root + "\"/>" : "")
            + "</appSettings></configuration>");
        AppDomainSetup setup = new AppDomainSetup();
        // ApplicationBase is the test assembly's folder, so the new domain can load Worker's
        // assembly.
        setup.ApplicationBase = Path.GetDirectoryName(new Uri(typeof(Worker).Assembly.CodeBase).LocalPath);
        setup.ConfigurationFile = config;
        AppDomain domain = AppDomain.CreateDomain("FileLoggerTest", null, setup);
        try
        {
            // Worker derives from MarshalByRefObject, so Log runs through a proxy inside the new
            // domain, under that domain's .config.
            Worker worker = (Worker)domain.CreateInstanceAndUnwrap(typeof(Worker).Assembly.FullName, typeof(Worker).FullName);
            worker.Log(maxFileSize);
        }
        finally
        {
            // Unloading in finally lets the next test create a domain with a different .config.
            AppDomain.Unload(domain);
        }
    }

    string Logged()
    {
        string[] files = Directory.GetFiles(root, "*.TXT");
        // Each log file must be named App_, then eight digits, a dash and an hour ending in 00,
        // which gives one file per hour.
        Assert.All(files, f => Assert.Matches("^" + App + @"_\d{8}-\d{2}00\.TXT$", Path.GetFileName(f)));
        return string.Concat(files.Select(File.ReadAllText));
    }

    public void Dispose()
    {
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    [Fact]
    public void AnApplicationSwitchedOnIsLoggedToItsHourlyFileUnderTheRoot()
    {
        Directory.CreateDirectory(root);
        // A newline-terminated App=true line switches logging on for this application.
        File.WriteAllText(Path.Combine(root, "Config.ini"), App + "=true\n");
        InDomain(true, 5 * 1024 * 1024);
        string log = Logged();
        Assert.Contains("\tformat #1", log);
        Assert.Contains("\tmessage", log);
        Assert.Contains("System.InvalidOperationException: boom", log);
        Assert.Contains("table", log);
        Assert.Contains("Col\t", log);
        Assert.Contains("cell\t", log);
    }

    [Fact]
    public void AnApplicationNotSwitchedOnWritesOnlyItsFalseLine()
    {
        // No Config.ini is written first, so the logger adds an App=false line and writes no log
        // file.
        InDomain(true, 5 * 1024 * 1024);
        Assert.Equal(App + "=false" + Environment.NewLine, File.ReadAllText(Path.Combine(root, "Config.ini")));
        Assert.Empty(Directory.GetFiles(root, "*.TXT"));
    }

    [Theory]
    [InlineData(App + "=1", true)]
    [InlineData("//" + App + "=true", false)]
    [InlineData(App + "=true=1", false)]
    public void OnlyAnUncommentedKeyValueLineOfTrueOrOneSwitchesOn(string line, bool logged)
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "Config.ini"), line + "\n");
        InDomain(true, 5 * 1024 * 1024);
        // For the lines that do not switch logging on, no file is written and Logged returns an
        // empty string, so Contains is false.
        Assert.Equal(logged, Logged().Contains("message"));
    }

    [Fact]
    public void AFileOverMaxFileSizeTakesNoMoreMessages()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "Config.ini"), App + "=true\n");
        InDomain(true, 1);
        string log = Logged();
        Assert.Contains("format #1", log);
        Assert.DoesNotContain("message", log);
    }

    [Fact]
    public void WithoutTheRootSettingTheLoggerCannotBeMade()
    {
        // The constructor's error reaches the caller across the domain boundary; ThrowsAny accepts
        // any exception type, and only the message is checked.
        Exception e = Assert.ThrowsAny<Exception>(() => InDomain(false, 5 * 1024 * 1024));
        Assert.Equal("'velnotec.SystemBase.Tracer.home' not found in machine.config", e.Message);
    }
}
