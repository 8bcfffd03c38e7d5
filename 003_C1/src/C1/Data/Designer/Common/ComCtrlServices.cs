using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Globalization;

namespace C1.Data.Designer.Common
{
	/// <summary>
	/// Common Helper Functions for Windows Controls
	/// </summary>
	public class ComCtrlServices
	{
        #region TreeNode/ListViewItem Utilities
        /// <summary>
        /// Search state shared by GetFirstNode and GetNextNode across all callers, so only one
        /// image-index walk can run at a time.
        /// </summary>
        private static bool startBracnhSearch=false;
        private static ArrayList affectedNodesHashList=new ArrayList();
		/// <summary>
		/// Finds a Tree Node based on the Given Hash Code
		/// </summary>
		/// <param name="parent">Parent Tree Node</param>
		/// <param name="code">Hash Code</param>
		/// <returns>TreeNode if Found Else NULL</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByHashCode(System.Windows.Forms.TreeNode parent,int code)
		{
			// Matching is by the node's hash code, so this only finds a node whose code was taken
			// from that same node object.
			if(parent.GetHashCode()==code) return parent;
			for(int i=0; i<parent.Nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByHashCode(parent.Nodes[i], code);
				if(foundNode!=null) return foundNode;
			}
			return null;
		}
		/// <summary>
		/// Finds a Tree Node based on the Given Tag Object
		/// </summary>
		/// <param name="parent">Parent Tree Node</param>
		/// <param name="obj">Tag Object</param>
		/// <returns>TreeNode if Found Else NULL</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByTag(System.Windows.Forms.TreeNode parent,object obj)
		{
			// Tags are compared by reference; equal but distinct tag objects do not match.
			if(parent.Tag == obj) return parent;
			return FindTreeNodeByTag(parent.Nodes,obj);
		}
		/// <summary>
		/// Finds a Tree Node based on the Given Tag Object
		/// </summary>
		/// <param name="nodes">TreeNode Collection</param>
		/// <param name="obj">Tag Object</param>
		/// <returns>TreeNode if Found Else NULL</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByTag(TreeNodeCollection nodes, object obj)
		{
			for(int i=0; i<nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByTag(nodes[i],obj);
				if(foundNode!=null) return foundNode;
			}
			return null;
		}

		/// <summary>
		/// Finds the given Tree Node based on the Given Hash Code
		/// </summary>
		/// <param name="tree">TreeView Control</param>
		/// <param name="code">Hash Code</param>
		/// <returns>TreeNode Found or else null</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByHashCode(System.Windows.Forms.TreeView tree,int code)
		{
			for(int i=0; i<tree.Nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByHashCode(tree.Nodes[i],code);
				if(foundNode!=null) return foundNode;
			}
			return null;
		}

