/*
 * Tests project documents, storage paths and the object copier. A document is saved, read back
 * through the migration loader and cloned. Each test works in its own temp folder, which the
 * constructor creates and Dispose removes.
 */
using System;
using System.IO;
using Common;
using ProjectStorage;
using Serialization;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;

public class CommonTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder name.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "CommonTests_" + Guid.NewGuid().ToString("N"));

    public CommonTests() { Directory.CreateDirectory(dir); }

    public void Dispose() { Directory.Delete(dir, true); }

    static ProjectTargetComputerTargetProcess Process(Project project)
    {
        // A new document's project has a first computer with a first process, which these tests
        // name and read.
        return project.TargetComputer[0].TargetProcess[0];
    }

    [Fact]
    public void SaveToFileWritesAProjectThatLoadsBack()
    {
        var document = new ProjectDocument();
        Process(document.Project).Name = "traced.exe";
        string file = Path.Combine(dir, "sample.ipt");
        Assert.True(document.SaveToFile(file));

        Project loaded = ProjectMigration.fromXml(file);
        // Saving as .ipt reads back under the .xpt name; the GUID and process name survive the
        // round trip, and the 0x100 trace string length is a default the test never set.
        Assert.Equal(Path.Combine(dir, "sample.xpt"), loaded.Name);
        Assert.Equal(document.Project.GUID, loaded.GUID);
        Assert.Equal("traced.exe", Process(loaded).Name);
        Assert.Equal(0x100L, Process(loaded).CallbackAPI.CallbackAPIParameters.MaxTraceStringLength.Value);
    }

    [Fact]
    public void CloneCopiesTheProjectUnderANewGuid()
    {
        var document = ProjectDocument.Create(ProjectMigration.emptyObject("source"));
        document.Project.TargetComputer = new[] { new ProjectTargetComputer { Name = "host" } };
        // Clone copies the computer array rather than sharing it and gives the copy a new GUID.
        ProjectDocument copy = document.Clone();
        Assert.Equal("source", copy.Project.Name);
        Assert.Equal("host", copy.Project.TargetComputer[0].Name);
        Assert.NotSame(document.Project.TargetComputer[0], copy.Project.TargetComputer[0]);
        Assert.NotEqual(document.Project.GUID, copy.Project.GUID);
    }

    // Branches and error paths the jobs rest on.

    [Fact]
    public void OutputRootFromTheEnvironmentOverridesTheStorageRoot()
    {
        string saved = Environment.GetEnvironmentVariable("SPEEDTRACE_OUTPUT_ROOT");
        string outputs = Path.Combine(dir, "elsewhere");
        // The variable is process-wide, so the old value is restored in finally for later tests;
        // reading OutputDir also creates the folder.
        Environment.SetEnvironmentVariable("SPEEDTRACE_OUTPUT_ROOT", outputs);
        try
        {
            Assert.Equal(outputs, StoragePaths.OutputDir);
            Assert.True(Directory.Exists(outputs));
        }
        finally
        {
            Environment.SetEnvironmentVariable("SPEEDTRACE_OUTPUT_ROOT", saved);
        }
    }

    [Fact]
    public void CopiesFallBackToTheSourceWhereTheyCannotBeMade()
    {
        // A document without a project clones to the defaults; a type without a parameterless
        // constructor is shared, not copied.
        var document = new ProjectDocument();
        // A null project clones to a fresh default project with its process and callback settings.
        document.Project = null;
        ProjectDocument copy = document.Clone();
        Assert.NotNull(copy.Project);
        Assert.NotNull(Process(copy.Project).CallbackAPI);

        var shared = new Uri("http://localhost/");
        Assert.Same(shared, new ObjectCopier().Copy(shared));
    }
}
