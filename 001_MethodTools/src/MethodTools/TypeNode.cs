/*
 * Second tree level: groups the records it receives by TypeName into MethodGroupNode children.
 * Each group is created the first time its type name appears and kept in creation order. Its label
 * and trigger text are both the string it was built with.
 */
using System.Runtime.InteropServices;

namespace MethodTools
{
    [ComVisible(false)]
    public class TypeNode : ComInterop.ITreeNode
    {
        string displayText;
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        System.Collections.Generic.Dictionary<string, Model.MethodGroupNode> dicSecondLevelGroupNodes = new System.Collections.Generic.Dictionary<string, Model.MethodGroupNode>();

        public TypeNode(string strDisplayText)
        {
            displayText = strDisplayText;
        }

        public void AddMethod(Model.MethodRecord meth)
        {
            Model.MethodGroupNode groupNode = null;
            // TypeName is used as a key unchanged, so a null TypeName throws ArgumentNullException
            // here; AssemblyMethodIndex.BuildTree swallows that and drops the method.
            dicSecondLevelGroupNodes.TryGetValue(meth.TypeName, out groupNode);
            if (groupNode == null)
            {
                // The group's trigger text joins module and type with NameSeparator; for example,
                // ModuleName "a.dll" and TypeName "N.C" give "a.dll/N.C".
                groupNode = new Model.MethodGroupNode(meth.TypeName, meth.ModuleName + Model.MethodRecord.NameSeparator + meth.TypeName);
                dicSecondLevelGroupNodes[meth.TypeName] = groupNode;
                children.Add(groupNode);
            }
            groupNode.AddMethod(meth);
        }

        //------------------------------------------
        // Interface ITreeNode
        //
        System.Collections.ArrayList ComInterop.ITreeNode.Children
        {
            get { return children; }
        }
        string ComInterop.ITreeNode.DisplayText { get { return displayText; } }
        string ComInterop.ITreeNode.TriggerText { get { return displayText; } }
    }

    
}
