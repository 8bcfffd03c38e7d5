/*
 * Property-only attribute that stores the name of another property; the designer's drop-down
 * editors read SourceName and look that property up by reflection to find the table whose items
 * they list.
 */
using System;
using System.ComponentModel;

namespace C1.Data.Designer
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage( AttributeTargets.Property )]
	public sealed class LookupSourceAttribute : Attribute
	{
		private string _sourceName=null;

		public LookupSourceAttribute( string lookupSourceName )
		{
			_sourceName = lookupSourceName;
		}


		public string SourceName
		{
			get
			{
				return _sourceName;
			}
		}
	}
}
