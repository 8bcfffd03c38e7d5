using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// Base class of the objects drawn in the frames of a movie: shapes, texts and buttons.
	/// </summary>
	/// <remarks>
	/// An object is written to a movie as a character definition, once per movie, and a
	/// placement at a depth in each frame it is added to. It stays on the stage in the frames
	/// after that until it is removed.
	/// </remarks>
	public abstract class FObject
	{
		/// <summary>
		/// Character id of the definition written last.
		/// </summary>
		internal ushort ID;
		/// <summary>
		/// True once the definition is written; a change that alters the definition clears it, so
		/// the next Draw writes the object again under a new id.
		/// </summary>
		internal bool isDefined;
		/// <summary>
		/// True for an object that is only defined, never placed: the states of a button, which
		/// the button shows through its own records.
		/// </summary>
		internal bool b2Export;
		/// <summary>
		/// The movie, and the count of its cleans, that the definition was written for. A Clean
		/// drops the frames that held the definition, so it has to be written again.
		/// </summary>
		private C1FlashMovie definedMovie;
		private int definedCleanCount;
		private ushort depth;

		#region Property

		/// <summary>
		/// Gets the depth of the object on the stage: an object covers the objects at lower depths.
		/// Adding the object to a frame gives it the next depth of the movie.
		/// </summary>
		public ushort Depth
		{
			get
			{
				return depth;
			}
			internal set
			{
				depth = value;
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Writes the tags of the object into a frame: the definition when the movie does not have
		/// it yet, then the placement unless b2Export is set.
		/// </summary>
		/// <param name="w">The tags of the frame.</param>
		/// <param name="movie">The movie of the frame.</param>
		internal abstract void Draw(ShapeCollection w, C1FlashMovie movie);

		/// <summary>
		/// True when the placement needs the matrix of GetTransformMatrix.
		/// </summary>
		internal virtual bool HasTransform()
		{
			return false;
		}

		internal virtual MatrixRecord GetTransformMatrix()
		{
			return null;
		}

		/// <summary>
		/// True when the placement needs the colour transform of GetColorTransform.
		/// </summary>
		internal virtual bool IsTranslucent()
		{
			return false;
		}

		internal virtual ColorTransformAlpha GetColorTransform()
		{
			return null;
		}

		/// <summary>
		/// Tells whether the definition is already written in this movie. When it is not, the
		/// caller writes it now, so the movie is remembered here and AssignShapeID marks it done.
		/// </summary>
		internal bool IsDefinedIn(C1FlashMovie movie)
		{
			if (isDefined && movie == definedMovie && movie.cleanCount == definedCleanCount)
			{
				return true;
			}
			definedMovie = movie;
			definedCleanCount = movie.cleanCount;
			return false;
		}

		/// <summary>
		/// Takes the character id of the definition just made and marks the object as defined in
		/// the movie IsDefinedIn was asked about.
		/// </summary>
		internal void AssignShapeID(ushort id)
		{
			ID = id;
			isDefined = true;
		}

		/// <summary>
		/// Places the defined character at the object's depth, with its transform and opacity.
		/// </summary>
		internal void WritePlacement(ShapeCollection w, C1FlashMovie movie)
		{
			MatrixRecord matrix = HasTransform() ? GetTransformMatrix() : null;
			ColorTransformAlpha colorTransform = IsTranslucent() ? GetColorTransform() : null;
			w.Add(new PositionedTag(ID, Depth, matrix, colorTransform));
		}

		#endregion
	}
}
