using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Infralution.Controls;

namespace Shell
{
	/// <summary>
	/// Progress dialog for transferring trace data. Other threads drive it through TextInfo,
	/// RequestProgressStep and RequestClose, which post their work to the form's thread.
	/// </summary>
	internal class ProgressForm : Form
	{
		private AbortRequestHandler abortHandler;
	
		private Button buttonAbort;
		private Label labelInfo;
		private ProgressBar progressBar;
		private System.ComponentModel.IContainer components;

		public event AbortRequestHandler InvokeAbortMethod
		{
			// Synchronized accessors lock on the instance, so subscriptions made concurrently do
			// not drop a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.abortHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.abortHandler -= value;
			}
		}


		public ProgressForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code

		private void InitializeComponent()
		{
			this.buttonAbort = new Button();
			this.labelInfo = new Label();
			this.progressBar = new ProgressBar();
			this.SuspendLayout();
			// 
			// buttonAbort
			// 
			this.buttonAbort.Location = new System.Drawing.Point(137, 101);
			this.buttonAbort.Name = "buttonAbort";
			this.buttonAbort.Size = new System.Drawing.Size(86, 25);
			this.buttonAbort.TabIndex = 1;
			this.buttonAbort.Text = "abort";
			this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
			// 
			// labelInfo
			// 
			this.labelInfo.AutoSize = true;
			this.labelInfo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInfo.Location = new System.Drawing.Point(73, 13);
			this.labelInfo.Name = "label1";
			this.labelInfo.Size = new System.Drawing.Size(178, 18);
			this.labelInfo.TabIndex = 2;
			this.labelInfo.Text = "transmitting trace-information";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(24, 64);
			this.progressBar.Name = "progressBar1";
			this.progressBar.Size = new System.Drawing.Size(296, 24);
			this.progressBar.TabIndex = 4;
			// 
			// ProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(340, 138);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.buttonAbort);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormProgressBar";
			this.Text = "Please Wait ...";
			this.Load += new System.EventHandler(this.ProgressForm_Load);
			this.Closed += new System.EventHandler(this.ProgressForm_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		public int Maximum
		{
			get{ return this.progressBar.Maximum; }
			set{ this.progressBar.Maximum = value; }
		}

		public string TextInfo
		{
			set
			{
				// SetText must be called from the form's thread
				SetLabelTextDelegate handler = new SetLabelTextDelegate(this.SetLabelText);
				// BeginInvoke posts asynchronously and needs the window handle to exist. Setting
				// this before the form has a handle throws.
				this.BeginInvoke(handler, this.labelInfo, value);
			}	
			get{ return this.labelInfo.Text; }
		}

		private delegate void SetLabelTextDelegate(Label label, object text);
		private void SetLabelText(System.Windows.Forms.Label label, object text)
		{
			// The value is converted with ToString, so passing null throws on the UI thread.
			label.Text = text.ToString();
		}

		public int Step
		{
			get{ return this.progressBar.Step; }
			set{ this.progressBar.Step = value; }
		}

		public int Value
		{
			get{ return this.progressBar.Value; }
			set{ this.progressBar.Value = value; }
		}


		public void RequestProgressStep()
		{
			EventHandler handler = new EventHandler(this.PerformProgressStep);
			// The two null entries fill EventHandler's sender and args; PerformProgressStep
			// ignores both.
			object[] args = new object[2];
			this.BeginInvoke(handler, args);
		}

		private void PerformProgressStep(object sender, System.EventArgs e)
		{
			// Advances the bar by Step, and the value never goes past Maximum.
			this.progressBar.PerformStep();
		}

		public string TotalLines
		{
			get{ return ""; }
			set{ }
		}

		public void RequestClose()
		{	

			EventHandler handler
				= new EventHandler(this.CloseForm);
			object[] args = new object[2];
			this.BeginInvoke(handler, args);
		}

		public void CloseForm(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ProgressForm_Load(object sender, System.EventArgs e)
		{
		}

		private void buttonAbort_Click(object sender, System.EventArgs e)
		{
			// "abort" is the only reason string this form ever sends.
			if (this.abortHandler != null)
			{
				this.abortHandler(this, "abort");
			}
		}

		/// <summary>
		/// Closing the window also raises the abort request, including a close caused by
		/// RequestClose, so subscribers must tolerate abort after a normal finish.
		/// </summary>
		private void ProgressForm_Closed(object sender, System.EventArgs e)
		{
			if (this.abortHandler != null)
			{
				this.abortHandler(this, "abort");
			}
		}
	}//end ProgressForm
}//end namespace

namespace PluginContracts
{
	internal interface IPluginDescriptor
	{
		Shell.PropertyPagesView PropertyPages {get;}
		string GUID {get;}
	}
}//end namespace

namespace Shell
{
	public interface IShutdownGuard
	{
		bool IsShutDownAllowed { get;}
	}

	/// <summary>
	/// Determines the way of connecting to the server.
	/// </summary>
	public enum CommunicationProtocol
	{
		/// <summary>
		/// Connect to server by TCP/IP secure remoting (future changes are possible)
		/// </summary>
		Remoting,
		/// <summary>
		/// Connect to server by UDP protocol (no secure connection)
		/// </summary>
		UDP_Protocol,
	}

	public delegate void AbortRequestHandler(object sender, string reason);
	/// <summary>
	/// Determines the state of the buffer reception of methodcalls on the server.
	/// Internal use only.
	/// </summary>
	public enum DeliveryState
	{
		/// <summary>
		/// This id is delivered from server to application at the end of TransmitStatisticsData to
		/// ensure that all methodcalls are arrived to the server.
		/// </summary>
		Arrived,
		/// <summary>
		/// This id is delivered from server to application at the begin of a new reception manner.
		/// </summary>
		NotArrived,
	}

	/// <summary>
	/// delegate for shutdown callback routine.
	/// </summary>
	public delegate void TraceLineHandler(string configFilename, string traceData, uint recordCount);
	/// <summary>
	/// delegate for disconnect callback routine.
	/// </summary>
	public delegate void StateChangedHandler(object sender, velnotec.ipTrace.RemoteObject.Msg.EnumState state);
}//end namespace
