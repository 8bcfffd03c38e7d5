using System;
using System.Collections;
using System.Globalization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// A collection that stores <see cref="TableView"/> objects.
	/// </summary>
	public class TableViewCollection : CollectionBase
	{
		#region Private Member Vars
		private Diagram _diagram;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="T:TableView"/> collection.
		/// </summary>
		internal TableViewCollection( Diagram diagram )
		{
			_diagram = diagram;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Indexer that returns a <see cref="TableView"/> based on the position of <see cref="TableView"/> in the collection.
		/// </summary>
		public TableView this[int index]
		{
			get{ return (TableView)List[index]; }
		}

		/// <summary>
		/// Returns the index of the <see cref="TableView"/> object with the specified name.
		/// </summary>
		/// <param name="name">Name of the <see cref="TableView"/> object.</param>
		/// <returns>The index of the <see cref="TableView"/> with the specified name, or -1 if there is no view
		/// with such name.</returns>
		public int IndexOf( string name )
		{ // caseinsensitivecompare
			// Case-insensitive, culture-invariant match; with duplicate names the first index
			// wins.
			for( int i = 0; i < Count; i++ )
				if( string.Compare( this[ i ].Name, name, true, CultureInfo.InvariantCulture ) == 0 )
					return i;
			return -1;
		}

		/// <summary>
		/// Returns the index of the specified <see cref="TableView"/> object. If the object cannot be found, returns -1
		/// </summary>
		/// <param name="tableView">Object to find in the collection.</param>
		/// <returns>The index of the specified <see cref="TableView"/> object. -1 if the object cannot be found.</returns>
		public int IndexOf( TableView tableView )
		{
			for( int i = 0; i < Count; i++ )
				if( this[ i ] == tableView )
					return i;
			return -1;
		}
	
		/// <summary>
		/// Indexer that returns a <see cref="TableView"/> based on the name of the <see cref="TableView"/> in the collection.
		/// </summary>
		public TableView this[ string name ]
		{
			get
			{
				int i = IndexOf( name );
				if( i == -1 )
					return null;
				return ( this[ i ] );
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds a <see cref="TableView"/> to the end of the collection.
		/// </summary>
		/// <param name="obj">The view to add.</param>
		public void Add( TableView obj )
		{
			// The view is bound to the diagram before being added, so insert notifications see it
			// attached.
			obj.SetDiagram( _diagram );
			List.Add( obj );

			// Fetch index is set after adding, making it the last position; for example the third
			// view added gets fetch index 2.
			obj.InternalFetchIndex = _diagram.TableViews.Count - 1;
		}
		
		/// <summary>
		/// Inserts a <see cref="TableView"/> at the specified position.
		/// </summary>
		/// <param name="index">Position to insert the view at.</param>
		/// <param name="obj">The view to insert.</param>
		public void Insert( int index, TableView obj )
		{
			// Like Add, Insert binds the view to the diagram before inserting it.
			obj.SetDiagram( _diagram );
			List.Insert( index, obj );

			// Later views are shifted up by one to keep fetch indexes matching their new
			// positions; inserting at 1 into three views moves the old 1 and 2 to 2 and 3.
			obj.InternalFetchIndex = index;
			for( int i = index + 1; i < _diagram.TableViews.Count; i++ )
			{
				_diagram.TableViews[i].InternalFetchIndex++;
			}
		}
		
		/// <summary>
		/// Removes a <see cref="TableView"/> from the collection.
		/// </summary>
		/// <param name="obj">The view to remove.</param>
		public void Remove( TableView obj )
		{
			// Fetch indexes of the remaining views are renumbered in OnRemoveComplete.
			List.Remove( obj );
		}

		/// <summary>
		/// Copyes TableView collection to TableView typed array.
		/// </summary>
		/// <param name="array">Array to copy collection to.</param>
		/// <param name="index">Index in array.</param>
		public void CopyTo( TableView[] array, int index )
		{
			List.CopyTo( array, index );
		}

		/// <summary>
		/// Determines whether a TableView is present in the collection.
		/// </summary>
		/// <param name="name">Name of the TableView to check existence un the collection.</param>
		/// <returns>True if view is present in the collection, False otherwise.</returns>
		public bool Contains( string name )
		{
			return IndexOf( name ) >= 0;
		}
		#endregion Public Methods

		#region Protected attributes

		/// <summary>
		/// Occurs after a <see cref="TableView"/> is inserted into the collection. Called automatically.
		/// </summary>
		/// <param name="index">Index the new <see cref="TableView"/> is located at.</param>
		/// <param name="value"><see cref="TableView"/> that has been inserted.</param>
		protected override void OnInsertComplete( int index, object value )
		{
			TableView v = (TableView)value;
			// Listeners are told first, then the schema is marked dirty.
			SchemaManager.NotifyDiagramEntitiesInsertComplete( v );
			if( _diagram != null )
				SchemaManager.NotifyDirty(_diagram.Schema);
		}

		/// <summary>
		/// Occurs after a <see cref="TableView"/> is removed from the collection. Called automatically.
		/// </summary>
		/// <param name="index">Index the new <see cref="TableView"/> was located at.</param>
		/// <param name="value"><see cref="TableView"/> that has been removed.</param>
		protected override void OnRemoveComplete( int index, object value )
		{
			TableView v = (TableView)value;
			SchemaManager.NotifyDiagramEntitiesRemoveComplete( v );

			// Every remaining view whose fetch index is at or above the removed one moves down by
			// one, closing the gap; removing index 1 of 0,1,2 leaves 0,1.
			for( int i = 0; i < _diagram.TableViews.Count; i++ )
			{
				if( _diagram.TableViews[ i ].InternalFetchIndex >= v.InternalFetchIndex )
				{
					_diagram.TableViews[ i ].InternalFetchIndex--;
				}
			}
			if( _diagram != null )
				SchemaManager.NotifyDirty(_diagram.Schema);
		}

		/// <summary>
		/// Swaps the objects at the given positions in the collection.
		/// </summary>
		internal void Swap( int index1, int index2 )
		{
			// Swapping moves positions only; fetch indexes are left as they were.
			object temp = this.List[index1];
			this.List[index1] = this.List[index2];
			this.List[index2] = temp;
			
			if( _diagram != null )
				SchemaManager.NotifyDirty(_diagram.Schema);
		}
		#endregion Protected attributes	
	}
}
