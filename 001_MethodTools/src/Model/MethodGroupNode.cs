/*
 * Third tree level: holds one MethodLeafNode per record added, in insertion order, and returns the
 * display and trigger strings it was constructed with. The dictionary only detects records already
 * added, while the ArrayList is what callers walk as Children.
 */
using System.Runtime.InteropServices;

namespace Model
{
    [ComVisible(false)]
    public class MethodGroupNode : ComInterop.ITreeNode
    {
        string displayText;
        string strTextUsedInTrigger;
        System.Collections.ArrayList children = new System.Collections.ArrayList();

        // second level
        System.Collections.Generic.Dictionary<MethodRecord, TreeNodes.MethodLeafNode> thirdLevelChildren = new System.Collections.Generic.Dictionary<MethodRecord, TreeNodes.MethodLeafNode>();

        public MethodGroupNode(string strDisplayText, string strTextUsedInTrigger)
        {
            displayText = strDisplayText;
            this.strTextUsedInTrigger = strTextUsedInTrigger;
        }

        public void AddMethod(MethodRecord meth)
        {
            // has it been added to the third level
            TreeNodes.MethodLeafNode funcNode = null;
            // Keyed by the record object itself, so adding the same record instance again leaves a
            // single leaf.
            thirdLevelChildren.TryGetValue(meth, out funcNode);
            if (funcNode == null)
            {
                funcNode = new TreeNodes.MethodLeafNode(meth);
                thirdLevelChildren[meth] = funcNode;
                children.Add(funcNode);
            }
        }

        //------------------------------------------
        // Interface ITreeNode
        //
        System.Collections.ArrayList ComInterop.ITreeNode.Children
        {
            get { return children; }
        }
        string ComInterop.ITreeNode.DisplayText { get { return displayText; } }
        string ComInterop.ITreeNode.TriggerText { get { return strTextUsedInTrigger; } }
    }
}
