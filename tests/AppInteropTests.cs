using App.Interop;
using Xunit;

public class AppInteropTests
{
    // libm is on every glibc machine, found by dlopen under its soname.
    const string RealLibrary = "libm.so.6";

    [Fact]
    public void InitializeLoadsARealLibraryAndCheckFunctionFindsOnlyItsExports()
    {
        var session = new TraceSession();
        Assert.True(session.Initialize(RealLibrary));
        Assert.True(session.CheckFunction("cos"));
        Assert.False(session.CheckFunction("NoSuchCallbackFunction"));
    }

    [Fact]
    public void InitializeOfAMissingLibraryFailsAndFindsNothing()
    {
        var session = new TraceSession();
        Assert.False(session.Initialize("/nonexistent/callbacks.so"));
        Assert.False(session.CheckFunction("cos"));
    }
}
