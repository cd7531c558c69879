/*
 * Keeps the trace analyzer's shared state in static fields (open file, source manager, trace
 * output, main and parent forms, trace and source switches) and starts or reuses the main form.
 * Run reads the switches from its arguments, then either runs the form on the calling thread,
 * loads the file into an existing main form, or starts a new STA thread that runs RunForm.
 * OpenTraceInProgress makes overlapping opens return -1: it is set before a load and cleared by
 * LoadCompleted, by yf, or once LoadTraceFile returns or throws. ResetAll and ClearState drop the
 * views and shared references so that another trace can be opened.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Properties;
using E;

namespace App.Ui
{
	public class AppContext
	{
        /// <summary>
        /// While true, Run refuses a new open with -1; it is set under runLock in Run and
        /// unconditionally in RunForm.
        /// </summary>
        private static bool OpenTraceInProgress = false;
        private static readonly object runLock = new object();
        private static SourceFileManager sourceManager = null;
        private static String fileName = null;
        private static bool getTrace = true;
        private static bool getSource = true;
        private static velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput traceOutput = null;

        public static string DesignRulesText = "Designing rules please pay attention to the following:\n\n" +
            "The rules are case sensitive.\nIf a matching rule is found the subsequent rules are not considered any more\n(the first matching rule \"wins\")." +
            "\nThere is an implicit \"match all\" last rule.";

        private static MainForm formMain = null;
        private static Form parentForm = null;
		#region Cleanup and Dispose

		/// <summary>
		/// Cleans all objects that would make it impossible for an user
		/// to reload/open a new trace.
		/// </summary>
		public static void ResetAll()
		{
			// AppContext state is cleared before MainForm's static state.
			AppContext.ClearState();
			MainForm.ResetStaticState();
        }

		/// <summary>
		/// Cleans all the dock views.
		/// </summary>
		public static void ClearState()
		{
            // The views are cleaned through SourceFileManager before the shared reference to it is
            // dropped.
            SourceFileManager.CleanUpViews();

			// reset shared variables
            SourceManager = null;
            FileName = null;
            TraceOutput = null;
		}
		#endregion

		#region GetterSetters
		public static SourceFileManager SourceManager
		{
			get{return sourceManager;}
			set{sourceManager = value;}
        }

        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput TraceOutput
        {
            get { return traceOutput; }
            set { traceOutput = value; }
        }

		public static string FileName
		{
			get{return fileName;}
			set{fileName = value;}
		}

		public static bool GetTrace
		{
            get { return getTrace; }
            set { getTrace = value; }
		}

		public static bool GetSource
		{
            get { return getSource; }
            set { getSource = value; }
        }

		public static MainForm FormMain
		{
			get{return formMain;}
			set{formMain = value;}
		}
		
        public static Form ParentForm
		{
			get{return parentForm;}
			set{parentForm = value;}
		}
		#endregion

		#region Trace operation

        /// <summary>
        /// Thread that hosts a main form created by Run with showForm false; it is started only
        /// under runLock.
        /// </summary>
        private static Thread GlobalNewFormMain;

		[STAThread]
		public static int Main(string[] args)
		{
			// The STAThread attribute makes this entry thread STA, which the form needs when Run
			// shows it directly.
			return Run(args,true);
        }

		public static int Run(string[] args, bool showForm)
		{
			// Both switches are reset on every call so flags from an earlier call do not carry
			// over.
			AppContext.GetSource = true;
			AppContext.GetTrace = true;
			try
			{
				//allow (certain) parameters to be passed in
				if (args.Length > 0)
				{
					// The first argument is always taken as the file name, yet it is also checked
					// as a switch in the loop.
					AppContext.FileName = args[0];
					for (int i = 0; i < args.Length; i++)
					{
						// Matching ignores case and treats '-' like '/', so "-TraceOff" becomes
						// "/traceoff" and turns GetTrace off.
						string comp = args[i].ToLower().Replace("-", "/");
						if (comp.Equals("/traceoff")) AppContext.GetTrace = false;
						else if (comp.Equals("/sourceoff")) AppContext.GetSource = false;

					}
				}

                // Application.Run blocks until the form closes, after which Run returns 0.
                if (showForm)
                {
                    Application.EnableVisualStyles();

                    AppContext.RunForm(null);

                    return 0;
                }

                // Reuses the existing form; if only the flag was set, the check under the lock
                // returns -1.
                if (AppContext.FormMain != null || OpenTraceInProgress)
                {
                    try//just in case,so no lock up
                    {
                        lock (runLock)
                        {
                            if (OpenTraceInProgress)//lock thread
                                return -1;

                            OpenTraceInProgress = true;
                        }

                        AppContext.FormMain.LoadTraceFile(AppContext.FileName);
                    }
                    catch (System.Exception ex)
                    {
                        // The flag is cleared before rethrowing so that later opens are not
                        // refused; the outer catch then reports the error.
                        OpenTraceInProgress = false;
                        throw ex;
                    }

                    OpenTraceInProgress = false;
                    return 0;
                }

                // Checking and setting the flag under the lock keeps two concurrent calls from
                // both starting a form thread.
                lock (runLock)
                {
                    if (OpenTraceInProgress || AppContext.FormMain != null)
                        return -1;

                    OpenTraceInProgress = true;

                    GlobalNewFormMain = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(AppContext.RunForm));

                    // Windows Forms needs an STA thread, and the apartment must be set before
                    // Start.
                    GlobalNewFormMain.SetApartmentState(System.Threading.ApartmentState.STA);//STA must be set

                    GlobalNewFormMain.Start();
                }

			}
			catch(Exception e)
			{
				// Errors are reported rather than thrown, and Run still returns 0.
				MainForm.ReportException(e);
            }
            return 0;

        }

        [STAThread]
        private static void RunForm(object mArg)
        {
            // The form is stored in FormMain first so that a later Run call loads into it instead
            // of starting another.
            AppContext.FormMain = FormRegistry.CreateMainForm();

            // Closing the host parent form ends the application through App_Closed.
            if (ParentForm != null)
                ParentForm.FormClosed += new FormClosedEventHandler(App_Closed);

            // The flag stays set until the form raises LoadCompleted.
            OpenTraceInProgress = true;
            AppContext.FormMain.LoadCompleted += new EventHandler(LoadCompleted);
            AppContext.FormMain.Text = "TraceAnalyzer (" + AppContext.FileName + ")";
            AppContext.FormMain.TopMost = false;

          
            // Runs this thread's message loop until the form closes.
            Application.Run(AppContext.FormMain);
        }

        private static void App_Closed(object sender, FormClosedEventArgs e)
        {
            // Application.Exit closes all application windows and ends all message loops, but only
            // once a main form exists.
            if (AppContext.FormMain != null)
               Application.Exit();
        }

		private static void LoadCompleted(object sender, System.EventArgs e)
		{
			OpenTraceInProgress=false;
		}

		/// <summary>
		/// Clears the state a closed main form leaves behind, so that the next Run starts a new
		/// one.
		/// </summary>
		public static void yf()
		{
			// The file name and trace output are kept; only the guard, form and source manager are
			// cleared.
			OpenTraceInProgress = false;
			formMain = null;
			sourceManager = null;
		}

		#endregion
	}
}
