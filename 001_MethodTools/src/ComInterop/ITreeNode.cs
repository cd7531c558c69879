/*
 * Read-only shape of a tree node: its child list, label text and trigger text.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace ComInterop
{
    [ComVisible(false)]
    public interface ITreeNode
    {
        ArrayList Children { get; }
        string DisplayText { get; }
        string TriggerText { get; }
    }
}
