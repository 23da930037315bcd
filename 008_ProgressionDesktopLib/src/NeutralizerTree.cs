/*
 * Wraps one tree from NodeTree.NewTree, lets callers replace it, and adds each category through
 * the tree's AddChild.
 */
using System;
using Paths;
using Tortaza;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// A tree of notebooks.
	/// </summary>
	[Serializable]
	public class NeutralizerTree
	{
		private ITree	m_tree = NodeTree.NewTree();

		public NeutralizerTree()
		{
		}

		public ITree Tree
		{
			get
			{
				return m_tree;
			}
			set
			{
				m_tree = value;
			}
		}

		public void AddCategory(string category)
		{
			m_tree.AddChild(category);
		}
	}
}