		/// <summary>
		/// Finds the given Tree Node based on the Given Tag Object
		/// </summary>
		/// <param name="tree">TreeView Control</param>
		/// <param name="obj">The Tag Object</param>
		/// <returns>TreeNode Found or else null</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByTag(System.Windows.Forms.TreeView tree,object obj)
		{
			for(int i=0; i<tree.Nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByTag(tree.Nodes[i],obj);
				if(foundNode!=null) return foundNode;
			}
			return null;
		}
		/// <summary>
		/// Finds a Tree Node based on the Given imageIndex
		/// </summary>
		/// <param name="node">Tree Node</param>
		/// <param name="index">Image Index</param>
		/// <param name="skipFound">Specify Skip Found can be used in a loop</param>
		/// <returns>TreeNode if Found Else NULL</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByImageIndex(System.Windows.Forms.TreeNode node,int index, bool skipFound)
		{
			if(node.ImageIndex==index)
			{
				if(skipFound)
				{
					// With skipFound, nodes already handed out are passed over, so repeated calls
					// walk the matches one after another.
					if(affectedNodesHashList.IndexOf(node)==-1)
						return node;
				}
				else
					return node;
			}
			for(int i=0; i<node.Nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByImageIndex(node.Nodes[i],index,skipFound);
				if(foundNode!=null) 
				{
					// The found node is recorded here, by the caller, so the same node is not
					// returned by the next GetNextNode.
					if(affectedNodesHashList.IndexOf(foundNode)==-1) 
					{
						if(skipFound)
							affectedNodesHashList.Add(foundNode);
					}
					return foundNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a Tree Node based on the Given imageIndex
		/// </summary>
		/// <param name="view">Tree View</param>
		/// <param name="index">Image Index</param>
		/// <param name="skipFound">Specify Skip Found can be used in a loop</param>
		/// <returns>TreeNode if Found Else NULL</returns>
		public static System.Windows.Forms.TreeNode FindTreeNodeByImageIndex(System.Windows.Forms.TreeView view,int index, bool skipFound)
		{
			for(int i=0; i<view.Nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode foundNode=FindTreeNodeByImageIndex(view.Nodes[i],index,skipFound);
				if(foundNode!=null) 
				{
					if(affectedNodesHashList.IndexOf(foundNode)==-1)
					{
						if(skipFound)
							affectedNodesHashList.Add(foundNode);
					}
					return foundNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Check if node1 is a Parent of node2
		/// </summary>
		/// <param name="node1">Parent Node</param>
		/// <param name="node2">Child Node</param>
		/// <returns>True if node2 is a Child else false</returns>
		public static bool IsParentOf(System.Windows.Forms.TreeNode node1, System.Windows.Forms.TreeNode node2)
		{
			// The walk starts at node2's parent, so a node is never counted as its own parent.
			System.Windows.Forms.TreeNode parentNode=node2.Parent;
			while(parentNode!=null)
			{
				if(parentNode==node1) 
					return true;
				parentNode=parentNode.Parent;
			}
			return false;
		}
		/// <summary>
		/// Returns the First Node Matched
		/// </summary>
		/// <param name="view">Tree View</param>
		/// <param name="imageIndex">Image Index</param>
		/// <returns>TreeNode if matched, else returns null</returns>
		public static System.Windows.Forms.TreeNode GetFirstNode(System.Windows.Forms.TreeView view,int imageIndex)
		{
			startBracnhSearch=true;
			// Clearing the list restarts the walk, so GetFirstNode always returns the first match
			// in tree order.
			affectedNodesHashList.Clear();
			return FindTreeNodeByImageIndex(view,imageIndex,startBracnhSearch);
		}

		/// <summary>
		/// Returns the Next Node Matched
		/// </summary>
		/// <param name="view">Tree View</param>
		/// <param name="imageIndex">Image Index</param>
		/// <returns>Tree Node if matched, else returns null</returns>
		public static System.Windows.Forms.TreeNode GetNextNode(System.Windows.Forms.TreeView view,int imageIndex)
		{
			// GetNextNode depends on the list built by GetFirstNode; after it has been called
			// once, the flag stays set.
			if(!startBracnhSearch)
				throw new Exception("Call GetFirstNode first");
			return FindTreeNodeByImageIndex(view, imageIndex, startBracnhSearch);
		}
		
		/// <summary>
		/// Checks whether the Nodes affected when drag drop happens
		/// </summary>
		/// <param name="newParent">Parent Node(Destination), to which the Drag(Source) Nodes are Moved or Copied to</param>
		/// <returns>Returns True if the operation affects children of the Moved/Copied to</returns>
		public static bool BrunchingExists(System.Windows.Forms.TreeView view, int imageIndex, System.Windows.Forms.TreeNode newParent)
		{
			// True as soon as some matched node is neither newParent nor one of its ancestors.
			for(System.Windows.Forms.TreeNode dragDropped=GetFirstNode(view,imageIndex); dragDropped!=null;
				dragDropped=GetNextNode(view,imageIndex))
			{
				bool cparent = IsParentOf(dragDropped, newParent);
				if(!cparent && dragDropped!=newParent) 
					return true;
			}
			return false;
		}

		/// <summary>
		/// Merges the Child Nodes of src to dest node
		/// </summary>
		/// <param name="dest">Destination Node</param>
		/// <param name="src">Source Node</param>
		public static void MergeChildNodes(System.Windows.Forms.TreeNode dest, System.Windows.Forms.TreeNode src)
		{
			for(int i=0; i<src.Nodes.Count; i++)
			{
				// Children are matched by Tag reference; missing ones are copied with text, images
				// and tag, and matched ones merge their subtrees further down.
				System.Windows.Forms.TreeNode testNode=null;
				foreach(System.Windows.Forms.TreeNode child in dest.Nodes)
				{
					if(child.Tag==src.Nodes[i].Tag) { testNode=child; break; }
				}
				if(testNode==null)
				{
					testNode=new System.Windows.Forms.TreeNode(src.Nodes[i].Text, src.Nodes[i].ImageIndex, src.Nodes[i].SelectedImageIndex);
					testNode.Tag=src.Nodes[i].Tag;
					dest.Nodes.Add(testNode);
				}
				MergeChildNodes(testNode,src.Nodes[i]);
			}
		}

		/// <summary>
		/// If no items remain after removing the selected node, then remove the parent and and check for all upper levels
		/// </summary>
		/// <param name="node">Node to Remove</param>
		public static void RemoveTreeNodeAndParents(System.Windows.Forms.TreeNode node)
		{
			System.Windows.Forms.TreeNode previousNode=node;
			System.Windows.Forms.TreeNode parentNode=node.Parent;
			while(parentNode!=null)
			{
				// Climbs while each parent has only this one branch; the highest such ancestor is
				// removed, taking the now empty chain with it.
				if(parentNode.Nodes.Count!=1)
					break;
				previousNode=parentNode;
				parentNode=previousNode.Parent;
			}
			previousNode.Remove();
		}
		
		/// <summary>
		/// Move Selected Items from tv1 to tv2
		/// </summary>
		/// <param name="tv2">Destination Tree View</param>
		/// <param name="tv1">Source Tree View</param>
		public static void MoveSelectedItems(System.Windows.Forms.TreeView tv2, System.Windows.Forms.TreeView tv1, bool removeParentsIfNoChildren)
		{
			if(tv1.SelectedNode!=null)
			{
				System.Windows.Forms.TreeNodeCollection ptnc=null;
				System.Windows.Forms.TreeNode addChild=tv1.SelectedNode;
				//Recursively Search The TreeView For the Node with the same Tag lineage
				System.Windows.Forms.TreeNode parentNode = FindNodeInView(tv2, addChild);
				if(parentNode!=null)
				{
					//Are sibblings, Merge the Child Nodes
					MergeChildNodes(parentNode,addChild);
					//Remove addChild
					if(removeParentsIfNoChildren)
						RemoveTreeNodeAndParents(addChild);
					else
						addChild.Remove();
				}
				else
				{
					if(addChild.Parent==null)
						ptnc=tv2.Nodes;
					else 
					{
						parentNode = FindNodeInView(tv2, addChild.Parent);
						if(parentNode==null)
						{
							ArrayList addTags=new ArrayList();
							ArrayList addTexts=new ArrayList();
							ArrayList addIndex=new ArrayList();
							System.Windows.Forms.TreeNode addParent = addChild.Parent;
							System.Windows.Forms.TreeNode foundParent = FindNodeInView(tv2, addParent);
							// Missing ancestors are gathered top-down, so they are rebuilt in tv2
							// from the highest missing one down to the direct parent.
							while(foundParent==null)
							{
								addTags.Insert(0, addParent.Tag);
								addTexts.Insert(0, addParent.Text);
								addIndex.Insert(0, addParent.ImageIndex);
								if(addParent.Parent!=null)
								{

									//Recrsively Traverse Up the Lineage\Hierarchy and Add all Nodes that are not existing.
									addParent=addParent.Parent;
									foundParent=FindNodeInView(tv2, addParent);
								}
								else
								{
									foundParent=null;
									break;
								}
							}
							// When no ancestor exists in tv2 the rebuilt chain starts at tv2's
							// root level.
							ptnc=(foundParent!=null)?foundParent.Nodes:tv2.Nodes;
							for (int i=0; i<addTags.Count; i++)
							{
								System.Windows.Forms.TreeNode addNode=new System.Windows.Forms.TreeNode(addTexts[i].ToString());
								addNode.Tag=addTags[i];
								// Rebuilt ancestors keep text, tag and image index, and their
								// selected image equals the image index.
								addNode.ImageIndex=int.Parse(addIndex[i].ToString(), CultureInfo.InvariantCulture);
								addNode.SelectedImageIndex=addNode.ImageIndex;
								ptnc.Add(addNode);
								ptnc=addNode.Nodes;
							}
						}
						else
							ptnc=parentNode.Nodes;
					}
					if(addChild!=null && ptnc!=null)
					{
						// The node is detached from tv1 before being added, since a TreeNode can
						// belong to only one tree.
						if(removeParentsIfNoChildren)
							RemoveTreeNodeAndParents(addChild);
						else
							addChild.Remove();
						ptnc.Add(addChild);
					}
				}
			}
		}
		internal static TreeNode FindNodeInCollection(TreeNodeCollection tnc, TreeNode tn)
		{
			foreach (TreeNode tnn in tnc)
			{
				if(tnn.Nodes!=null)
				{
					// Children are searched before the node itself, so the deepest match is
					// returned first.
					TreeNode foundNode=FindNodeInCollection(tnn.Nodes, tn);
					if(foundNode!=null)
						return foundNode;
				}
				TreeNode current=tnn;
				TreeNode foundNodeChk=tn;
				while(current!=null && foundNodeChk!=null)
				{
					if(current.Tag!=foundNodeChk.Tag) break;
					current=current.Parent;
					foundNodeChk=foundNodeChk.Parent;
					// The match holds only when both chains reach the root together with equal
					// tags at every level; e.g. A/B matches A/B but not X/A/B.
					if(foundNodeChk==current && current==null)
					{
						return tnn;
					}
				}
			}
			return null;
		}
		internal static TreeNode FindNodeInView(TreeView tv, TreeNode tn)
		{
			return FindNodeInCollection(tv.Nodes, tn);
		}

		/// <summary>
		/// Finds the List Viewe Item for the Given Tag 
		/// </summary>
		/// <param name="list">ListView Control</param>
		/// <param name="tag">Tag Object</param>
		/// <returns>ListViewItem with the same tag as given tag</returns>
		public static System.Windows.Forms.ListViewItem FindListViewItemByTag(System.Windows.Forms.ListView list, object tag)
		{
			for(int i=0; i<list.Items.Count; i++)
			{
				// Tags and text are compared by reference and by exact text; the first item that
				// matches wins.
				if(list.Items[i].Tag==tag) return list.Items[i];
			}
			return null;
		}
		/// <summary>
		/// Finds the List Viewe Item for the Given Text
		/// </summary>
		/// <param name="list">ListView Control</param>
		/// <param name="text">Text</param>
		/// <returns>ListViewItem with the same text as given text</returns>
		public static System.Windows.Forms.ListViewItem FindListViewItemByText(System.Windows.Forms.ListView list, string text)
		{
			for(int i=0; i<list.Items.Count; i++)
			{
				if(list.Items[i].Text==text) return list.Items[i];
			}
			return null;
		}
		/// <summary>
		/// Moves the Selected Items from the First selected item, to the end of the list view, in the order as they appear in the src.
		/// </summary>
		/// <param name="src">Source List View</param>
		/// <param name="dest">Destination List View</param>
		public static void MoveSelectedItems(System.Windows.Forms.ListView src, System.Windows.Forms.ListView dest)
		{
			while(src.SelectedItems.Count>0)
			{
				ListViewItem item=src.SelectedItems[0];
				// Each item is deselected before the move, which also shrinks SelectedItems so the
				// loop ends.
				item.Selected=false;
				src.Items.Remove(item);
				dest.Items.Add(item);
			}
		}
		/// <summary>
		/// Moves All items from the src=0, to dest=0..n in the the order as they appear in the src.
		/// </summary>
		/// <param name="src">Source List View</param>
		/// <param name="dest">Destination List View</param>
		public static void MoveAllItems(System.Windows.Forms.ListView src, System.Windows.Forms.ListView dest)
		{
			while(src.Items.Count>0)
			{
				ListViewItem item=src.Items[0];
				item.Selected=false;
				src.Items.Remove(item);
				dest.Items.Add(item);
			}
		}
		#endregion

		#region Yet to Be Completely Tested
		/// <summary>
		/// Verifies if the Mouse is within the Bounds of the Control
		/// </summary>
		/// <param name="ctrl">The Control Being Verified</param>
		/// <returns>True if Inside, False if Outside</returns>
		public static bool IsMouseWithinControl(Control ctrl)
		{
			Point mouse=new Point(Control.MousePosition.X,Control.MousePosition.Y);
			Point lt=ctrl.PointToScreen(new Point(0,0));
			Point rb=ctrl.PointToScreen(new Point(ctrl.Width,ctrl.Height));
			// Strict comparisons, so a mouse exactly on the control's edge counts as outside.
			if(mouse.X>lt.X && mouse.X<rb.X && mouse.Y>lt.Y && mouse.Y<rb.Y)
				return true;
			return false;
		}
		#endregion
	}
}
