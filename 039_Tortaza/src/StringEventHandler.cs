namespace Tortaza
{
	//event handler for data events
	public delegate void NodeTreeDataEventHandler( object sender, NodeTreeDataEventArgs e);
	
	//event handler for insert events
	public delegate void NodeTreeInsertEventHandler( object sender, NodeTreeInsertEventArgs e);
	
	//event handler for node events
	public delegate void NodeTreeNodeEventHandler( object sender, NodeTreeNodeEventArgs e);


	//p: typesafe enum for the different ways to insert
	public enum NodeTreeInsertOperation 
	{ 
		Previous,
		Next,
		Child,
		/// <summary>
		/// Tree inserts a whole subtree rather than a single node.
		/// </summary>
		Tree
	}
}
