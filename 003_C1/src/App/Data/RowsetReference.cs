/*
 * Links an owner rowset to a referenced rowset. Subclasses decide which referenced row, or rows,
 * each owner row maps to. The constructor registers the link in the owner's RowsetReferences.
 * Commit, row-removal and reference checks walk recursively through the references held by the
 * referenced rowset. Read-only, add-new and delete permissions combine the referenced rowset's
 * flags with those of the optional diagram entity.
 */
namespace App.Data
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using C1.Data.SchemaObjects;
	
	internal abstract class RowsetReference
	{
		internal RowsetReference(InternalRowset ownerRowset, InternalRowset referencedRowset, TableView diagramEntity)
		{
			this.ownerRowset = ownerRowset;
			this.referencedRowset = referencedRowset;
			
			// Registration in the constructor puts every instance into the owner's
			// RowsetReferences, which the recursive methods below walk.
			ownerRowset.RowsetReferences.Add(this);
			this.diagramEntity = diagramEntity;
		}

		#region Destination/Referenced features
		
		internal abstract int GetReferencedRowIndex(int sourcePos);
		
		internal virtual int FindFirstRow(int sourcePos)
		{
			ArrayList ar = new ArrayList();
			// Returns the first position in the order CollectReferencedRows adds them, or -1 when
			// it adds none.
			CollectReferencedRows(ar, sourcePos);
			if (ar.Count == 0)
			{
				return -1;
			}
			return (int)ar[0];
		}
		
		internal abstract void CollectReferencedRows(ArrayList positions, int sourcePos);
		
		internal abstract void ApplyFilter(StorageRow row);
		
		protected InternalRowset ownerRowset;
		protected InternalRowset referencedRowset;
		private TableView diagramEntity;
		private string name = "";
		
		internal virtual void CommitReferences()
		{
			// Recurses into each reference held by the referenced rowset, so a commit flows down
			// the whole chain.
			foreach (RowsetReference rsRef in referencedRowset.RowsetReferences)
			{
				rsRef.CommitReferences();
			}
		}

		internal virtual void NotifyRowRemoved(int pos)
		{
			foreach (RowsetReference rsRef in referencedRowset.RowsetReferences)
			{
				rsRef.NotifyRowRemoved(pos);
			}
		}

		internal virtual bool ReferencesRow(DataItem destinationItem)
		{
			bool atLeastOneChanged = false;
			// Asks every nested reference without stopping at the first hit. With no nested
			// references, the base returns false.
			foreach (RowsetReference rsRef in referencedRowset.RowsetReferences)
			{
				if (rsRef.ReferencesRow(destinationItem))
				{
					atLeastOneChanged = true;
				}
			}
			return atLeastOneChanged;
		}
		
		internal bool HasAnyReference()
		{
			return ReferencesRow(null);
		}
		
		#endregion

		#region Source features
		
		internal virtual bool HasRelatedRow(DataItem sourceItem, RowsetReference destinationRef, int destinationPos)
		{
			DataItem destinationItem = GetReferencedRowFor(sourceItem);
			// False when the source item has no referenced row.
			return destinationItem != null && destinationItem.HasRelatedRow(destinationRef, destinationPos);
		}
		
		#endregion
		
		#region Change notification
		
		internal virtual bool IsSupported(ChangeAction action)
		{
			// Every action except a DeleteAction is supported.
			return !(action is DeleteAction);
		}
		
		internal virtual ChangeNotification CreateChangeSet(ChangeNotification template)
		{
			// The template is not used; the result is always an item-changed, body-level
			// notification on the owner rowset.
			return new ChangeNotification(ownerRowset, null, LoadState.Body, ListChangedType.ItemChanged, null, null, null, null);
		}
		
		#endregion
		
		internal C1.Data.SchemaObjects.TableView DiagramSource
		{
			get { return diagramEntity; }
		}
		internal DataItem GetReferencedRow(int sourcePos)
		{
			int index = GetReferencedRowIndex(sourcePos);
			// Any index outside the referenced rowset's rows, including the -1 no-match value,
			// gives null.
			if (index < 0 || index >= this.referencedRowset.Rows.Count)
			{
				return null;
			}
			return (DataItem)this.referencedRowset.Rows[index];
		}
		
		internal DataItem GetReferencedRowFor(DataItem sourceItem)
		{
			return GetReferencedRow(sourceItem.RowNo);
		}
		
		internal DataItem GetRelatedRow(DataItem sourceItem, RowsetReference anotherSite)
		{
			DataItem destinationItem = GetReferencedRowFor(sourceItem);
			if (destinationItem == null)
			{
				return null;
			}
			
			// When the other site is this same link, the referenced row is already the answer;
			// otherwise the search continues from that row.
			if (IsSameReference(anotherSite))
			{
				return destinationItem;
			}
			
			return destinationItem.FindRelatedRow(anotherSite);
		}
		
		internal bool IsSameReference(RowsetReference site)
		{
			// Two references match when their owner and referenced rowset names agree and they
			// share the same diagram entity object.
			return 
				ownerRowset.Name == site.ownerRowset.Name &&
				referencedRowset.Name == site.referencedRowset.Name &&
				diagramEntity == site.diagramEntity;
		}
		
		internal virtual bool Required
		{
			get { return false; }
		}
		
		internal InternalRowset OwnerRowset
		{
			get { return ownerRowset; }
		}
		
		internal InternalRowset ReferencedRowset
		{
			get { return referencedRowset; }
		}
		
		internal string ReferenceName
		{
			get { return name; }
			set { name = value; }
		}
		
		internal bool IsReadOnly
		{
			get
			{
				// Read-only when the referenced rowset is read-only, or when a diagram entity
				// exists and is effectively read-only.
				if (referencedRowset.ReadOnly)
				{
					return true;
				}
				if (diagramEntity != null)
				{
					if (diagramEntity.EffectiveReadOnly)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		internal bool AllowsAddNew
		{
			get
			{
				if (!referencedRowset.AllowAddNew)
				{
					return false;
				}
				if (diagramEntity != null)
				{
					if (!diagramEntity.EffectiveAllowAddNew)
					{
						return false;
					}
				}
				// Add and delete also require the reference not to be read-only, so IsReadOnly
				// overrides both permissions.
				return !IsReadOnly;
			}
		}
		
		internal bool AllowsDelete
		{
			get
			{
				if (!referencedRowset.AllowDelete)
				{
					return false;
				}
				if (diagramEntity != null)
				{
					if (!diagramEntity.EffectiveAllowDelete)
					{
						return false;
					}
				}
				return !IsReadOnly;
			}
		}
	}
}
