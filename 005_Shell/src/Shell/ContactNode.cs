/*
 * Tree node that holds a contact's connection state, configuration delivery state, configuration
 * activity and an output text box, each as a plain field with accessors. Setting ConfigActivity
 * also changes the node's icon. Upload, Download and Unknown each map to one image index, used for
 * both the normal and the selected state. Any other value leaves the icon as it was.
 */
namespace Shell
{
	using System.Windows.Forms;
	using static velnotec.ipTrace.RemoteObject.Msg;


	public class ContactNode:System.Windows.Forms.TreeNode
	{
		/// <summary>
		/// Starts as NotArrived until ConfigurationArrived is set.
		/// </summary>
		private DeliveryState status=DeliveryState.NotArrived;
		private ConnectionState connectionStatus;
		private EnumConfigActivity _configActivity;
		private System.Windows.Forms.TextBox outputControl;

		public ContactNode()
		{
		}

		public ConnectionState ContactStatus {
			get{return connectionStatus;}
			set{connectionStatus = value;}
		}

		public System.Windows.Forms.TextBox OutputControl {
			get{return outputControl;}
			set{outputControl = value;}
		}

		public DeliveryState ConfigurationArrived {
			get{return status;}
			set{status = value;}
		}

		public EnumConfigActivity ConfigActivity {
			get{return _configActivity;}
			set{_configActivity = value;
			switch(_configActivity)
			{
			case EnumConfigActivity.Upload:
					this.SelectedImageIndex=PropertyPagesView.ItemCode15;
					this.ImageIndex=PropertyPagesView.ItemCode15;
					break;
				case EnumConfigActivity.Download:
					this.SelectedImageIndex=PropertyPagesView.ItemCode14;
					this.ImageIndex=PropertyPagesView.ItemCode14;
					break;
				case EnumConfigActivity.Unknown:
					this.SelectedImageIndex=PropertyPagesView.ItemCode16;
					this.ImageIndex=PropertyPagesView.ItemCode16;
					break;
				default:
					break;
			}
			}

		}

		delegate void StatusDelegate(string sb);
		delegate void TextDelegate(string s1);
		delegate void ArrivalDelegate(string s2);
		delegate void ConfigDelegate(string s3);


	}
}
