/*
 * A tree-view node whose text is a message formatted with one to three arguments in the current UI
 * culture; the first argument is also stored as the node's Tag. Every constructor and every Add
 * overload goes through the matching Init. Add appends the new node as a child and returns it, so
 * that further children can be attached beneath it.
 */
using System.Windows.Forms;
using System.Globalization;

namespace C1.Data.Designer
{
	/// <summary>
	/// Summary description for DiffNode.
	/// </summary>
	public sealed class DiffNode : TreeNode
	{
		#region Initialization
		public DiffNode(int imageIndex, string str, object tag)
		{
			Init(imageIndex, str, tag);
		}

		public DiffNode(int imageIndex, string str, object tag, object tag2)
		{
			Init(imageIndex, str, tag, tag2);
		}

		public DiffNode(int imageIndex, string str, object tag, object tag1, object tag2)
		{
			Init(imageIndex, str, tag, tag1, tag2);
		}

		public DiffNode()
		{
		}

		public void Init(int imageIndex, string str, object tag)
		{
			this.ImageIndex = this.SelectedImageIndex = imageIndex;
			// string.Format throws FormatException if str names a placeholder beyond the supplied
			// arguments, for example "{1}" in this one-argument overload.
			Text = string.Format(CultureInfo.CurrentUICulture, str, tag);
			Tag = tag;
		}

		public void Init(int imageIndex, string str, object tag, object tag1)
		{
			this.ImageIndex = this.SelectedImageIndex = imageIndex;
			Text = string.Format(CultureInfo.CurrentUICulture, str, tag, tag1);
			// Only the first argument becomes Tag; tag1 and tag2 appear in the text only.
			Tag = tag;
		}

		public void Init(int imageIndex, string str, object tag, object tag1, object tag2)
		{
			this.ImageIndex = this.SelectedImageIndex = imageIndex;
			Text = string.Format(CultureInfo.CurrentUICulture, str, tag, tag1, tag2);
			Tag = tag;
		}

		#endregion

		#region Public members

		public DiffNode Add(int imageIndex, string str, object tag)
		{
			DiffNode nd = new DiffNode();
			nd.Init(imageIndex, str, tag);
			this.Nodes.Add(nd);
			return nd;
		}

		public DiffNode Add(int imageIndex, string str, object tag, object tag1)
		{
			DiffNode nd = new DiffNode();
			nd.Init(imageIndex, str, tag, tag1);
			this.Nodes.Add(nd);
			return nd;
		}

		public DiffNode Add(int imageIndex, string str, object tag, object tag1, object tag2)
		{
			DiffNode nd = new DiffNode();
			nd.Init(imageIndex, str, tag, tag1, tag2);
			this.Nodes.Add(nd);
			return nd;
		}
		#endregion
	}
}
