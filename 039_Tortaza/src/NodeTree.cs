namespace Tortaza
{
    using System;

    /// <summary>
    /// This class handles the event generation for the NodeTree.
    /// </summary>
    public class NodeTreeDataEventArgs : EventArgs
    {
        /// <summary>
        /// The object managed by the NodeTree.
        /// </summary>
        public object Data
        {
            get { return _Data; }
        }

        /// <summary>
        /// Data is fixed at construction; the class has no setter.
        /// </summary>
        private object _Data = null;

        /// <summary>
        /// Construct an instance of the a NodeTreeDataEventArg.
        /// </summary>
        /// <param name="data">The user object that identifies this node.</param>
        public NodeTreeDataEventArgs(object data)
        {
            _Data = data;
        }
    }

    /// <summary>
    /// This class handles the event generation for the NodeTree when
    /// the Node parameter is of most interest.
    /// </summary>
    public class NodeTreeNodeEventArgs : EventArgs
    {
        /// <summary>
        /// The node involved in the operation.
        /// </summary>
        public INode Node
        {
            get { return _Node; }
        }

        /// <summary>
        /// Node is set once in the constructor and may be null if the caller passes null.
        /// </summary>
        private INode _Node = null;

        /// <summary>
        /// Construct an instance of the a NodeTreeNodeEventArg.
        /// </summary>
        /// <param name="node">The node that is visited.</param>
        public NodeTreeNodeEventArgs(INode node)
        {
            _Node = node;
        }
    }

    /// <summary>
    /// This class handles the event generation for the NodeTree
    /// when it is about to insert a node.
    /// </summary>
    public class NodeTreeInsertEventArgs : EventArgs
    {
        /// <summary>
        /// Type of operation being performed.
        /// </summary>
        public NodeTreeInsertOperation Operation
        {
            get { return _Operation; }
        }

        private NodeTreeInsertOperation _Operation;

        /// <summary>
        /// The node that is about to be inserted or the node that is about
        /// to have its user object replaced.
        /// </summary>
        public object Node
        {
            get { return _Node; }
        }

        /// <summary>
        /// Node is typed as object because it can hold either the node to insert or the node whose
        /// user object is being replaced, depending on Operation.
        /// </summary>
        private object _Node = null;

        /// <summary>
        /// Construct an instance of a NodeTreeInsertEventArg.
        /// </summary>
        /// <param name="operation">Indicates what operation is being executed.</param>
        /// <param name="node">The node that is being targeted for this operation.</param>
        public NodeTreeInsertEventArgs(NodeTreeInsertOperation operation, object node)
        {
            _Operation = operation;
            _Node = node;
        }
    }
}
