/*
 * Keeps a flat list of table nodes, added in order, for one root table view. Each node ties a
 * table view to its relation node, parent node, view relation and index.
 */
namespace App.Data
{
	using System;
	using System.Collections;

	using C1.Data.InternalImpl;
	using C1.Data.SchemaObjects;

	internal class TableNode
	{
		// table view for a table
		internal TableView Table;
		internal RelationNode Entity;
		internal TableNode Parent;
		internal ViewRelation Relation;
		/// <summary>
		/// -1 marks a node whose position has not been assigned.
		/// </summary>
		internal int Index = -1;
	}

	internal class TableNodeList
	{
		// starting point of data to fill in
		private TableView rootEntity;
		private ArrayList nodes = new ArrayList();

		internal TableNodeList(TableView diagEntity)
		{
			rootEntity = diagEntity;
		}

		internal TableNode AddNode()
		{
			TableNode item = new TableNode();
			nodes.Add(item);
			return item;
		}

		internal TableNode GetNode(int index)
		{
			return (TableNode)nodes[index];
		}

		/// <summary>
		/// Compares by reference and returns the first match in insertion order, or null when no
		/// node holds that view.
		/// </summary>
		internal TableNode FindNode(TableView entity)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				if (this.GetNode(i).Table == entity)
					return this.GetNode(i);
			}
			return null;
		}
		
		internal int NodeCount
		{
			get // of count
			{
				return nodes.Count;
			}
		}
	}
		
}
