using System.Collections;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A frame of a flash movie: the objects added to it and removed from it.
	/// </summary>
	/// <remarks>
	/// Objects are written into the frame when they are added, so later changes to an object
	/// show only in the frames it is added to afterwards. An added object stays on the stage in
	/// the following frames until it is removed.
	/// </remarks>
	public class FFrame
	{
		private C1FlashMovie movie;
		private ShapeCollection tags;
		/// <summary>
		/// The zero-based number of the frame in its movie.
		/// </summary>
		internal int frameCount;

		internal FFrame(C1FlashMovie movie)
		{
			this.movie = movie;
			this.tags = new ShapeCollection(this);
			// The movie adds each new frame at the end of its list right after making it.
			this.frameCount = movie.frames.Count;
		}

		/// <summary>
		/// The tags of the frame, in the order they are written.
		/// </summary>
		internal ShapeCollection GetTags()
		{
			return tags;
		}

		/// <summary>
		/// Adds an object to this frame, over the objects added before it: the object gets the
		/// next depth of the movie.
		/// </summary>
		/// <param name="obj">A shape, text or button.</param>
		public void AddObject(FObject obj)
		{
			obj.Depth = movie.frames.AllocateDepth();
			obj.Draw(tags, movie);
		}

		/// <summary>
		/// Removes an object from the stage from this frame on.
		/// </summary>
		/// <param name="obj">An object added to this frame or to one before it.</param>
		public void RemoveObject(FObject obj)
		{
			tags.Add(new RemoveObject2Tag(obj.Depth));
		}
	}

	/// <summary>
	/// The frames of a movie.
	/// </summary>
	internal class FrameList : CollectionBase
	{
		/// <summary>
		/// The depth given last. A Clean makes a new list, so depths start again at 1.
		/// </summary>
		private ushort lastDepth = 0;

		public void Add(FFrame frame)
		{
			this.List.Add(frame);
		}

		public FFrame this[int index]
		{
			get
			{
				return (FFrame)(List[index]);
			}
		}

		/// <summary>
		/// Returns the next free depth of the movie.
		/// </summary>
		internal ushort AllocateDepth()
		{
			return ++lastDepth;
		}
	}
}
