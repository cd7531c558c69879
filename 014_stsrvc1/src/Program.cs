using System.ServiceProcess;

namespace st_srvc1
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new st_srvc1() 
			};
            // Blocks until every service in the array has stopped; the process exits when it
            // returns.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
