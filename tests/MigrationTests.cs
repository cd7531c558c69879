/*
 * Round-trips the four migration readers: each test builds an object with a reader's emptyObject,
 * serializes it with XmlSerializer into a temp file through Write, and reads it back with the
 * matching fromXml. The checks cover three things. Set values must survive the trip, and a project
 * with schema version 1.0 must still be read. Other versions must raise NotImplementedException
 * ("unsupported format" for the project reader), while a missing version, or a file that is not
 * XML at all, raises a plain Exception "Schema-Version not found".
 */
using System;
using System.IO;
using System.Xml.Serialization;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.ProfileFilterV1_1;
using velnotec.SpeedTrace.Migration.TraceFilterV1_1;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;

public class MigrationTests
{
    /// <summary>
    /// Serializes the object with the XmlSerializer of its static type into a new temp file and
    /// returns the path for fromXml to read.
    /// </summary>
    static string Write<T>(T o)
    {
        string file = Path.GetTempFileName();
        // The writer is disposed before the path is returned, so the XML is flushed and the file
        // closed when fromXml opens it.
        using (var w = new StreamWriter(file)) new XmlSerializer(typeof(T)).Serialize(w, o);
        return file;
    }

    [Fact]
    public void ProjectFileIsReadBack()
    {
        var p = ProjectMigration.emptyObject("demo");
        // A one-element TargetComputer array lets Assert.Single show that the array survives
        // serialization.
        p.TargetComputer = new[] { new ProjectTargetComputer() };
        var read = ProjectMigration.fromXml(Write(p));
        Assert.Equal("demo", read.Name);
        Assert.Equal(p.GUID, read.GUID);
        // 36 is the length of a hyphenated GUID string: 32 hex digits plus 4 hyphens.
        Assert.Equal(36, read.GUID.Length);
        Assert.Single(read.TargetComputer);
    }

    [Fact]
    public void AVersion10ProjectFileIsRead()
    {
        var p = ProjectMigration.emptyObject("old");
        p.SchemaVersion = "1.0";
        Assert.Equal(p.GUID, ProjectMigration.fromXml(Write(p)).GUID);
    }

    [Fact]
    public void TraceOutputFileIsReadBack()
    {
        var t = TraceOutputMigration.emptyObject();
        t.Project = ProjectMigration.emptyObject("demo");
        t.Methods = new[] { new TraceOutputMethod { ID = 7, Name = "A.B()" } };
        t.TraceItems = new TraceOutputTraceItems { ClockSpeed = 1000 };
        var read = TraceOutputMigration.fromXml(Write(t));
        Assert.Equal("A.B()", read.Methods[0].Name);
        Assert.Equal(7, read.Methods[0].ID);
        Assert.Equal(1000, read.TraceItems.ClockSpeed);
        // Only ClockSpeed was set, so the XmlSerializer *Specified flag for LastTraceIndex reads
        // back as false.
        Assert.False(read.TraceItems.LastTraceIndexSpecified);
        Assert.Equal("demo", read.Project.Name);
    }

    [Fact]
    public void FilterFilesAreReadBack()
    {
        var tf = TraceFilterMigration.emptyObject();
        tf.TraceFilterEntry = new[] { new TraceFilterTraceFilterEntry { FunctionPattern = "Foo*" } };
        Assert.Equal("Foo*", TraceFilterMigration.fromXml(Write(tf)).TraceFilterEntry[0].FunctionPattern);

        var pf = ProfileFilterMigration.emptyObject();
        pf.ProfileFilterEntry = new[] { new ProfileFilterProfileFilterEntry { FunctionPattern = "Bar*", Excluded = true } };
        var pread = ProfileFilterMigration.fromXml(Write(pf));
        Assert.Equal("Bar*", pread.ProfileFilterEntry[0].FunctionPattern);
        Assert.True(pread.ProfileFilterEntry[0].Excluded);
    }

    [Fact]
    public void OtherSchemaVersionsAreRefused()
    {
        var p = ProjectMigration.emptyObject("demo");
        p.SchemaVersion = "2.0";
        Assert.Equal("unsupported format", Assert.Throws<NotImplementedException>(() => ProjectMigration.fromXml(Write(p))).Message);

        var t = TraceOutputMigration.emptyObject();
        // Version 1.0 is refused by the trace output and trace filter readers, although the
        // project reader accepts it; the profile filter is given 0.9.
        t.SchemaVersion = "1.0";
        Assert.Throws<NotImplementedException>(() => TraceOutputMigration.fromXml(Write(t)));

        var tf = TraceFilterMigration.emptyObject();
        tf.SchemaVersion = "1.0";
        Assert.Throws<NotImplementedException>(() => TraceFilterMigration.fromXml(Write(tf)));

        var pf = ProfileFilterMigration.emptyObject();
        pf.SchemaVersion = "0.9";
        Assert.Throws<NotImplementedException>(() => ProfileFilterMigration.fromXml(Write(pf)));
    }

    [Fact]
    public void FilesWithoutASchemaVersionAreRefused()
    {
        var p = ProjectMigration.emptyObject("demo");
        // With a null version, the written file gives fromXml no version to find.
        p.SchemaVersion = null;
        Assert.Equal("Schema-Version not found", Assert.Throws<Exception>(() => ProjectMigration.fromXml(Write(p))).Message);
        string notXml = Path.GetTempFileName();
        // Plain text that is not XML gets the same "Schema-Version not found" rather than an XML
        // parse error.
        File.WriteAllText(notXml, "no xml here");
        Assert.Equal("Schema-Version not found", Assert.Throws<Exception>(() => TraceOutputMigration.fromXml(notXml)).Message);
    }
}
