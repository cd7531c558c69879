using System;
using System.IO;  // FileStream, FileMode
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;

namespace st_srvc1
{
	public class st_srvc1 : System.ServiceProcess.ServiceBase
	{

		private EventLog eventLog1;
		private System.Timers.Timer tim = null;
		private double count = 0; 
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public st_srvc1()
		{
			// This call is required by the component designer.
			InitializeComponent();

			string srvc1 = "DoDyLogSourse";
			string srvc2 = "DoDyLog";
			// Creating an event source needs administrative rights, so the first run must have
			// them; later runs find the source already registered.
			if(!System.Diagnostics.EventLog.SourceExists(srvc1) )
				System.Diagnostics.EventLog.CreateEventSource(srvc1, srvc2);
			eventLog1.Source = srvc1;
			eventLog1.Log = srvc2;   

			// Overrides the "st_srvc1" name set by InitializeComponent, so the service runs as
			// "st_srvc1_sysbez".
			ServiceName = "st_srvc1_sysbez";
		}

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args)
		{
            //Begin of here-code (Don't remove this line)

            string FileName = logFile();
            // The log is cleared on every start, so the counter lines in it always begin at 1 for
            // the current run.
            if (File.Exists(FileName))
			    File.Delete(FileName);

            string t = "st_srvc1 started: Cor_Enable_Profiling=" + Environment.GetEnvironmentVariable("Cor_Enable_Profiling")
                        + ", COR_PROFILER=" + Environment.GetEnvironmentVariable("COR_PROFILER");
            eventLog1.WriteEntry(t);

            // Start timer
            tim = new System.Timers.Timer();
			// System.Timers.Timer raises Elapsed on thread-pool threads, so a slow write may
			// overlap the next tick.
			tim.Stop();
			tim.Interval = 1000; 
			tim.Elapsed += new ElapsedEventHandler(tim_Elapsed);
			tim.Start();

			//End of here-code (Don't remove this line)
		}

		//Begin of module-code (Don't remove this line)
		
		void tim_Elapsed(object sender, ElapsedEventArgs e)
		{
			timerHdl();
		}

		private String logFile()
		{
            string dir = "c:\\tmp\\";
			if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            String res = dir + "st_srvc1.log";
            return res;
		}

		private void timerHdl()
		{
			// count is not reset on stop, so after a stop and restart in one process the numbering
			// continues.
			count++;
			String FileName = logFile();
 			// FileMode.Append creates the file if it is missing and positions writes at its end.
 			FileStream f = new FileStream(FileName, FileMode.Append);
			StreamWriter w = new StreamWriter(f);
			w.WriteLine("timerHdl: count = " + count.ToString());
			w.Close();
			f.Close();
		}

        //End of module-code (Don't remove this line)

        /// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			//Begin of here-code (Don't remove this line)

			tim.Stop();
			eventLog1.WriteEntry("st_srvc1 stopped");

			//End of here-code (Don't remove this line)
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//Begin of here-code (Don't remove this line)

			if( disposing && components != null)
			{
				components.Dispose();
			}

			//End of here-code (Don't remove this line)

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.eventLog1 = new System.Diagnostics.EventLog();
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
			// 
			// st_srvc1
			// 
			this.ServiceName = "st_srvc1";
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();
		}
	}
}
