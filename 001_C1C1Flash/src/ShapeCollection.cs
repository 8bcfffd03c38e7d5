namespace C1.C1Flash
{
	#region ** imports

	using System.Collections;
	using C1.C1Flash.Base;

	#endregion

	#region ** ShapeCollection

	/// <summary>
	/// Collection of the tags written for a frame.
	/// </summary>
	internal class ShapeCollection : CollectionBase
	{
		#region **fields
		/// <summary>
		/// The frame whose tags this collection holds.
		/// </summary>
		internal FFrame owner;
		#endregion
		#region **constructor
		public ShapeCollection(FFrame owner)
		{
			this.owner = owner;
		}
		#endregion
		#region ** public methods

		/// <summary>
		/// Add a tag to this frame
		/// </summary>
		/// <param name="L">Tag object.</param>
		public void Add(FlashTag L)
		{
			// Tags are kept in the order they are added. Duplicates are not checked, so adding a
			// tag twice stores it twice.
			this.List.Add(L);
		}

		/// <summary>
		/// Remove a tag from this frame
		/// </summary>
		/// <param name="L">Tag object.</param>
		public void Remove(FlashTag L)
		{
			this.List.Remove(L);
		}

		#endregion

		#region ** Properties
		/// <summary>
		/// Get or set tag
		/// </summary>
		public FlashTag this[int index]
		{
			get
			{
				return (FlashTag)(List[index]);
			}
			set
			{
				List[index] = value;
			}
		}
		#endregion

	}

	#endregion
}
