// Stand-in for the docking library's 1.x API (WeifenLuo.WinFormsUI): the enums and the delegate
// that its callers in the shell and the analyzer use. Written from those callers; only the values
// they name.
namespace WeifenLuo.WinFormsUI
{
    using System;

    /// <summary>Where a content is shown in its dock panel.</summary>
    public enum DockState
    {
        Unknown,
        Float,
        DockLeft,
        DockRight,
        DockTop,
        DockBottom,
        Document
    }

    /// <summary>The places a content may be docked to.</summary>
    [Flags]
    public enum DockAreas
    {
        Float = 1,
        DockLeft = 2,
        DockRight = 4,
        DockTop = 8,
        DockBottom = 16,
        Document = 32
    }

    /// <summary>How the documents of a dock panel are shown (DockingMdi: as tabs in its middle).</summary>
    public enum DocumentStyles
    {
        DockingMdi
    }

    /// <summary>Maps a persist string read by DockPanel.LoadFromXml to its content (null skips the entry).</summary>
    public delegate IDockContent DeserializeDockContent(string persistString);
}
