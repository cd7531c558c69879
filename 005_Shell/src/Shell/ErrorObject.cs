namespace velnotec.ipTrace.Common.Errors
{
	/// <summary>
	/// A tree node whose state the Trace State window shows: its name (Text), its state and the
	/// last error reported for it (empty when there is none).
	/// </summary>
	public abstract class ErrorObject : System.Windows.Forms.TreeNode
	{
		private string errorMessage = "";

		public abstract string StateText { get; }

		public string ErrorMessage
		{
			get { return errorMessage; }
			set { errorMessage = value == null ? "" : value; }
		}
	}
}
