/*
 * A design-time converter for flag enums that shows a value as expandable sub-properties and as a
 * dropdown list. An optional table shapes both views, and each of its rows pairs an enum value
 * with a DesignLayoutEnum visibility. Flag and Default rows enable the sub-property view, which is
 * served by an EnumPropertyGroup that the edited instance supplies through IComparerProvider.
 * Exclusive and Default rows make up the dropdown, which is ordered by table row and built once
 * per converter.
 */
namespace Controls.Util.Design
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Globalization;
	using System.Reflection;

	internal class FlagsConverter : EnumConverter
	{
		#region Constructors

		/// <summary>
		/// Column 0 holds an enum value and column 1 its DesignLayoutEnum visibility, and row order
		/// sets display order; null means no table.
		/// </summary>
		private object[,] _valueInfo = null;
		/// <summary>
		/// Built on the first GetStandardValues call that has a context and a table, then reused
		/// for every later call on this converter.
		/// </summary>
		private TypeConverter.StandardValuesCollection _standardValues = null;

		public FlagsConverter( Type type ) : base( type )
		{
		}

		public FlagsConverter( Type type, object[,] valueInfo )
			: base( type )
		{
			_valueInfo = valueInfo;
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// The hash code is written in invariant digits and the property name is appended, so hash
		/// 42 and property Flags give 42Flags.
		/// </summary>
		internal static string CalcHashKey( object instance, PropertyDescriptor pd )
		{
			return instance.GetHashCode().ToString( CultureInfo.InvariantCulture ) + pd.Name;
		}

		internal static IValueComparer NewUpdateValidator( IComparerProvider instance,
			string propertyName )
		{
			// Only properties that carry FlagsAttribute are searched, so a matching name without
			// that attribute is not found.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties( instance,
				new Attribute[] { new FlagsAttribute() }, false );

			PropertyDescriptor pd = pdc.Find( propertyName, false );
			if ( pd != null )
				return new EnumPropertyGroup( instance, pd );

			// A missing property throws instead of returning null.
			throw new Exception( string.Format(
				CultureInfo.InvariantCulture,
				"Property {0} is not found in the control.",
				new object[] { propertyName } ) );
		}

		#endregion

		#region Overridden Methods

		public override bool GetPropertiesSupported( ITypeDescriptorContext context )
		{
			if ( context != null )
			{
				// Without a table every flag counts as visible, so sub-properties are offered.
				if ( _valueInfo == null )
					return true;

				int length = _valueInfo.GetLength( 0 );
				for ( int i = 0; i < length; ++i )
				{
					DesignLayoutEnum visibility = ( DesignLayoutEnum )
						_valueInfo[i, 1];

					if ( ( visibility == DesignLayoutEnum.Default ) ||
						( visibility == DesignLayoutEnum.Flag ) )
						return true;
				}
			}

			return false;
		}

		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, object value, Attribute[] attributes )
		{
			if ( context != null )
			{
				object instance = context.Instance;
				// An object array instance means several objects are selected at once, and that
				// case gets no sub-properties.
				if ( ( instance != null ) && !( instance is object[] ) )
				{
					PropertyDescriptor pd = context.PropertyDescriptor;
					AttributeCollection ac = pd.Attributes;
					if ( ac.Contains( attributes ) )
					{
						IComparerProvider ic = instance as IComparerProvider;
						if ( ic != null )
						{
							object uv = ic.GetComparer( pd.Name );

							if ( uv is EnumPropertyGroup )
							{
								EnumPropertyGroup iuv = uv as EnumPropertyGroup;

								// The table is installed and the descriptors sorted only on first
								// use; IsFilterEnabled then marks the group as set up, so later
								// calls return its descriptors directly.
								if ( !iuv.IsFilterEnabled )
								{
									if ( _valueInfo != null )
									{
										iuv.ValueTable = _valueInfo;
										iuv.SortDescriptors();
									}
									iuv.IsFilterEnabled = true;
								}

								return iuv.Descriptors;
							}
						}
					}
				}
			}

			return PropertyDescriptorCollection.Empty;
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			if ( ( context != null ) && ( _valueInfo != null ) )
			{
				int length = _valueInfo.GetLength( 0 );
				for ( int i = 0; i < length; ++i )
				{
					DesignLayoutEnum visibility = ( DesignLayoutEnum )
						_valueInfo[i, 1];

					if ( ( visibility == DesignLayoutEnum.Default ) ||
						( visibility == DesignLayoutEnum.Exclusive ) )
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// False lets the user enter flag combinations that are not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return false;
		}

		public override TypeConverter.StandardValuesCollection
			GetStandardValues( ITypeDescriptorContext context )
		{
			if ( ( _standardValues == null ) && ( context != null ) &&
				( _valueInfo != null ) )
			{
				Type type = context.PropertyDescriptor.PropertyType;
				// Enum values come from the property's own type and are walked in the order
				// Enum.GetValues returns them.
				Array _enumValues = Enum.GetValues( type );
				int length = _enumValues.Length;
				ArrayList standardValues = new ArrayList( length );
				int[] mapIdToValInfo = new int[length];

				int valueInfoLength = _valueInfo.GetLength( 0 );
				for ( int i = 0; i < length; ++i )
				{
					object _enumValue = _enumValues.GetValue( i );

					for ( int j = 0; j < valueInfoLength; ++j )
					{
						if ( _enumValue.Equals( _valueInfo[j, 0] ) )
						{
							DesignLayoutEnum visibility = ( DesignLayoutEnum )
								_valueInfo[j, 1];

							// A value marked for neither Default nor Exclusive is left out of
							// the dropdown; duplicate rows use only the first match.
							if ( ( visibility != DesignLayoutEnum.Default ) &&
								( visibility != DesignLayoutEnum.Exclusive ) )
								break;

							// mapIdToValInfo records, for each kept value, the table row it
							// matched, and the sort below uses it.
							mapIdToValInfo[standardValues.Count] = j;
							standardValues.Add( _enumValue );
							break;
						}
					}
				}

				valueInfoLength = standardValues.Count;
				// Kept values are sorted by table row with a shrinking gap. A swap at gap 1 resets
				// the gap to 2, and the loop decrement brings it back to 1, so passes repeat until
				// one makes no swap. For rows [2,0,1], the gap 1 pass gives [0,2,1] and then
				// [0,1,2], and a further pass swaps nothing.
				for ( int gap = valueInfoLength / 2; gap > 0; --gap )
				{
					for ( int i = 0, j = gap; j < valueInfoLength; ++j, ++i )
					{
						if ( mapIdToValInfo[i] > mapIdToValInfo[j] )
						{
							object tmpAry = standardValues[i];
							int tmpInt = mapIdToValInfo[i];

							standardValues[i] = standardValues[j];
							mapIdToValInfo[i] = mapIdToValInfo[j];
							standardValues[j] = tmpAry;
							mapIdToValInfo[j] = tmpInt;
							if ( gap == 1 )
								gap = 2;
						}
					}
				}

				_standardValues = new TypeConverter.StandardValuesCollection(
					standardValues );
			}

			return _standardValues;
		}

		#endregion
	}
}
