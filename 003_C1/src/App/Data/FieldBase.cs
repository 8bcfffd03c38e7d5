/*
 * Describes a field of an internal rowset and holds the logic shared by its storage-backed and
 * reference-backed subclasses. EnsureUniqueName binds the field to its rowset, gives it a display
 * ordinal and a case-insensitively unique name. Observers registered with AddObserver are asked to
 * reload and then validate rows. InitializeRules builds the calculator and constraint checker from
 * the schema field, and ApplyRules then resets them. Subclasses supply reading and writing, and
 * they use CheckWritable and the null/empty conversion properties defined here.
 */
namespace App.Data
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Globalization;
	using C1.Data.SchemaObjects;
	
	internal abstract class FieldBase
	{
		/// <summary>
		/// Copies the name and type from the schema field and creates the DataField wrapper that
		/// DataFieldObject returns. ownerRowset stays null until EnsureUniqueName runs.
		/// </summary>
		internal FieldBase(C1.Data.SchemaObjects.Field entityField)
		{
			this.entityField = entityField;
			this.rawName = this.entityField.Name;
			this.valueType = this.entityField.Type;
			this.fieldWrapper = new DataField(this);
		}
		
		protected InternalRowset ownerRowset;
		/// <summary>
		/// Stays -1 until EnsureUniqueName assigns the display ordinal; ReadText uses it to index
		/// the item's FieldErrors list.
		/// </summary>
		protected int ordinal = -1;
		
		protected C1.Data.SchemaObjects.Field entityField;
		protected string rawName = "";
		protected Type valueType;
		protected DataField fieldWrapper;
		
		protected ArrayList observers = new ArrayList();
		
		protected FieldCalculator calculator;
		protected ConstraintCheckCollection constraintChecker;
		
		/// <summary>
		/// Also binds the field to its rowset. ReadText, InitializeRules and the ShouldConvert
		/// properties all dereference ownerRowset, so they need this call to have run first.
		/// </summary>
		internal void EnsureUniqueName(InternalRowset intRowset, int displayOrdinal)
		{
			this.ownerRowset = intRowset;
			this.ordinal = displayOrdinal;
			
			// Resolve name conflicts
			string oldName = rawName;
			int counter = 1;
			// Compares invariant upper-case names against every other field in the rowset. On a
			// clash, the suffix is appended to the original name rather than to the last
			// candidate, and the scan restarts. Example: "Price" clashing with "PRICE" becomes
			// "Price_1"; if "price_1" also exists, the next pass yields "Price_2".
			while (true)
			{
				string upperName = rawName.ToUpper(CultureInfo.InvariantCulture);
				bool changed = false;
				foreach (FieldBase intField in intRowset.Fields)
				{
					if (intField == this)
					{
						continue;
					}
					if (upperName == intField.FieldName.ToUpper(CultureInfo.InvariantCulture))
					{
						rawName = oldName + "_" + counter.ToString(CultureInfo.InvariantCulture);
						changed = true;
						break;
					}
				}
				if (!changed)
				{
					break;
				}
				counter++;
			}
		}
		
		/// <summary>
		/// Observers are kept unique so LoadRow and IsRowValid run once per observer.
		/// </summary>
		internal void AddObserver(IRowCollection observer)
		{
			if (observers.IndexOf(observer) < 0)
			{
				observers.Add(observer);
			}
		}
		
		internal object GetValue(int pos)
		{
			// Shortcut that reads the current value without requesting a stored row version, with
			// validation and null-to-empty conversion turned on.
			return GetValueAt(pos, false, DataRowVersionEnum.Current, true, true);
		}

		internal abstract object GetValue(DataItem item, 
			bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue);
		
		internal abstract object GetValueAt(int rowPos, 
			bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue);
		
		internal virtual void NotifyRowRemoved(int pos)
		{
			// Every observer reloads the position first; only then does ValidateRow ask them, in
			// the same order, whether the row is valid.
			foreach (IRowCollection observer in observers)
			{
				observer.LoadRow(pos);
			}
			ValidateRow(pos);
		}
		
		internal string ReadText(DataItem item)
		{
			ownerRowset.Session.BeginChangeNotificationSuppression();
			try
			{
				ArrayList oldDataArray = item.FieldErrors;
				// Returns "" when the item has no error list, the list is too short for this
				// field's ordinal, or the slot is null. Otherwise it returns that slot's
				// ToString().
				if (oldDataArray == null || ordinal >= oldDataArray.Count || oldDataArray[ordinal] == null)
				{
					return "";
				}
				return oldDataArray[ordinal].ToString();
			}
			finally
			{
				ownerRowset.Session.EndChangeNotificationSuppression();
			}
		}
		
		internal abstract bool HasRowVersion(int pos, DataRowVersionEnum version);
		
		internal abstract void SetValueAt(int pos, object value, InternalRowset rowset, DataItem item, FieldBase field, bool strict);
		
		internal abstract void SetRawValue(DataItem item, object value);
		
		internal abstract string GetRowText(DataItem item);
		
		/// <summary>
		/// Stops at the first observer whose IsRowValid returns true; later observers are not
		/// consulted.
		/// </summary>
		internal void ValidateRow(int pos)
		{
			foreach (IRowCollection observer in observers)
			{
				if (observer.IsRowValid(pos))
				{
					return;
				}
			}
		}
		
		internal void InitializeRules()
		{
			// Rules are built only when a dataset exists and is not running at the server.
			// Otherwise calculator and constraintChecker stay null and ApplyRules does nothing.
			if (ownerRowset.Session.DataSet != null && ownerRowset.Session.DataSet.IsNotRunningAtServer)
			{
				if (entityField.Calculations != null && entityField.Calculations.Count != 0)
				{
					calculator = new FieldCalculator(this);
					foreach (FieldCalculationInfo calculationInfo in entityField.Calculations)
					{
						calculator.AddCalculation(calculationInfo);
					}
					// Rebuild runs once, after every calculation from the schema field has been
					// added.
					calculator.Rebuild();
				}
				if (entityField.Constraints != null && entityField.Constraints.Count != 0)
				{
					constraintChecker = new ConstraintCheckCollection(ownerRowset, this, true);
					foreach (ConstraintInfo constraintInfo in entityField.Constraints)
					{
						constraintChecker.AddConstraint(constraintInfo);
					}
					constraintChecker.Rebuild();
				}
			}
		}
		
		internal void ApplyRules()
		{
			if (calculator != null)
			{
				calculator.PrepareAll();
			}
			if (constraintChecker != null)
			{
				constraintChecker.ResetChecks();
			}
		}
		
		protected void CheckWritable(DataItem item, object value)
		{
			// The null check runs before the read-only check, so a null written to a read-only,
			// non-nullable field reports the null error.
			if (ValueConverter.IsNullOrEmpty(value) && !AllowsDbNull)
			{
				string message = string.Format(CultureInfo.CurrentUICulture, DataObjectsResources.FieldNullOrEmptyFormat, FieldName);
				throw new InvalidDataOperationException(message, item.Rowset.UserRowsetObj, DataFieldObject, item.UserRow);
			}
			if (IsReadOnly)
			{
				throw new DisabledOperationException(item.Rowset.UserRowsetObj, DataFieldObject, OperationEnum.Modify);
			}
		}
		
		internal C1.Data.SchemaObjects.Field EntityField
		{
			get { return entityField; }
		}
		
		internal string FieldName
		{
			get { return rawName; }
		}
		
		internal Type FieldType
		{
			get { return valueType; }
		}
		
		internal int FieldOrdinal
		{
			get { return ordinal; }
		}
		
		
		internal InternalRowset OwnerRowset
		{
			get { return ownerRowset; }
		}
		
		// used in wrapper fields
		internal virtual InternalRowset TargetRowset
		{
			// A plain field resolves to its own rowset; ReferencedField overrides this to follow
			// its target chain.
			get	{ return ownerRowset; }
		}
		
		// used in wrapper fields
		internal virtual FieldBase TargetField
		{
			// Returns itself here; ReferencedField overrides it to return the end of its reference
			// chain.
			get { return this; }
		}
		
		internal bool IsReadOnly
		{
			get { return entityField.EffectiveReadOnly; }
		}
		
		internal bool IsReadOnlyUnlessNew
		{
			get { return entityField.EffectiveReadOnlyUnlessNew; }
		}
		
		internal bool IsUserReadOnly
		{
			get
			{
				// True when the field's own flag is set, or when the rowset's table schema is
				// reachable and its flag is set.
				bool result = entityField.EffectiveUserReadOnly;
				if (ownerRowset != null && ownerRowset.UserRowsetObj != null && ownerRowset.UserRowsetObj.SchemaTable != null)
				{
					result = result || ownerRowset.UserRowsetObj.SchemaTable.EffectiveUserReadOnly;
				}
				return result;
			}
		}
		
		internal bool IgnoresUpdate
		{
			get
			{
				// Any field that is not a DbTableField counts as ignoring updates.
				DbTableField f = entityField as DbTableField;
				return f == null || f.UpdateIgnore;
			}
		}

		internal bool AllowsDbNull
		{
			get { return entityField.EffectiveAllowDbNull; }
		}
		
		internal bool IsUnique
		{
			get { return entityField.Unique; }
		}
		
		internal DataField DataFieldObject
		{
			get { return fieldWrapper; }
		}
		
		internal C1DataTable UserTable
		{
			get { return ownerRowset.UserRowsetObj; }
		}
		
		// internal calculations
		
		internal FieldCalculator Calculator
		{
			get { return calculator; }
		}
		
		internal ConstraintCheckCollection ConstraintRules
		{
			get { return constraintChecker; }
		}
		
		internal IList Observers
		{
			get { return observers; }
		}
		
		internal bool ShouldConvertNullToEmpty
		{
			get
			{
				YesNoDefaultEnum convertNullToEmpty = entityField.ConvertNullToEmpty;
				switch (convertNullToEmpty)
				{
				case YesNoDefaultEnum.Yes:
					return true;
				case YesNoDefaultEnum.No:
					return false;
				case YesNoDefaultEnum.Default:
					// Default defers to the dataset diagram's field defaults. Without a dataset or
					// diagram, and for any unlisted enum value, the result is false.
					if (ownerRowset.Session.DataSet == null ||
						ownerRowset.Session.DataSet.Diagram == null)
					{
						return false;
					}
					return ((DataSetDef)ownerRowset.Session.DataSet.Diagram).FieldDefaults.ConvertNullToEmpty;
				}
				return false;
			}
		}
		
		internal bool ShouldConvertEmptyToNull
		{
			get
			{
				YesNoDefaultEnum convertEmptyToNull = entityField.ConvertEmptyToNull;
				switch (convertEmptyToNull)
				{
				case YesNoDefaultEnum.Yes:
					return true;
				case YesNoDefaultEnum.No:
					return false;
				// Resolved the same way as ShouldConvertNullToEmpty, but from the
				// ConvertEmptyToNull setting.
				case YesNoDefaultEnum.Default:
					if (ownerRowset.Session.DataSet == null ||
						ownerRowset.Session.DataSet.Diagram == null)
					{
						return false;
					}
					return ((DataSetDef)ownerRowset.Session.DataSet.Diagram).FieldDefaults.ConvertEmptyToNull;
				default:
					return false;
				}
			}
		}
	}
}
