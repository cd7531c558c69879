/*
 * Holds small shell-side helpers: a serializable file entry with an active flag, name and folder;
 * message boxes with a fixed caption prefix; persistence of recently used computers, processes and
 * trigger start and stop values; and a dialog that edits the first target computer name.
 * RecentItems keeps four string lists, each stored by the SOAP formatter in its own file and
 * mirrored into a combo box. Each Load method must run before its matching Add method, because the
 * lists start null and Add iterates them. The computer dialog copies the name into its combo box
 * on load and writes it back only on OK.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;

using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;


namespace Shell
{
  /// <summary>
  /// Marked serializable so instances can pass through a formatter; both strings default to empty
  /// rather than null.
  /// </summary>
  [Serializable]
  public class FileReference
  {

    private bool active ;

    public bool Active
    {
      get
      {
        return active;
      }

      set
      {
        active = value;
      }
    }
    /// <summary>
    ///  filterfile
    /// </summary>
    public string Filename
    {
      get
      {
        return filename;
      }

      set
      {
        filename  = value;
      }
    }


    /// <summary>
    /// filter path
    /// </summary>
    public string Path
    {
      get
      {
        return path;
      }

      set
      {
        path  = value;
      }
    }
    private string filename = "";
    private string path = "";

    public FileReference()
    {

    }
  }
  
  public class MessageDialogs
  {
 
    public static void ShowMessage(string text)
    {

      MessageBox.Show(text,"SpeedTrace UserInterface");
    }

    /// <summary>
    /// Returns the button the user pressed; header is appended after a space to the fixed caption.
    /// </summary>
    public static  DialogResult ShowMessage(string text, string header, MessageBoxButtons mbb, MessageBoxIcon mi)
    {

      return MessageBox.Show(text,"SpeedTrace UserInterface " +header, mbb, mi);
    }
  }


  public class RecentItems
  {
    /// <summary>
    /// Null until the matching Load method runs; each list is then replaced wholesale by the
    /// deserialized or new one.
    /// </summary>
    ArrayList computers = null;
    ArrayList processes = null;
    ArrayList triggerStarts = null;
    ArrayList triggerStops = null;

    

    /// <summary>
    /// Relative names, so the files resolve against the process's current directory at the time of
    /// each call.
    /// </summary>
    string computersFile = "recentComputers.ice";
    string processesFile = "recentProcesses.ice";
    string triggerStartFile = "recentTriggerStart.ice";
    string triggerStopFile = "recentTriggerStop.ice";

    public RecentItems()
    {


    }

    /// <summary>
    /// Comparison is ordinal and case-sensitive, so "Host" and "host" are both kept. A new value is
    /// appended to the list and the combo box, then the whole list is written to its file; a
    /// duplicate changes nothing and writes nothing.
    /// </summary>
    public void AddProcess(string insertValue, ComboBox comboBox)
    {
      foreach(string v in processes)
      {
	if (insertValue==v) return;	
      }
      processes.Add(insertValue);

      comboBox.Items.Add(insertValue);
      Stream file = File.OpenWrite(processesFile);
      if(file!=null)
      {
	IFormatter formatter = new SoapFormatter();
	formatter.Serialize(file, processes);
	file.Close();
      }
    }
    /// <summary>
    /// Same steps as AddProcess, applied to the computer list and its file.
    /// </summary>
    public void AddComputer(string insertValue, ComboBox comboBox)
    {
      foreach(string v in computers)
      {
	if (insertValue==v) return;	
      }
      computers.Add(insertValue);

      comboBox.Items.Add(insertValue);
      Stream file = File.OpenWrite(computersFile);
      if(file!=null)
      {
	IFormatter formatter = new SoapFormatter();
	formatter.Serialize(file, computers);
	file.Close();
      }
    }

    /// <summary>
    /// With no file yet, starts from an empty list; otherwise the cast expects the file to hold an
    /// ArrayList as written by AddComputer. Items are appended to the combo box without clearing
    /// what it already holds.
    /// </summary>
    public void LoadComputers(ComboBox comboComputer)
    {
      if(File.Exists(computersFile))
      {
        Stream file = File.OpenRead(computersFile);
        IFormatter formatter = new SoapFormatter();
        computers = (ArrayList) formatter.Deserialize(file);
	file.Close();
      }
      else
      {
	computers = new ArrayList();
      }
      foreach(string s in computers)
      {
	comboComputer.Items.Add(s);	
      }
    }

    public void LoadProcesses(ComboBox comboProcessID)
    {
      if(File.Exists(processesFile))
      {
        Stream file = File.OpenRead(processesFile);
        IFormatter formatter = new SoapFormatter();
        processes = (ArrayList) formatter.Deserialize(file);
	file.Close();
      }
      else
      {
	processes = new ArrayList();
      }
      foreach(string s in processes)
      {
	comboProcessID.Items.Add(s);	
      }
    }

    public void LoadTriggerStarts(ComboBox comboBoxTriggerStart)
    {
      if(File.Exists(triggerStartFile))
      {
        Stream file = File.OpenRead(triggerStartFile);
        IFormatter formatter = new SoapFormatter();
        triggerStarts = (ArrayList) formatter.Deserialize(file);
	file.Close();
      }
      else
      {
	triggerStarts = new ArrayList();
      }
      foreach(string s in triggerStarts)
      {
	comboBoxTriggerStart.Items.Add(s);	
      }
    }

    public void LoadTriggerStops(ComboBox comboBoxTriggerStop)
    {
      if(File.Exists(triggerStopFile))
      {
        Stream file = File.OpenRead(triggerStopFile);
        IFormatter formatter = new SoapFormatter();
        triggerStops = (ArrayList) formatter.Deserialize(file);
	file.Close();
      }
      else
      {
	triggerStops = new ArrayList();
      }
      foreach(string s in triggerStops)
      {
	comboBoxTriggerStop.Items.Add(s);	
      }
    }

    public void AddTriggerStart(string insertValue, ComboBox comboBoxTriggerStart)
    {
      foreach(string v in triggerStarts)
      {
	if (insertValue==v) return;	
      }
      triggerStarts.Add(insertValue);

      comboBoxTriggerStart.Items.Add(insertValue);
      Stream file = File.OpenWrite(triggerStartFile);
      if(file!=null)
      {
	IFormatter formatter = new SoapFormatter();
	formatter.Serialize(file, triggerStarts);
	file.Close();
      }
    }
    public void AddTriggerStop(string insertValue, ComboBox comboBoxTriggerStop)
    {
      foreach(string v in triggerStops)
      {
	if (insertValue==v) return;	
      }
      triggerStops.Add(insertValue);

      comboBoxTriggerStop.Items.Add(insertValue);
      Stream file = File.OpenWrite(triggerStopFile);
      if(file!=null)
      {
	IFormatter formatter = new SoapFormatter();
	formatter.Serialize(file, triggerStops);
	file.Close();
      }
    }
  }
  public class ComputerSelectionForm : System.Windows.Forms.Form
	{
    private System.Windows.Forms.ComboBox comboBoxComputer;
    private System.Windows.Forms.Label label1;
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOK;

    /// <summary>
    /// Optional; when null the dialog still edits the name but records no history.
    /// </summary>
    private RecentHistory recentStrings;

    public RecentHistory RecentStrings
    {
      get{ return recentStrings; }
      set{ recentStrings=value; }
    }

		public ComputerSelectionForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}


        void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ComputerSelectionForm));
            this.comboBoxComputer = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxComputer
            // 
            this.comboBoxComputer.ItemHeight = 13;
            this.comboBoxComputer.Location = new System.Drawing.Point(88, 16);
            this.comboBoxComputer.Name = "comboBoxComputer";
            this.comboBoxComputer.Size = new System.Drawing.Size(208, 21);
            this.comboBoxComputer.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 23);
            this.label1.TabIndex = 19;
            this.label1.Text = "Computer:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(192, 56);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 90;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(80, 56);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 89;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // FormComputer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 93);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxComputer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormComputer";
            this.Text = "FormComputer";
            this.Load += new System.EventHandler(this.FormComputer_Load);
            this.ResumeLayout(false);

		}
        #region FormComputer member functions
        private void FormComputer_Load(object sender, System.EventArgs e)
        {
          
          // Seeds the editable text with the current first target computer before the history
          // entries fill the drop-down list.
          comboBoxComputer.Text=ja.ProjectContext.TargetComputer[0].Name;
          
          if (recentStrings!=null) recentStrings.LoadRecentComputers(comboBoxComputer);

        }
       
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
          // OK commits the typed text to the first target computer; Cancel closes without writing
          // anything back.
          ja.ProjectContext.TargetComputer[0].Name=comboBoxComputer.Text;
          if (recentStrings!=null) recentStrings.AddRecentComputer(comboBoxComputer);
          
          Close();
        }
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
          Close();
        }

        #endregion
    }
}
