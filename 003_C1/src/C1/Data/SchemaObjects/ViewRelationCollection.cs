using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// A collection that stores <see cref="ViewRelation"/> objects.
	/// </summary>
	public class ViewRelationCollection : CollectionBase
	{	
		#region Private Member Vars
		private Diagram _diagram;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="T:ViewRelation"/> collection.
		/// </summary>
		internal ViewRelationCollection( Diagram diagram )
		{
			_diagram = diagram;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Indexer that returns a <see cref="ViewRelation"/> based on the position of <see cref="ViewRelation"/> in the collection.
		/// </summary>
		public ViewRelation this[ int index ]
		{
			get{ return (ViewRelation)List[index]; }
		}

		/// <summary>
		/// Returns the index of the <see cref="ViewRelation"/> object with the specified name.
		/// </summary>
		/// <param name="name">Name of the <see cref="ViewRelation"/> object.</param>
		/// <returns>The index of the <see cref="ViewRelation"/> with the specified name, or -1 if there is no relation
		/// with such a name.</returns>
		public int IndexOf( string name )
		{
			// Case-insensitive, culture-invariant match; the first of duplicate names is returned.
			for( int i = 0; i < Count; i++ )
				if( String.Compare( this[i].Name, name, true, CultureInfo.InvariantCulture ) == 0 )
					return i;
			return -1;
		}

		/// <summary>
		/// Returns the index of the specified <see cref="ViewRelation"/> object. If the object cannot be found, returns -1
		/// </summary>
		/// <param name="viewRelation">Object to find in the collection.</param>
		/// <returns>The index of the specified <see cref="ViewRelation"/> object. -1 if the object cannot be found.</returns>
		public int IndexOf( ViewRelation viewRelation )
		{
			for( int i = 0; i < Count; i++ )
				if( this[i] == viewRelation )
					return i;
			return -1;
		}
	
		/// <summary>
		/// Indexer that returns a <see cref="ViewRelation"/> based on the name of the <see cref="ViewRelation"/> in the collection.
		/// </summary>
		public ViewRelation this[ string name ]
		{
			get
			{
				int i = IndexOf( name );
				if( i == -1 )
					return null;
				return ( this[i] );
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds a <see cref="ViewRelation"/> to the end of the collection.
		/// </summary>
		/// <param name="obj">The relation to add.</param>
		public void Add( ViewRelation obj )
		{
			// Relations keep no fetch index, so add, insert and remove only change the list;
			// notification and dirty marking happen in the completion hooks.
			List.Add(obj);
		}
		
		/// <summary>
		/// Inserts a <see cref="ViewRelation"/> at the specified position.
		/// </summary>
		/// <param name="index">Position to insert the relation at.</param>
		/// <param name="obj">The relation to insert.</param>
		public void Insert( int index, ViewRelation obj )
		{
			List.Insert( index, obj );
		}
		
		/// <summary>
		/// Removes a <see cref="ViewRelation"/> from the collection.
		/// </summary>
		/// <param name="obj">The relation to remove.</param>
		public void Remove( ViewRelation obj )
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Copyes ViewRelation collection to ViewRelation typed array.
		/// </summary>
		/// <param name="array">Array to copy collection to.</param>
		/// <param name="index">Index in array.</param>
		public void CopyTo( ViewRelation[] array, int index )
		{
			List.CopyTo( array, index );
		}

		/// <summary>
		/// Determines whether a ViewRelation is present in the collection.
		/// </summary>
		/// <param name="name">Name of the ViewRelation to check existence un the collection.</param>
		/// <returns>True if relation is present in the collection, False otherwise.</returns>
		public bool Contains( string name )
		{
			return IndexOf( name ) >= 0;
		}
		#endregion Public Methods

		#region Protected attributes

		/// <summary>
		/// Occurs after a <see cref="ViewRelation"/> is inserted into the collection. Called automatically.
		/// </summary>
		/// <param name="index">Index the new <see cref="ViewRelation"/> is located at.</param>
		/// <param name="value"><see cref="ViewRelation"/> that has been inserted.</param>
		protected override void OnInsertComplete( int index, object value )
		{
			ViewRelation v = (ViewRelation)value;
			// Listeners are told of the new relation before the schema is marked dirty.
			SchemaManager.NotifyDiagramRelationshipsInsertComplete( v );
			if( _diagram != null )
				SchemaManager.NotifyDirty(_diagram.Schema);
		}

		/// <summary>
		/// Occurs after a <see cref="ViewRelation"/> is removed from the collection. Called automatically.
		/// </summary>
		/// <param name="index">Index the new <see cref="ViewRelation"/> was located at.</param>
		/// <param name="value"><see cref="ViewRelation"/> that has been removed.</param>
		protected override void OnRemoveComplete( int index, object value )
		{
			ViewRelation v = (ViewRelation)value;
			// Listeners are told of the removal before the schema is marked dirty.
			SchemaManager.NotifyDiagramRelationshipsRemoveComplete( v );
			if( _diagram != null )
				SchemaManager.NotifyDirty(_diagram.Schema);
		}
		#endregion Protected attributes	
	}
}
