/*
 * Leaf of the browse tree wrapping one MethodRecord; its label and trigger text are read from the
 * record each time they are requested.
 */
using System.Runtime.InteropServices;

namespace TreeNodes
{
    [ComVisible(false)]
    public class MethodLeafNode : ComInterop.ITreeNode
    {
        Model.MethodRecord method;
        /// <summary>
        /// This list stays empty, so a leaf always reports zero children.
        /// </summary>
        System.Collections.ArrayList children = new System.Collections.ArrayList();

        public MethodLeafNode(Model.MethodRecord method)
        {
            this.method = method;
        }

        //------------------------------------------
        // Interface ITreeNode
        //
        System.Collections.ArrayList ComInterop.ITreeNode.Children
        {
            get { return children; }
        }
        string ComInterop.ITreeNode.DisplayText { get { return method.AsDisplayText; } }
        string ComInterop.ITreeNode.TriggerText
        {
            get { return method.AsTriggerText; }
        }
    }
}
