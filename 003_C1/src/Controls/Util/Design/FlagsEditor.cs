/*
 * Shows each member of an enum-typed property as its own boolean sub-property for design-time
 * property browsing. EnumPropertyGroup builds one EnumFlagDescriptor per enum value, and every
 * descriptor shares the host property, its instance and the group. Once ValueTable is assigned,
 * SortDescriptors drops, labels, describes and reorders those descriptors. Reading a descriptor
 * tests its bits in the host value, and writing one sets or clears those bits and stores the
 * combined value back through ApplyValue. ApplyValue records the prior value on the group and sets
 * IsUpdating, so the group's Compare reports the next matching old value as unchanged once.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Controls.Util.Design
{
	internal class EnumFlagDescriptor : PropertyDescriptor
	{
		private object owner;

		private PropertyDescriptor parentProperty;

		internal string ValueName;

		internal string CustomDisplayName;

		internal string DescriptionText;

		internal object Value;

		/// <summary>
		/// Value written when a zero-valued member is switched off; SortDescriptors assigns it from
		/// a Hide row.
		/// </summary>
		internal object FallbackValue = null;

		/// <summary>
		/// The member's numeric value; zero marks the "no bits set" member, which is handled
		/// separately throughout.
		/// </summary>
		private long flagValue;

		private bool hasDefault;

		private long defaultFlags;

		private EnumPropertyGroup group;

		/// <summary>
		/// Null and DBNull count as no flags set, so an unset host value reads as 0.
		/// </summary>
		private long ToInt64(object value)
		{
			if (((value == null) || (value is DBNull)))
			{
				return 0;
			}
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		internal EnumFlagDescriptor(object host, PropertyDescriptor pd, string name, object value, object defaultValue, Attribute[] attributes, EnumPropertyGroup group)
			: base(name, attributes)
		{
			owner = host;
			parentProperty = pd;
			ValueName = name;
			Value = value;
			flagValue = Convert.ToInt64(((IConvertible)value), CultureInfo.InvariantCulture);
			this.group = group;
			// Without a default, reset and serialization decisions are left entirely to the parent
			// property.
			if ((defaultValue != null))
			{
				defaultFlags = Convert.ToInt64(((IConvertible)defaultValue), CultureInfo.InvariantCulture);
				hasDefault = true;
			}
		}

		public override Type ComponentType
		{
			get
			{
				return parentProperty.ComponentType;
			}
		}

		public override string Description
		{
			get
			{
				return DescriptionText;
			}
		}

		public override bool DesignTimeOnly
		{
			get
			{
				return parentProperty.DesignTimeOnly;
			}
		}

		public override string DisplayName
		{
			get
			{
				if ((CustomDisplayName == null))
				{
					return ValueName;
				}
				return CustomDisplayName;
			}
		}

		public override string Name
		{
			get
			{
				return ValueName;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				// Prefers the read-only state that the owner's converter reports for the
				// same-named browsable property, and falls back to the parent descriptor's own
				// state.
				TypeConverter converter = TypeDescriptor.GetConverter(owner.GetType());
				if ((converter != null) && (converter.GetPropertiesSupported(null) == true))
				{
					PropertyDescriptorCollection properties = converter.GetProperties(null, owner, new Attribute[] { BrowsableAttribute.Yes });
					PropertyDescriptor property = properties.Find(parentProperty.Name, false);
					if( property != null )
						return property.IsReadOnly;

				}
				return parentProperty.IsReadOnly;
			}
		}

		public override Type PropertyType
		{
			get
			{
				return typeof(bool);
			}
		}

		/// <summary>
		/// For a nonzero member, true when its bits are fully set in one of flags and defaultFlags
		/// and fully clear in the other; e.g. flagValue 4, flags 5, default 0 gives true. For the
		/// zero member, true when exactly one of the two is zero.
		/// </summary>
		private bool DiffersFromDefault()
		{
			long flags = ToInt64(parentProperty.GetValue(owner));
			if ((flagValue == 0))
			{
				return (((flags != 0) && (defaultFlags == 0))
							|| ((flags == 0) && (defaultFlags != 0)));
			}
			return (((((flags & flagValue) == 0) && ((defaultFlags & flagValue) == flagValue))
						|| (((flags & flagValue) == flagValue) && ((defaultFlags & flagValue) == 0))));
		}

		public override bool CanResetValue(object component)
		{
			bool canReset = parentProperty.CanResetValue(owner);
			if ((canReset && hasDefault))
			{
				return DiffersFromDefault();
			}
			return canReset;
		}

		/// <summary>
		/// E.g. flagValue 6 with host flags 7 gives true, but flags 5 gives false, because every
		/// bit of the member must be set.
		/// </summary>
		public override object GetValue(object component)
		{
			long flags = ToInt64(parentProperty.GetValue(owner));
			if ((flagValue != 0))
			{
				return Convert.ToBoolean(((flags & flagValue) == flagValue));
			}
			return Convert.ToBoolean((flags == 0));
		}

		/// <summary>
		/// IsUpdating is cleared during the write and set again only after PreviousValue is stored,
		/// so Compare sees the new state only once the write is complete. The long is parsed back
		/// into the enum type through its invariant-culture digit string.
		/// </summary>
		private void ApplyValue(long flags, object previousValue)
		{
			group.IsUpdating = false;
			parentProperty.SetValue(owner, Enum.Parse(parentProperty.PropertyType, flags.ToString(CultureInfo.InvariantCulture)));
			group.PreviousValue = previousValue;
			group.IsUpdating = true;
		}

		/// <summary>
		/// Reset is offered only while the member differs from the default, so flipping its bits
		/// restores the default state. The zero member instead restores the whole default value.
		/// </summary>
		public override void ResetValue(object component)
		{
			if (hasDefault)
			{
				object previousValue = parentProperty.GetValue(owner);
				if ((flagValue == 0))
				{
					ApplyValue(defaultFlags, previousValue);
					return;
				}
				long flags = ToInt64(previousValue);
				if (((flags & flagValue) == 0))
				{
					flags = (flags | flagValue);
				}
				else
				{
					flags = (flags & ~flagValue);
				}
				ApplyValue(flags, previousValue);

				return;
			}
			parentProperty.ResetValue(owner);
		}

		public override void SetValue(object component, object value)
		{
			// Non-boolean input is coerced, so the (bool) casts below can unbox it.
			if( !( value is bool || value is Nullable< bool > ) )
				value = Convert.ToBoolean( value );

			object previousValue = parentProperty.GetValue(owner);
			long previousFlags = ToInt64(previousValue);
			long flags = previousFlags;
			if ((flagValue != 0))
			{
				if ((bool)value)
				{
					flags = (flags | flagValue);
				}
				else
				{
					flags = (flags & ~flagValue);
				}
			}
			else if ((bool)value)
			{
				flags = 0;
			}
			else if ((FallbackValue != null))
			{
				flags = ToInt64(FallbackValue);
			}
			// Unchanged values skip the write, so no PreviousValue is recorded for them.
			if ((flags != previousFlags))
			{
				ApplyValue(flags, previousValue);
			}
		}

		public override bool ShouldSerializeValue(object component)
		{
			bool shouldSerialize = parentProperty.ShouldSerializeValue(owner);
			if ((shouldSerialize && hasDefault))
			{
				return DiffersFromDefault();
			}
			return shouldSerialize;
		}
	}

	internal class EnumPropertyGroup : IValueComparer
	{
		internal bool IsFilterEnabled = false;

		internal PropertyDescriptorCollection Descriptors = null;

		/// <summary>
		/// One row per special-case member. Column 0 holds the value, 1 a DesignLayoutEnum, 2 a
		/// flag for the parenthesised label, 3 the description, and an optional column 4 a
		/// DesignAlignEnum.
		/// </summary>
		internal object[,] ValueTable = null;

		/// <summary>
		/// Armed by ApplyValue and cleared by the next Compare call, so it suppresses at most one
		/// comparison.
		/// </summary>
		internal bool IsUpdating = false;

		internal object PreviousValue;

		private PropertyDescriptor sourceProperty;

		private object sourceInstance;

		internal EnumPropertyGroup(object instance, PropertyDescriptor hostProperty)
		{
			sourceProperty = hostProperty;
			sourceInstance = instance;
			object defaultEnumValue = null;
			Type propertyType = hostProperty.PropertyType;
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			// Only presentation attributes pass to the children; a default is accepted only when
			// its type is exactly the property's enum type.
			foreach (Attribute a in hostProperty.Attributes)
			{
				if (((a is BrowsableAttribute))
							|| ((a is CategoryAttribute))
							|| ((a is CLSCompliantAttribute))
							|| ((a is MergablePropertyAttribute)))
				{
					al.Add(a);
				}
				else if ((a is DefaultValueAttribute))
				{
					DefaultValueAttribute dva = (DefaultValueAttribute)a;
					if ((dva.Value != null))
					{
						if ((dva.Value.GetType() == propertyType))
						{
							defaultEnumValue = dva.Value;
						}
					}
				}
			}
			// Changing one child repaints the browser, so sibling checkboxes reflect the new
			// combined value.
			al.Add(new RefreshPropertiesAttribute(RefreshProperties.Repaint));
			Attribute[] attributesForChildProperties = new Attribute[((uint)(al.Count))];
			al.CopyTo(attributesForChildProperties, 0);
			// GetNames and GetValues list members in the same order, so names[i] labels
			// valuesArray.GetValue(i).
			string[] names = Enum.GetNames(propertyType);
			Array valuesArray = Enum.GetValues(propertyType);
			PropertyDescriptor[] keys = new PropertyDescriptor[((uint)(valuesArray.Length))];
			for (int i = 0; (i < valuesArray.Length); i++)
			{
				keys[i] = new EnumFlagDescriptor(instance, hostProperty, names[i], valuesArray.GetValue(i), defaultEnumValue, attributesForChildProperties, this);
			}
			Descriptors = new PropertyDescriptorCollection(keys);
		}


		/// <summary>
		/// Needs ValueTable assigned first. Slots are indexed by the kept count, so a dropped
		/// descriptor's slot is overwritten by the next one.
		/// </summary>
		internal void SortDescriptors()
		{
			int arraySize = (Descriptors.Count);
			System.Collections.ArrayList al = new System.Collections.ArrayList(arraySize);
			bool[] isNewVal = new bool[arraySize];
			int[] oldIndex = new int[arraySize];
			int numSpecialCases = (ValueTable.GetLength(0));
			for (int i = 0; (i < Descriptors.Count); i++)
			{
				bool add = true;
				int newIndex = (al.Count);
				// Members absent from the table get 1000 plus their position, which places them
				// after table rows while the table has fewer than 1000 rows.
				oldIndex[newIndex] = (1000 + i);
				isNewVal[newIndex] = false;
				EnumFlagDescriptor pd = ((EnumFlagDescriptor)Descriptors[i]);
				for (int q = 0; (q < numSpecialCases); q++)
				{
					if (pd.Value.Equals(ValueTable[q, 0]))
					{
						DesignLayoutEnum specialCaseCode= (DesignLayoutEnum)ValueTable[q, 1];
						// These layout codes remove the member from the list entirely.
						if( specialCaseCode == DesignLayoutEnum.NoCollection || specialCaseCode == DesignLayoutEnum.NoCollectionExpandAll )
						{
							add = false;
							break;
						}
						oldIndex[newIndex] = q;
						if (Convert.ToBoolean(ValueTable[q, 2]))
						{
							isNewVal[newIndex] = true;
							pd.CustomDisplayName = (String.Format(CultureInfo.InvariantCulture, "({0})", new object[] { pd.ValueName }));
						}
						pd.DescriptionText = ((string)ValueTable[q, 3]);
						// Only a member whose treatment is explicitly Null gets a fallback: the
						// value of the first row treated as Hide. A missing or null column 4 reads
						// as Default, so such members get no fallback.
						DesignAlignEnum itemTreatment = GetTreatment(q);
						if ((itemTreatment != DesignAlignEnum.Null))
						{
							break;
						}
						for (int j = 0; (j < numSpecialCases); j++)
						{
							DesignAlignEnum castTreatment= GetTreatment(j);
							if ((castTreatment == DesignAlignEnum.Hide))
							{
								pd.FallbackValue = ValueTable[j, 0];
								break;
							}
						}
						break;
					}
				}
				if (add)
				{
					al.Add(pd);
				}

			}
			int sortArraySize = (al.Count);
			PropertyDescriptor[] sortArray = new PropertyDescriptor[((uint)(sortArraySize))];
			al.CopyTo(sortArray);
			string[] names = new string[((uint)(sortArraySize))];
			for (int i = 0; (i < sortArraySize); i++)
			{
				names[i] = sortArray[i].Name;
			}
			// A gapped exchange sort over the parallel arrays. Flagged members come first, then
			// members are ordered by oldIndex. E.g. isNewVal [F,T] and oldIndex [1001,0] swap,
			// giving the flagged member first.
			for (int interval = (sortArraySize >> 1); (0 < interval); interval--)
			{
				int j = 0;
				bool swapped = false;
				for (int k = interval; (k < sortArraySize); k++)
				{
					if (((!isNewVal[j]
									&& isNewVal[k])
									|| ((isNewVal[j]
									== isNewVal[k])
									&& (oldIndex[j]
									> oldIndex[k]))))
					{
						bool tempbool = isNewVal[j];
						int tempint = oldIndex[j];
						string tempstring = names[j];
						isNewVal[j] = isNewVal[k];
						oldIndex[j] = oldIndex[k];
						names[j] = names[k];
						isNewVal[k] = tempbool;
						oldIndex[k] = tempint;
						names[k] = tempstring;
						swapped = true;
					}
					j++;
				}
				// Repeat the same interval until a pass makes no swap.
				if (swapped)
					interval++;
			}

			// sortArray itself is not reordered; Sort(names) applies the sorted name order to the
			// collection.
			Descriptors = new PropertyDescriptorCollection(sortArray).Sort(names);
		}

		bool IValueComparer.Compare(object newVal, object oldVal)
		{
			bool changed = true;
			// Reports unchanged for the same reference, or when an armed update's old value equals
			// the recorded PreviousValue.
			if ((((oldVal == newVal)
						|| (IsUpdating
						&& oldVal.Equals(PreviousValue)))))
			{
				changed = false;
			}
			IsUpdating = false;

			return changed;
		}

		/// <summary>
		/// Tables with only four columns, or a null cell, yield Default.
		/// </summary>
		private DesignAlignEnum GetTreatment(int row)
		{
			if ((4 >= ValueTable.GetLength(1))
						|| ValueTable[row, 4] == null)
			{
				return DesignAlignEnum.Default;
			}
			return (DesignAlignEnum)ValueTable[row, 4];
		}
	}
}
