/*
 * Root of the browse tree for one module, labelled with its path and carrying no trigger text.
 * AddMethod routes each record to a TypeNode chosen by the record's ModuleName, creating that node
 * the first time the name appears, and the node files the record further down. Children keeps
 * these nodes in the order they were created.
 */
using System.Runtime.InteropServices;

namespace MethodTools
{
    [ComVisible(false)]
    public class ModuleNode : ComInterop.ITreeNode
    {
        string displayText;

        System.Collections.ArrayList ALLChildren = new System.Collections.ArrayList();
        // First levels
        public ModuleNode(string strModulePath)
        {
            displayText = strModulePath;
        }

        //------------------------------------------
        // Interface ITreeNode
        //
        private System.Collections.Generic.Dictionary<string, TypeNode> dicFirstLevelGroupNodes = new System.Collections.Generic.Dictionary<string, TypeNode>();
        public void AddMethod(Model.MethodRecord meth)
        {
            TypeNode groupNode = null;
            // A null ModuleName is stored under the empty-string key because Dictionary rejects
            // null keys, so all such records share one child.
            dicFirstLevelGroupNodes.TryGetValue(meth.ModuleName == null ? "" : meth.ModuleName, out groupNode);
            if (groupNode == null)
            {
                // The child is labelled with the raw ModuleName, which can be null even though its
                // key is "".
                groupNode = new TypeNode(meth.ModuleName);
                dicFirstLevelGroupNodes[meth.ModuleName == null ? "" : meth.ModuleName] = groupNode;
                ALLChildren.Add(groupNode);
            }
            groupNode.AddMethod(meth);
        }
        System.Collections.ArrayList ComInterop.ITreeNode.Children
        {
            get { return ALLChildren; }
        }
        string ComInterop.ITreeNode.DisplayText { get { return displayText; } }
        string ComInterop.ITreeNode.TriggerText { get { return null; } }
    }
}
