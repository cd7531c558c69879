/*
 * Tests the method-listing assembly along the paths its COM client uses. An exporter created by
 * type name formats a metadata token as cached doc-id text or as a C# signature.
 * AssemblyMethodIndex builds a module, type and method tree narrowed by a keyword, and COM server
 * registration writes and removes an AppID key. Tokens come from reflection on this library's own
 * types, so the expected texts follow those members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ComInterop;
using Microsoft.Win32;
using Model;
using TreeNodes;
using Xunit;

public class MethodToolsTests
{
    static readonly string ToolsPath = typeof(MethodSignatureExporter).Assembly.Location;
    /// <summary>
    /// Metadata tokens of two known members, used as input to the exporter.
    /// </summary>
    static readonly int IndexCtorToken = typeof(AssemblyMethodIndex).GetConstructor(new[] { typeof(string) }).MetadataToken;
    static readonly int AddMethodToken = typeof(MethodGroupNode).GetMethod("AddMethod").MetadataToken;

    // Created by type through Activator and used through its interface, as the COM client does.
    static IMethodExporter CreateExporter()
    {
        // The type is resolved by assembly-qualified name with throwOnError true, so a wrong name
        // fails here rather than giving null.
        return (IMethodExporter)Activator.CreateInstance(Type.GetType("ComInterop.MethodSignatureExporter, MethodTools", true));
    }

    static ITreeNode Only(ITreeNode node)
    {
        Assert.Single(node.Children);
        return (ITreeNode)node.Children[0];
    }

    [Fact]
    public void GetCachedTextGivesTheMethodTextCutToTheMaximum()
    {
        var exporter = CreateExporter();
        // The text holds the module, type, method, '~'-joined argument types, an empty return slot
        // for the constructor, the token in hex and the assembly path.
        string expected = "MethodTools.dll/TreeNodes.AssemblyMethodIndex/.ctor/System.String//"
            + IndexCtorToken.ToString("X") + "/" + ToolsPath;
        Assert.Equal(expected, exporter.GetCachedText(IndexCtorToken, ToolsPath, 1000));
        // The third argument caps the length: 20 keeps the first 20 characters of the same text.
        Assert.Equal(expected.Substring(0, 20), exporter.GetCachedText(IndexCtorToken, ToolsPath, 20));
    }

    [Fact]
    public void GetMethodSignatureGivesCSharpSignaturesAlsoForAMethodOfAGenericType()
    {
        var exporter = CreateExporter();
        Assert.Equal("System.Void Model.MethodGroupNode.AddMethod(Model.MethodRecord meth)",
            exporter.GetMethodSignature(AddMethodToken, ToolsPath, 1000));

        Type list = typeof(List<>);
        int token = list.GetMethod("Add").MetadataToken;
        // A method of an open generic type shows its type parameter T in the signature.
        Assert.Equal("System.Void System.Collections.Generic.List<T>.Add(T item)",
            exporter.GetMethodSignature(token, list.Assembly.Location, 1000));
    }

    [Fact]
    public void BuildTreeGroupsTheMatchingMethodsByModuleTypeAndMethod()
    {
        // The keyword narrows the tree to the single type MethodGroupNode under the single module
        // node.
        ITreeNode root = new AssemblyMethodIndex(ToolsPath).BuildTree("Model.MethodGroupNode.");
        Assert.Equal(ToolsPath, root.DisplayText);
        Assert.Null(root.TriggerText);

        ITreeNode module = Only(root);
        Assert.Equal("MethodTools.dll", module.DisplayText);
        ITreeNode group = Only(module);
        Assert.Equal("Model.MethodGroupNode", group.DisplayText);
        Assert.Equal("MethodTools.dll/Model.MethodGroupNode", group.TriggerText);

        var displays = new List<string>();
        var triggers = new List<string>();
        foreach (ITreeNode leaf in group.Children)
        {
            Assert.Empty(leaf.Children);
            displays.Add(leaf.DisplayText);
            triggers.Add(leaf.TriggerText);
        }
        Assert.Equal(5, displays.Count);
        Assert.Contains("MethodTools.dll/Model.MethodGroupNode.AddMethod", displays);
        Assert.Contains("MethodTools.dll/Model.MethodGroupNode/AddMethod/Model.MethodRecord", triggers);
        // Constructors appear as _ctor in triggers, with their arguments joined by '~'.
        Assert.Contains("MethodTools.dll/Model.MethodGroupNode/_ctor/System.String~System.String", triggers);

        // No keyword keeps every type.
        Assert.True(Only(new AssemblyMethodIndex(ToolsPath).BuildTree(null)).Children.Count > 5);
    }

    [Fact]
    public void RegisterWritesTheAppIdKeyAndUnregisterDeletesIt()
    {
        Type type = typeof(MethodSignatureExporter);
        string keyName = "AppID\\{" + type.GUID + "}";
        MethodSignatureExporter.RegisterComServer(type);
        try
        {
            // Writing under HKEY_CLASSES_ROOT needs write access to the registry; the AppID key
            // holds an empty DllSurrogate value.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName))
                Assert.Equal("", key.GetValue("DllSurrogate"));
        }
        finally
        {
            MethodSignatureExporter.UnregisterComServer(type);
        }
        Assert.Null(Registry.ClassesRoot.OpenSubKey(keyName));

        // Unregistering twice finds no key to delete.
        Assert.ThrowsAny<ArgumentException>(() => MethodSignatureExporter.UnregisterComServer(type));
    }

    [Fact]
    public void AnUnknownTokenGivesThePlaceholderOfEachLookup()
    {
        var exporter = CreateExporter();
        int token = 0x06FFFFFF;
        // For an unknown token the cached text puts the token in decimal in the name slot, while
        // the signature placeholder has "<na>" parts and the token in hex.
        Assert.Equal("//" + token + "///0/", exporter.GetCachedText(token, ToolsPath, 1000));
        Assert.Equal("<na>/<na>/" + token + "///6FFFFFF/" + ToolsPath, exporter.GetMethodSignature(token, ToolsPath, 1000));
    }

    [Fact]
    public void GetCachedTextRejectsANegativeMaximumAndAMissingAssembly()
    {
        var exporter = CreateExporter();
        Assert.Throws<ArgumentOutOfRangeException>(() => exporter.GetCachedText(IndexCtorToken, ToolsPath, -1));
        Assert.Throws<FileNotFoundException>(() => exporter.GetCachedText(IndexCtorToken, "/nonexistent/missing.dll", 1000));
    }

    [Fact]
    public void DisplayOptionsAddReturnTypeFullPathAndShortParameters()
    {
        // Options is static, so it is saved and restored in finally to keep other tests
        // unaffected.
        var saved = MethodRecord.Options;
        MethodRecord.Options = new MethodRecord.DisplayOptions { ShowParameters = true, ShowReturnType = true, UseFullPath = true };
        try
        {
            var record = new MethodRecord(typeof(MethodGroupNode).GetMethod("AddMethod"));
            // With these options the return type leads, the module's full path replaces its name,
            // and parameters show only their short type name.
            Assert.Equal("System.Void " + ToolsPath + "/Model.MethodGroupNode.AddMethod(MethodRecord)", record.AsDisplayText);
        }
        finally
        {
            MethodRecord.Options = saved;
        }
    }
}
