/*
 * A tree node that records a remote server's state and shows it as an icon. Setting
 * RemoteServerState stores the value and picks an image index from PropertyPagesView for it.
 */
using System.Windows.Forms;
using static velnotec.ipTrace.RemoteObject.Msg;
using System.Runtime.Serialization.Formatters.Soap;


namespace Shell
{
    public class ServerTreeNode : System.Windows.Forms.TreeNode
    {
        private velnotec.ipTrace.RemoteObject.Msg.EnumState remoteServerState;

        public ServerTreeNode() 
        {
               
        }
      

        public velnotec.ipTrace.RemoteObject.Msg.EnumState RemoteServerState
        {
            get { return remoteServerState; }
            // ImageIndex and SelectedImageIndex are set to the same value so the icon does not
            // change when the node is selected.
            set
            {
                remoteServerState = value;
                // A value with no case here updates the stored state but leaves the icon from the
                // previous state in place.
                switch (remoteServerState)
                {
                    // Unknown and Error share ItemCode21, so the two states look the same in the
                    // tree.
                    case EnumState.Unknown:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode21;
                        this.ImageIndex = PropertyPagesView.ItemCode21;

                        break;

                    case EnumState.Idle:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode17;
                        this.ImageIndex = PropertyPagesView.ItemCode17;
                        break;

                    case EnumState.Recording:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode18;
                        this.ImageIndex = PropertyPagesView.ItemCode18;
                        break;

                    case EnumState.Halted:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode19;
                        this.ImageIndex = PropertyPagesView.ItemCode19;
                        break;

                    case EnumState.NotRunning:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode20;
                        this.ImageIndex = PropertyPagesView.ItemCode20;
                        break;
                    case EnumState.Error:
                        this.SelectedImageIndex = PropertyPagesView.ItemCode21;
                        this.ImageIndex = PropertyPagesView.ItemCode21;

                        break;

                }
            }
        }
    }
}
