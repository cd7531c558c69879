using System;

namespace App.Ui
{
    /// <summary>
    /// Reports the progress of a load or of a long view operation.
    /// </summary>
    public delegate void LoadProgressHandler(object sender, EventArgsFactory e);

    /// <summary>
    /// Asks whether the user cancelled the running load.
    /// </summary>
    public delegate bool WasCanceledHandler(object sender);

    /// <summary>
    /// Progress of a load: A is the percentage done; 100 or more ends the progress display, a
    /// negative value reports a cancelled or failed load.
    /// </summary>
    public class EventArgsFactory : EventArgs
    {
        public int A;

        public string Message = "";

        /// <summary>
        /// A finished step: ends the progress display.
        /// </summary>
        public static EventArgsFactory Create()
        {
            EventArgsFactory e = new EventArgsFactory();
            e.A = 100;
            return e;
        }

        /// <summary>
        /// A cancelled or failed step: ends the progress display.
        /// </summary>
        public static EventArgsFactory CancelStatus()
        {
            EventArgsFactory e = new EventArgsFactory();
            e.A = -1;
            return e;
        }
    }

    /// <summary>
    /// A record that shows as text and knows its callers and callees (the Caller/Callee view's
    /// function record).
    /// </summary>
    public interface IDisplayable
    {
        string ToDisplayString();

        System.Collections.Hashtable GetCallers();

        System.Collections.Hashtable GetCallees();
    }
}
