/*
 * Group node titled "Persistent" whose ClearChildNodes hides the base method and does nothing when
 * called through a PersistentGroupNode reference.
 */
namespace Shell
{
	public class PersistentGroupNode:GroupNode{

		public PersistentGroupNode(){
			Text = "Persistent";
		}

		public void ClearChildNodes(){
		}
	}
}
