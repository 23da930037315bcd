using System;
using System.Collections;

namespace Tortaza
{
	/// <summary>
	/// A node of a tree, holding one user object.
	/// </summary>
	public interface INode
	{
		object Data { get; }
	}

	/// <summary>
	/// A tree whose root has child nodes.
	/// </summary>
	public interface ITree : INode
	{
		INode AddChild(object data);
	}

	[Serializable]
	public class NodeTree : ITree
	{
		private object m_data;
		private ArrayList m_children = new ArrayList();

		private NodeTree(object data)
		{
			m_data = data;
		}

		/// <summary>
		/// An empty tree (a root without data).
		/// </summary>
		public static ITree NewTree()
		{
			return new NodeTree(null);
		}

		public object Data
		{
			get { return m_data; }
		}

		public INode AddChild(object data)
		{
			NodeTree child = new NodeTree(data);
			m_children.Add(child);
			return child;
		}
	}
}
