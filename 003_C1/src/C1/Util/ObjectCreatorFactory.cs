using System;

namespace C1.Util
{
	/// <summary>
	/// Creates new objects of one type through its parameterless constructor, public or not.
	/// </summary>
	public class CreatorHandle
	{
		private Type _type;

		internal CreatorHandle( Type type )
		{
			_type = type;
		}

		/// <summary>
		/// Returns a new instance; a type without a parameterless constructor throws
		/// MissingMethodException.
		/// </summary>
		public object Create()
		{
			return Activator.CreateInstance( _type, true );
		}
	}

	/// <summary>
	/// Hands out the creator for a type. Callers keep the handle and call Create for each new
	/// object.
	/// </summary>
	public sealed class ObjectCreatorFactory
	{
		/// <summary>
		/// The one factory of the process.
		/// </summary>
		public static readonly ObjectCreatorFactory Instance = new ObjectCreatorFactory();

		private ObjectCreatorFactory()
		{
		}

		public CreatorHandle GetCreator( Type type )
		{
			return new CreatorHandle( type );
		}
	}
}
