namespace App.ComApi {
using System.Collections;

/// <summary>
/// Visitor of CallNode.AcceptVisitor: collects the call graph nodes of each function.
/// </summary>
public class d {
	/// <summary>
	/// function id to the ArrayList of its call graph nodes
	/// </summary>
	public Hashtable Functions = new Hashtable();

	public void A(global::CallTracing.CallNode node) {
		ArrayList nodes = this.Functions[node.Data.FunctionId] as ArrayList;
		if(nodes == null) {
			nodes = new ArrayList();
			this.Functions[node.Data.FunctionId] = nodes;
		}
		nodes.Add(node);
	}
}
}
