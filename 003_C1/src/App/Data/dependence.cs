/*
 * Computes field values from parsed expressions over a hierarchy of in-memory rowsets.
 * FieldCalculator holds FieldCalculationInfo records, and Rebuild turns each one into an
 * EventFiringFieldCalculation; all of these share one RowDependencyTracker and one result field.
 * Prepare compiles AggregateEvaluators. Each evaluator binds every ExpressionTerm to a field
 * through a FieldReferenceNode, and the referenced fields' rowsets are registered with the
 * tracker. On each row, every node stores its term's Value, taken from the row's own cell, an
 * ancestor cell, or an aggregate over descendant rows built with ExpressionValue arithmetic. The
 * expression tree is then evaluated and the result is written to the result field. Rebuild must
 * run before PrepareAll, since PrepareAll only walks the calculations Rebuild created.
 */
using System;
using System.Collections;
using System.Xml;
using System.Runtime.CompilerServices;

#region ** class ExpressionVariable

namespace App.Data
{
	/// <summary>
	/// Holds one variable found when an expression is parsed: the field it names, how many parent
	/// or child relation steps lead to that field, the names of those relations, and the
	/// aggregation or row-version kind. FieldReferenceNode resolves the field and replaces
	/// ValueType with the aggregate's result type. On every evaluation it stores the current value
	/// in Value on this same object, which ExpressionTree.Terms lists.
	/// </summary>
	internal class ExpressionTerm
	{
		protected ExpressionBase ExpressionTree;
		protected string NameText = "";
		protected string FieldNameText = "";
		protected Type ResultType;
		protected int ChildDepthCount;
		protected int ParentDepthCount;
		protected string[] RelationNameList;
		protected DataTypeCode AggregationKind;
		protected object ValueStore;

		#region ** constructor
		internal ExpressionTerm(ExpressionBase exp, string name, string fieldName, Type type, int childDepth, int parentDepth, string[] relationNames, DataTypeCode aggregation)
		{
			this.ExpressionTree = exp;
			this.NameText = name;
			this.FieldNameText = fieldName;
			this.ResultType = type;
			this.ChildDepthCount = childDepth;
			this.ParentDepthCount = parentDepth;
			if (relationNames != null)
			{
				// The names are copied, so later changes to the caller's array do not reach this
				// term; a null array leaves RelationNameList null.
				this.RelationNameList = new String[relationNames.Length];
				Array.Copy(relationNames, this.RelationNameList, relationNames.Length);
			}
			this.AggregationKind = aggregation;
		}
		#endregion ** constructor

		#region ** public operation
		internal ExpressionBase Expression
		{
			get
			{
				return this.ExpressionTree;
			}
		}
		internal string Name
		{
			get
			{
				return this.NameText;
			}
		}
		internal string FieldName
		{
			get
			{
				return this.FieldNameText;
			}
		}
		/// <summary>
		/// Set by FieldReferenceNode to the type the aggregation produces, e.g. Int32 for Count
		/// whatever the field's own type is.
		/// </summary>
		internal Type ValueType
		{
			get
			{
				return this.ResultType;
			}
			set
			{
				this.ResultType = value;
			}
		}
		internal int ChildDepth
		{
			get
			{
				return this.ChildDepthCount;
			}
		}
		internal int ParentDepth
		{
			get
			{
				return this.ParentDepthCount;
			}
		}
		internal string[] RelationNames
		{
			get
			{
				return this.RelationNameList;
			}
		}
		internal DataTypeCode Aggregation
		{
			get
			{
				return this.AggregationKind;
			}
		}
		/// <summary>
		/// Overwritten by each node evaluation, so it holds the value for the row evaluated last,
		/// not a value per row.
		/// </summary>
		internal object Value
		{
			get
			{
				return this.ValueStore;
			}
			set
			{
				this.ValueStore = value;
			}
		}
		#endregion ** public operation
	}

	/// <summary>
	/// This class uses for storing information corresponding a field of rowset.
	/// </summary>
	internal class AggregateTerm : ExpressionTerm
	{
		protected int IndexStore;

		#region ** constructor
		internal AggregateTerm(DataExpression exp, string name, string fieldName, Type type, int childDepth, int parentDepth, string[] relationNames, DataTypeCode aggregation)
			: base(exp, name, fieldName, type, childDepth, parentDepth, relationNames, aggregation) { }
		#endregion ** constructor

		#region ** public operation
		/// <summary>
		/// Stored and returned as set; this class gives it no further meaning.
		/// </summary>
		internal int Index
		{
			get
			{
				return this.IndexStore;
			}
			set
			{
				this.IndexStore = value;
			}
		}
		#endregion ** public operation
	}
}
#endregion ** class ExpressionVariable

#region ** class ResultEvaluator

namespace App.Data
{
	/// <summary>
	/// This class uses for computing the value of expression object.
	/// </summary>
	internal class AggregateEvaluator
	{
		protected ExpressionBase ExpressionTree;

		protected InternalRowset SourceRowset;

		/// <summary>
		/// One node per term of ExpressionTree, in Terms order, added by Compile.
		/// </summary>
		protected ExpressionNodeCollection Nodes = new ExpressionNodeCollection();
		private bool isCompiled;

		#region ** constructor
		internal AggregateEvaluator(ExpressionBase expression, InternalRowset rowset)
		{
			this.ExpressionTree = expression;
			this.SourceRowset = rowset;
		}
		#endregion ** constructor

		#region ** public operation
		internal void Compile()
		{
			// The tree is parsed first because the terms to bind only exist afterwards; the first
			// term whose field cannot be resolved stops compilation with an ExpressionException
			// naming that term, before BuildTable runs and before isCompiled is set.
			ExpressionTree.Parse();
			foreach (ExpressionTerm _exVar in ExpressionTree.Terms)
			{
				FieldReferenceNode _evVar = new FieldReferenceNode(_exVar, SourceRowset);
				if (!_evVar.IsValid)
				{
					throw new ExpressionException(DataObjectsResources.InvalidVariableMessage + _evVar.ErrorName, SourceRowset.UserRowsetObj);
				}
				Nodes.AddNode(_evVar);
			}

			ExpressionTree.BuildTable();
			isCompiled = true;
		}

		internal object Evaluate(int row)
		{
			// Compiles lazily on first use.
			if (false == isCompiled)
			{
				this.Compile();
			}

			// Culture and case sensitivity are copied from the rowset on every call, so a change
			// to the rowset's settings takes effect at the next evaluation.
			ExpressionTree.Culture = SourceRowset.Locale;
			ExpressionTree.CaseSensitiveOption = SourceRowset.CaseSensitive;

			// Each node writes into a term object taken from ExpressionTree.Terms, so every term
			// holds its value for this row before the tree itself is evaluated.
			foreach (ExpressionNode _exVar in Nodes)
			{
				_exVar.Evaluate(row);
			}

			return ExpressionTree.Evaluate();
		}

		internal bool EvaluateBool(int row)
		{
			object ret = this.Evaluate(row);
			// A null result counts as false; any other result that is not a bool fails the cast.
			if (ret == System.Convert.DBNull)
			{
				return false;
			}
			return (bool)ret;
		}

		/// <summary>
		/// Computes the expression with each term aggregated over all rows of its rowset instead of
		/// read from one row; filter, when given, drops rows whose condition is false or null.
		/// </summary>
		internal object EvaluateRelated(AggregateEvaluator filter)
		{
			if (false == isCompiled)
			{
				this.Compile();
			}

			foreach (ExpressionNode _exVar in Nodes)
			{
				_exVar.EvaluateRelated(filter);
			}

			return ExpressionTree.Evaluate();
		}
		#endregion ** public operation

		#region ** property
		internal ExpressionNodeCollection NodeList
		{
			get
			{
				return this.Nodes;
			}
		}

		internal InternalRowset Rowset
		{
			get
			{
				return SourceRowset;
			}
		}

		internal string ExpressionText
		{
			get
			{
				return ExpressionTree.Text;
			}
		}
		#endregion ** property
	}
}
#endregion ** class ResultEvaluator

#region ** class ExpressionVariableCollection

namespace App.Data
{
	/// <summary>
	/// This collection uses for storing all the information of variablers in an expression.
	/// </summary>
	internal class ExpressionNodeCollection : CollectionBase
	{
		internal void AddNode(ExpressionNode node)
		{
			List.Add(node);
		}

	}
}
#endregion ** class ExpressionVariableCollection

#region ** class ExpressionVariableEvaluator

namespace App.Data
{
	/// <summary>
	/// This class uses for computing the value of an expression variable.
	/// </summary>
	internal abstract class ExpressionNode
	{
		protected ExpressionTerm Variable;
		protected InternalRowset Rowset;
		/// <summary>
		/// Starts as the evaluator's rowset; FieldReferenceNode moves it along the term's relations
		/// to the rowset that owns the field, while Rowset keeps the starting rowset whose row
		/// numbers callers pass in.
		/// </summary>
		protected InternalRowset CurrentRowset;
		/// <summary>
		/// Stays false unless the subclass resolves its field; AggregateEvaluator.Compile throws
		/// for any node left invalid.
		/// </summary>
		protected bool Valid;

		#region ** constructor
		internal ExpressionNode(ExpressionTerm expVar, InternalRowset rowset)
		{
			this.Variable = expVar;
			this.Rowset = rowset;
			this.CurrentRowset = rowset;
		}
		#endregion ** constructor

		#region ** public operation
		internal abstract void Evaluate(int row);
		internal abstract void EvaluateRelated(AggregateEvaluator filter);
		#endregion ** public operation

		#region ** property
		internal bool IsValid
		{
			get
			{
				return this.Valid;
			}
		}

		internal string ErrorName
		{
			get
			{
				return this.Variable.Name;
			}
		}
		#endregion ** property
	}
	
	/// <summary>
	/// This class uses for computing the value of an expression variable referring to a field of rowset.
	/// </summary>
	internal class FieldReferenceNode : ExpressionNode
	{
		protected FieldBase BoundField;

		#region ** constructor
		internal FieldReferenceNode(ExpressionTerm expVar, InternalRowset rowset)
			: base(expVar, rowset)
		{
			// Resolution walks ParentDepth parent relations and then ChildDepth child relations,
			// both reading names from index 0 of RelationNames. If any step yields null, or the
			// final rowset lacks the field, the node stays invalid and BoundField stays null.
			Valid = false;
			int parentDepth = Variable.ParentDepth;

			int childDepth = Variable.ChildDepth;

			for (int j = 0; CurrentRowset != null && j < parentDepth; j++)
			{
				CurrentRowset = CurrentRowset.GetParentRowset(GetRelationName(j));
			}

			for (int k = 0; CurrentRowset != null && k < childDepth; k++)
			{
				CurrentRowset = CurrentRowset.GetChildRowset(GetRelationName(k));
			}

			if (CurrentRowset != null)
			{
				//if the expression reference a field of the builder's rowset
				if (CurrentRowset.Fields.IndexOfField(Variable.FieldName) != -1)
				{
					BoundField = CurrentRowset.Fields[Variable.FieldName];
					// The term's type becomes the type the aggregation produces rather than the
					// raw field type, and ExpressionValue accumulators are later built with it.
					Variable.ValueType = ExpressionValue.GetResultType(Variable.Aggregation, BoundField.FieldType, Variable.Expression);
					Valid = true;
				}
			}
		}
		#endregion ** constructor

		#region ** public operation
		internal override void Evaluate(int row)
		{
			// A parent step count reads one ancestor cell, a child step count aggregates
			// descendant rows, and otherwise the row's own cell is read, possibly from a given row
			// version or from a pending change.
			if (Variable.ParentDepth != 0) //relative expression variable
			{
				InternalRowset rowset = this.Rowset;
				int parentRow = row;

				// Row number and rowset advance together, one relation at a time, so after two
				// steps parentRow is the grandparent's row in the grandparent rowset, the rowset
				// BoundField was bound in.
				for (int k = 0; rowset != null && k < Variable.ParentDepth; k++)
				{
					string relationName = this.GetRelationName(k);
					parentRow = rowset.GetParentRow(relationName, parentRow);
					rowset = rowset.GetParentRowset(relationName);
				}
				// A row with no parent at some step ends as -1 here and stops evaluation with an
				// exception naming the field.
				if (parentRow == -1)
				{
					throw new ExpressionException(DataObjectsResources.InvalidParentRowMessage + ": " + BoundField.FieldName, CurrentRowset.UserRowsetObj);
				}
				Variable.Value = BoundField.GetValue(parentRow);
				return;
			}
			if (Variable.ChildDepth != 0) //aggregate expression variable
			{
				// The accumulator starts as a typed null of the term's aggregate type;
				// ComputeAggregate fills it from the child rows of this row.
				ExpressionValue aggregate = new ExpressionValue(null, Variable.ValueType, Variable.Expression);
				ComputeAggregate(row, aggregate, null);
				Variable.Value = aggregate.Value;
				return;
			}
			switch (Variable.Aggregation)
			{
				case DataTypeCode.Current:
					if (false == BoundField.HasRowVersion(row, DataRowVersionEnum.Current))
					{
						Variable.Value = System.Convert.DBNull;
					}
					Variable.Value = BoundField.GetValueAt(row, true, DataRowVersionEnum.Current, true, true);
					return;
				case DataTypeCode.Original:
				{
					if (false == BoundField.HasRowVersion(row, DataRowVersionEnum.Original))
					{
						Variable.Value = System.Convert.DBNull;
					}
					Variable.Value = BoundField.GetValueAt(row, true, DataRowVersionEnum.Original, false, true);
					return;
				}
				default:
				{
					bool isOutSideValue = false;

					Variable.Value = System.Convert.DBNull;

					// For BeforeChange, or when the expression is suppressed, a value pending in the
					// change context for the same target field takes precedence over the stored
					// one. BeforeChange takes the action's CurrentValue; otherwise the action's
					// ProposedValue is used.
					if (Variable.Aggregation == DataTypeCode.BeforeChange || Variable.Expression.IsSuppressed)
					{
						// Change levels are walked from the session's current level back through
						// PreviousLevel.
						ChangeContext rw = CurrentRowset.Session.GetCurrentSession();
						if (rw != null)
						{
							// The loop does not stop at a match, so when several levels hold an
							// action for this field, the one reached last, on the oldest level,
							// supplies the value.
							for (ChangeLevel instance = rw.CurrentLevel; instance != null; instance = instance.PreviousLevel)
							{
								FieldValueAction bvi = instance.CurrentItem.Owner as FieldValueAction;
								if (bvi != null && bvi.FieldColumn.TargetField == BoundField.TargetField)
								{
									if (Variable.Aggregation == DataTypeCode.BeforeChange)
									{
										Variable.Value = bvi.CurrentValue;
									}
									else
									{
										Variable.Value = bvi.ProposedValue;
									}
									isOutSideValue = true;
								}
							}
						}
					}

					// With no session or no matching action, the stored value of the row is used,
					// as in a plain read.
					if (false == isOutSideValue)
					{
						Variable.Value = BoundField.GetValue(row);
					}
					return;
				}
			}
		}

		//for calculation custom expression
		internal override void EvaluateRelated(AggregateEvaluator filter)
		{
			// Passing row -1 makes AggregateLevel sweep every row of Rowset, applying filter to
			// each.
			ExpressionValue _exValue = new ExpressionValue(null, Variable.ValueType, Variable.Expression);
			ComputeAggregate(-1, _exValue, filter);
			Variable.Value = _exValue.Value;
		}

		/// <summary>
		/// Get the proper name of a direct or indirect parent relation .
		/// </summary>
		/// <param name="index">index of relation name from relative relation name arrary.</param>
		/// <returns>a string value of relation name.</returns>
		private string GetRelationName(int index)
		{
			// Past the end of RelationNames an empty string is returned instead of an index error.
			if (index < Variable.RelationNames.Length)
			{
				return Variable.RelationNames[index];
			}
			return "";
		}

		/// <summary>
		/// Compute aggregating functionb by field values.
		/// </summary>
		private void ComputeAggregate(int row, ExpressionValue result, AggregateEvaluator filter)
		{
			// Runs separate passes over the same rows: a Count pass for Avg, Var and StDev, a Sum
			// pass for Var and StDev, then the main pass with the term's own kind. It finishes
			// with division, a zero default, the variance formula or a square root, as the kind
			// requires.
			ExpressionValue count = null;
			ExpressionValue sum = null;
			switch(Variable.Aggregation)
			{
				case DataTypeCode.Avg:
				case DataTypeCode.Var:
				case DataTypeCode.StDev:
					// Counting uses Count, which skips null values, so the divisor for the
					// average and variance matches the number of values actually added.
					count = new ExpressionValue(null, typeof(long), Variable.Expression);
					this.AggregateLevel(0, this.Rowset, row, count, DataTypeCode.Count, filter);
					break;
				default:
					break;
			}
			
			switch(Variable.Aggregation)
			{
				case DataTypeCode.Var:
				case DataTypeCode.StDev:
					sum = new ExpressionValue(null, Variable.ValueType, Variable.Expression);
					this.AggregateLevel(0, this.Rowset, row, sum, DataTypeCode.Sum, filter);
					break;
				default:
					break;
			}

			// The main pass: Avg sums here, Var and StDev sum squares, and every other kind is
			// applied directly.
			this.AggregateRows(0, this.Rowset, row, result, filter);

			switch(Variable.Aggregation)
			{
				case DataTypeCode.Avg:
					// Avg divides the sum by the count, e.g. values 2 and 4 give 6 / 2 = 3; with
					// no values the sum stays null and so does the average.
					if (result.Value != System.Convert.DBNull)	//try to reslove Zero division
					{
						result.DivideValue(count);
					}
					break;
				default:
					break;
			}

			switch (Variable.Aggregation)
			{
				case DataTypeCode.Sum:
				case DataTypeCode.Count:
				{
					// Sum and Count over no qualifying rows yield 0 rather than null.
					if (System.Convert.DBNull == result.Value)
					{
							result.CopyFrom(new ExpressionValue(0,Variable.Expression));
					}
					//if empty, we get a zero.
					break;
				}
			default:
				break;
			}

			// Var turns the sum of squares into the sample variance (sumSq - sum*sum/count) /
			// (count - 1); for values 1, 2 and 3: count 3, sum 6, sumSq 14, so (14 - 36/3) / 2 =
			// 1.
			switch (Variable.Aggregation)
			{
				case DataTypeCode.Var:
				case DataTypeCode.StDev:
					result.AccumulateVariance(count,sum);
					break;

				default:
					break;
			}

			switch (Variable.Aggregation)
			{
				// StDev takes the square root of that variance, so it yields the deviation: 1
				// for the values above.
				case DataTypeCode.StDev:
					result.CalculateSquareRoot();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Runs the main pass with the term's own aggregation kind.
		/// </summary>
		private void AggregateRows(int level, InternalRowset rowset, int row, ExpressionValue result, AggregateEvaluator filter)
		{
			AggregateLevel(level, rowset, row, result, Variable.Aggregation, filter);
			return;
		}

		/// <summary>
		/// Compute the result of aggregating function of a relative row set sorted in hiarachy.
		/// </summary>
		private void AggregateLevel(int level, InternalRowset rowset, int row, ExpressionValue result, DataTypeCode kind, AggregateEvaluator filter)
		{
			// Row -1 means no starting row: every row of Rowset is visited at level 0. Terms with
			// child steps are rejected in this mode.
			if (true == (row == -1))
			{
				if (Variable.ChildDepth != 0)
				{
					throw new ExpressionException(DataObjectsResources.ChildQualifierAggregateMessage + Variable.Name, Rowset.UserRowsetObj);
				}
				int ct = Rowset.Rows.Count;
				// An empty rowset leaves result untouched, so it stays null.
				if (ct == 0)
				{
					return;
				}
				for (int r = 0; r < ct; r++)
				{
					AggregateLevel(0, Rowset, r, result, kind, filter);
				}
				return;
			}
			// Descends one child relation per level, named by RelationNames[level], until level
			// equals ChildDepth; e.g. with ChildDepth 2 and names [A, B], the child rows through A
			// are visited, then their children through B, and only those grandchild rows
			// contribute values.
			if (level != Variable.ChildDepth)
			{
				string name = GetRelationName(level);
				InternalRowset inRs = rowset.GetChildRowset(name);
				int[] indexes = rowset.GetChildRows(name, row);
				for (int r = 0; indexes != null && r < indexes.Length; r++)
				{
					AggregateLevel(level + 1, inRs, indexes[r], result, kind, filter);
				}
				return;
			}

			// The filter applies only when it was built over the rowset that owns the bound field;
			// rows whose condition is false or null are skipped.
			if (filter != null)
			{
				if (filter.Rowset == BoundField.OwnerRowset)
				{
					if (false == filter.EvaluateBool(row))
					{
						return;
					}
				}
			}
			object obVal = BoundField.GetValue(row);

			// Every kind except None skips null and DBNull values. None copies each value,
			// so the last row visited wins.
			if ((obVal == null || obVal == System.Convert.DBNull) && kind != DataTypeCode.None)
			{
				return;
			}

			// The value is normalised by SetValue, so an Int32 cell becomes Int64 and a Single
			// becomes Double before it is combined.
			ExpressionValue exValue = new ExpressionValue(obVal, Variable.Expression);

			DataTypeCode _obj = kind;

			switch (_obj)
			{
				case DataTypeCode.None:
					result.CopyFrom(exValue);
					return;
				case DataTypeCode.Count:
					result.Increment();
					return;
				case DataTypeCode.Sum:
				case DataTypeCode.Avg:
					result.AddValue(exValue);
					return;
				case DataTypeCode.Max:
				case DataTypeCode.Min:
					// The first non-null value seeds Max and Min; a later value replaces it when
					// CompareValue finds it larger for Max or smaller for Min.
					if (result.Value == System.Convert.DBNull)
					{
						result.CopyFrom(exValue);
						return;
					}
					int j = result.CompareValue(exValue);
					if ((_obj == DataTypeCode.Max && j < 0) || (_obj == DataTypeCode.Min && j > 0))
					{
						result.CopyFrom(exValue);
					}
					return;

				case DataTypeCode.Var:
				case DataTypeCode.StDev:
					// Var and StDev accumulate squares here; the count and sum they also need come
					// from the earlier passes.
					result.AddSquare(exValue);
					return;
			}
		}
		#endregion ** public operation
		
		#region ** property
		internal FieldBase Field
		{
			get
			{
				return this.BoundField;
			}
		}
		#endregion ** property
	}

	/// <summary>
	/// This class uses for storing and computing a calue of an expression computing automivcally.
	/// </summary>
	internal class ExpressionValue
	{
		private Type valueType;
		private ExpressionBase expression;
		/// <summary>
		/// The kind flags are set by Assign and tested in a fixed order by the arithmetic methods;
		/// every integral type, Boolean and Char included, is held as Int64, and Single as Double.
		/// </summary>
		private bool isInteger;
		private bool isDateTime;
		private bool isDecimal;
		private bool isDouble;
		private bool isString;
		private bool isTimeSpan;
		private object value;
		private static System.Collections.Hashtable typeTable;

		/// <summary>
		/// With val null this builds a typed null: value is DBNull, but valueType and the kind
		/// flags are already set, which the aggregate accumulators rely on.
		/// </summary>
		internal ExpressionValue(object val, Type type, ExpressionBase exp)	//constructor with value && Type
		{
			this.expression = exp;
			this.Assign(val, type);
		}

		/// <summary>
		/// Takes its type from val, so val must not be null.
		/// </summary>
		internal ExpressionValue(object val, ExpressionBase exp)	//constructor with value
		{
			this.expression = exp; 
			this.SetValue(val);
		}

		#region ** public method

		internal void SetValue(object newValue)	//compute with value
		{
			this.Assign(newValue, newValue.GetType());
		}

		internal void Assign(object newValue, Type type)	//compute with value && type
		{
			// The type table is built once, on first use, and shared through typeTable by all
			// instances.
			if (null == typeTable)
			{
				System.Collections.Hashtable h = new System.Collections.Hashtable(36, .5f);
				h.Add("System.DBNull", 0);
				h.Add("System.Boolean", 1);
				h.Add("System.Byte", 2);
				h.Add("System.Char", 3);
				h.Add("System.Int16", 4);
				h.Add("System.Int32", 5);
				h.Add("System.Int64", 6);
				h.Add("System.SByte", 7);
				h.Add("System.UInt16", 8);
				h.Add("System.UInt32", 9);
				h.Add("System.UInt64", 10);
				h.Add("System.TimeSpan", 11);

				h.Add("System.DateTime", 12);
				h.Add("System.Decimal", 13);
				h.Add("System.Double", 14);
				h.Add("System.Single", 15);
				h.Add("System.String", 16);
				typeTable = h;
			}

			// Null is stored as DBNull, the one null marker every method tests for.
			this.value = ((newValue == null) ? System.Convert.DBNull : newValue);

			// Conversion happens only when the type changes; a value passed with the type already
			// held is stored as is, e.g. Assign(1, valueType) on an Int64 accumulator keeps a
			// boxed Int32 1, which later arithmetic converts.
			if (this.valueType != type)
			{
				string index = type.FullName;
				object o = index;
				if (index != null)
				{
					if ((o = typeTable[o]) != null)
					{
						// The table entry picks the normalised type; a type missing from the
						// table, or one without a full name, reaches the exception below.
						switch ((int)o)
						{
							// DBNull as a type leaves valueType and the flags unchanged.
							case 0:
								this.value = System.Convert.DBNull;
								return;

							case 1:
							case 2:
							case 3:
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							case 10:
								this.valueType = typeof(Int64);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									this.value = System.Convert.ToInt64(this.value, this.expression.Culture);
								}
								this.isInteger = true;
								return;

							case 11:
								this.valueType = typeof(System.TimeSpan);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									// An Int64 is taken as a tick count; any other value is parsed
									// from its string form.
									if (this.value.GetType() == typeof(System.Int64))
									{
										this.value = System.TimeSpan.FromTicks((System.Int64)this.value);
									}
									else
									{
										this.value = System.TimeSpan.Parse(this.value.ToString());
									}
								}
								this.isTimeSpan = true;
								return;

							case 12:
								this.valueType = typeof(System.DateTime);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									this.value = System.Convert.ToDateTime(this.value, this.expression.Culture);
								}
								this.isDateTime = true;
								return;

							case 13:
								this.valueType = typeof(System.Decimal);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									this.value = System.Convert.ToDecimal(this.value, this.expression.Culture);
								}
								this.isDecimal = true;
								return;

							case 14:
							case 15:
								this.valueType = typeof(Double);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									this.value = System.Convert.ToDouble(this.value, this.expression.Culture);
								}
								this.isDouble = true;
								return;

							case 16:
								this.valueType = typeof(String);
								if (newValue != null && this.value.GetType() != this.valueType)
								{
									this.value = System.Convert.ToString(this.value, this.expression.Culture);
								}
								this.isString = true;
								return;
						}
					}
				}
				throw new ExpressionException(DataObjectsResources.AggregationTypeNotSupportedMessage + type.FullName);
			}
		}
		
		/// <summary>
		/// Gives the type an aggregate produces: for Sum, the normalised field type (Int32 gives
		/// Int64); for Var and StDev, Decimal for integer, decimal and TimeSpan fields and Double
		/// otherwise; for Count, Int32; for every other kind, the field type. For Sum, Var and
		/// StDev, a field type missing from the type table throws when the probe is built.
		/// </summary>
		internal static Type GetResultType(DataTypeCode aggregation, Type fieldType, ExpressionBase exp)
		{
			ExpressionValue probe;
			switch (aggregation)
			{
				case DataTypeCode.Sum:
				case DataTypeCode.Var:
				case DataTypeCode.StDev:
					probe = new ExpressionValue(null, fieldType, exp);
					if (aggregation == DataTypeCode.Var || aggregation == DataTypeCode.StDev)
					{
						if (probe.isInteger || probe.isDecimal || probe.isTimeSpan)
						{
							return typeof(System.Decimal);
						}
						return typeof(Double);
					}
					return probe.valueType;

				case DataTypeCode.Max:
				case DataTypeCode.Min:
				case DataTypeCode.Avg:
					return fieldType;

				case DataTypeCode.Count:
					return typeof(Int32);

				default:
					return fieldType;
			}
		}

		/// <summary>
		/// A TimeSpan added to an accumulator that is not a TimeSpan counts as its ticks. The first
		/// value into a null accumulator goes through SetValue and brings its own type; later
		/// values are converted to the accumulator's kind, tested in the order integer, decimal,
		/// double, TimeSpan.
		/// </summary>
		internal void AddValue(ExpressionValue other)
		{
			object operand = other.Value;

			if (!this.isTimeSpan && other.isTimeSpan)
			{
				operand = ((System.TimeSpan)operand).Ticks;
			}

			if (this.value == System.Convert.DBNull)
			{
				this.SetValue(operand);
				return;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) + System.Convert.ToInt64(operand, this.expression.Culture);
				return;
			}

			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) + System.Convert.ToDecimal(operand, this.expression.Culture);
				return;
			}
			if (this.isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) + System.Convert.ToDouble(operand, this.expression.Culture);
			}
			else if (isTimeSpan && other.isTimeSpan)
			{
				this.value = ((System.TimeSpan)this.value).Add((System.TimeSpan)operand);
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.AdditionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// A null accumulator starts from 0; operand handling and the order of kinds match
		/// AddValue.
		/// </summary>
		internal void SubtractValue(ExpressionValue other)
		{
			object operand = other.Value;

			if (!this.isTimeSpan && other.isTimeSpan)
			{
				operand = ((System.TimeSpan)operand).Ticks;
			}

			if (this.value == System.Convert.DBNull)
			{
				this.value = 0;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) - System.Convert.ToInt64(operand, this.expression.Culture);
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) - System.Convert.ToDecimal(operand, this.expression.Culture);
				return;
			}

			if (isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) - System.Convert.ToDouble(operand, this.expression.Culture);
			}
			else if (isTimeSpan && other.isTimeSpan)
			{
				this.value = ((System.TimeSpan)this.value).Subtract((System.TimeSpan)operand);
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.SubtractionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Adds the square of other to the running total, e.g. 14 after adding 1, 2 and 3 from
		/// null. A TimeSpan operand is squared as ticks.
		/// </summary>
		internal void AddSquare(ExpressionValue other)
		{
			if (System.Convert.DBNull == this.value)
			{
				this.value = 0;
			}

			object operand = other.Value;

			if (other.isTimeSpan)
			{
				operand = ((System.TimeSpan)operand).Ticks;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) + System.Convert.ToInt64(operand, this.expression.Culture) * System.Convert.ToInt64(operand, this.expression.Culture);
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) + System.Convert.ToDecimal(operand, this.expression.Culture) * System.Convert.ToDecimal(operand, this.expression.Culture);
				return;
			}
			if (this.isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) + System.Convert.ToDouble(operand, this.expression.Culture) * System.Convert.ToDouble(operand, this.expression.Culture);
			}
			else if (isTimeSpan && other.isTimeSpan)
			{
				this.value = ((System.TimeSpan)this.value).Add(
					System.TimeSpan.FromTicks((System.Int64)operand * (System.Int64)operand));
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.AdditionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Adds 1; a null accumulator becomes 1, which is how a Count pass starts.
		/// </summary>
		internal void Increment()
		{
			if (this.value == System.Convert.DBNull)
			{
				this.Assign(1, this.valueType);
				return;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) + 1;
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) + 1;
				return;
			}

			if (isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) + 1;
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.AdditionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Subtracts 1; AccumulateVariance uses it to turn the count n into the divisor n - 1.
		/// </summary>
		internal void Decrement()
		{
			if (this.value == System.Convert.DBNull)
			{
				this.Assign(-1, this.valueType);
				return;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) - 1;
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) - 1;
				return;
			}

			if (isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) - 1;
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.SubtractionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Null in either operand makes the result null. A TimeSpan is multiplied by the operand
		/// taken as a whole number.
		/// </summary>
		internal void MultiplyValue(ExpressionValue other)
		{
			if ((this.value == System.Convert.DBNull) || (other.Value == System.Convert.DBNull))
			{
				this.value = System.Convert.DBNull;
				return;
			}

			object operand = other.Value;

			if (other.isTimeSpan)
			{
				operand = ((System.TimeSpan)operand).Ticks;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) * System.Convert.ToInt64(operand, this.expression.Culture);
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) * System.Convert.ToDecimal(operand, this.expression.Culture);
				return;
			}

			if (isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) * System.Convert.ToDouble(operand, this.expression.Culture);
			}
			else if (isTimeSpan)
			{
				this.value = System.TimeSpan.FromTicks(((System.TimeSpan)this.value).Ticks * 
					System.Convert.ToInt64(operand, this.expression.Culture));
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.MultiplicationTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Null in either operand makes the result null. A TimeSpan is divided as ticks by the
		/// operand taken as a whole number.
		/// </summary>
		internal void DivideValue(ExpressionValue other)
		{
			if ((this.value == System.Convert.DBNull) || (other.Value == System.Convert.DBNull))
			{
				this.value = System.Convert.DBNull;
				return;
			}

			object operand = other.Value;

			if (other.isTimeSpan)
			{
				operand = ((System.TimeSpan)operand).Ticks;
			}

			if (this.isInteger)
			{
				this.value = System.Convert.ToInt64(this.value, this.expression.Culture) / System.Convert.ToInt64(operand, this.expression.Culture);
				return;
			}
			if (this.isDecimal)
			{
				this.value = System.Convert.ToDecimal(this.value, this.expression.Culture) / System.Convert.ToDecimal(operand, this.expression.Culture);
				return;
			}

			if (isDouble)
			{
				this.value = System.Convert.ToDouble(this.value, this.expression.Culture) / System.Convert.ToDouble(operand, this.expression.Culture);
			}
			else if (isTimeSpan)
			{
				this.value = System.TimeSpan.FromTicks(((System.TimeSpan)this.value).Ticks /
					System.Convert.ToInt64(operand, this.expression.Culture));
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.DivisionTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}

		/// <summary>
		/// Returns a negative, zero or positive number; null sorts below every value and equals
		/// null. Non-null values are compared by this side's kind, so the other side must hold a
		/// value that CompareTo accepts, such as the Int64 that SetValue produces for integral
		/// types.
		/// </summary>
		internal int CompareValue(ExpressionValue other)
		{
			if (this.value == System.Convert.DBNull)
			{
				if (other.Value != System.Convert.DBNull)
				{
					return -1;	//null < other
				}
				else
				{
					return 0;	//null == null
				}
			}

			if (other.Value == System.Convert.DBNull)
			{
				if (this.value != System.Convert.DBNull)
				{
					return 1;	//other > null
				}
				else
				{
					return 0;	//null == null
				}
			}

			if (this.isInteger)
			{
				return System.Convert.ToInt64(this.value, this.expression.Culture).CompareTo(other.Value);
			}
			if (this.isDateTime)
			{
				return System.Convert.ToDateTime(this.value, this.expression.Culture).CompareTo(other.Value);
			}
			if (this.isDecimal)
			{
				return System.Convert.ToDecimal(this.value, this.expression.Culture).CompareTo(other.Value);
			}
			if (this.isDouble)
			{
				return System.Convert.ToDouble(this.value, this.expression.Culture).CompareTo(other.Value);
			}
			if (this.isString)
			{
				return System.Convert.ToString(this.value, this.expression.Culture).CompareTo(other.Value);
			}

			if (isTimeSpan && other.isTimeSpan)
			{
				return System.TimeSpan.Compare((System.TimeSpan)this.value, (System.TimeSpan)other.Value);
			}

			throw new ExpressionException(DataObjectsResources.ComparisonTypeNotSupportedMessage + this.value.GetType().FullName);
		}

		/// <summary>
		/// Stores other's value under this accumulator's existing type and flags; Assign converts
		/// nothing here, because the type passed is valueType itself.
		/// </summary>
		internal void CopyFrom(ExpressionValue other)
		{
			this.Assign(other.Value, this.valueType);
		}

		/// <summary>
		/// Expects this to hold the sum of squares; it subtracts sum squared over count and divides
		/// by count - 1, leaving the sample variance. Any null input gives null.
		/// </summary>
		internal void AccumulateVariance(ExpressionValue count, ExpressionValue sum)
		{
			if ((this.value == System.Convert.DBNull) || (count.Value == System.Convert.DBNull) || (sum.Value == System.Convert.DBNull))
			{
				this.value = System.Convert.DBNull;
				return;
			}

			// sum is copied into a value of this accumulator's type, so squaring and dividing
			// happen in that type.
			ExpressionValue v1 = new ExpressionValue(sum.Value, this.valueType, this.expression);

			v1.MultiplyValue(v1);
			v1.DivideValue(count);

			this.SubtractValue(v1);

			ExpressionValue v2 = new ExpressionValue(count.Value, this.expression);
			v2.Decrement();
			this.DivideValue(v2);
		}

		/// <summary>
		/// Roots are taken in double. An integer result is truncated, e.g. variance 2 gives 1, and
		/// a TimeSpan variance gives the root of its ticks, stored as Int64. Null stays null.
		/// </summary>
		internal void CalculateSquareRoot()
		{
			if (System.Convert.DBNull == this.value)
			{
				return;
			}
			if (this.isInteger)
			{
				double number = System.Convert.ToDouble(this.value, this.expression.Culture);
				this.value = ((System.Int64)System.Math.Sqrt(number));
				return;
			}
			if (this.isDecimal)
			{
				double number = System.Convert.ToDouble(this.value, this.expression.Culture);
				this.value = ((Decimal)(double)System.Math.Sqrt(number));
				return;
			}
			if (this.isDouble)
			{
				double number = System.Convert.ToDouble(this.value, this.expression.Culture);
				this.value = (double)System.Math.Sqrt(number);
			}
			else if (this.isTimeSpan)
			{
				this.value = (System.Int64)System.Math.Sqrt(((System.TimeSpan)this.value).Ticks);
			}
			else
			{
				throw new ExpressionException(DataObjectsResources.SquareRootTypeNotSupportedMessage + this.value.GetType().FullName);
			}
		}
		#endregion ** public method

		#region ** public property
		internal object Value
		{
			get
			{
				return this.value;
			}
		}
		#endregion ** public property
	}
}
#endregion ** class ExpressionVariableEvaluator

#region ** class Builder

namespace App.Data
{
	/// <summary>
	/// The class is an abstract class for creating an autocompute field.
	/// </summary>
	internal abstract class DependentExpressionBase : IRowCollection
	{
		/// <summary>
		/// Tracker shared with the owner; the constructor registers this object with it, and
		/// RegisterField adds each source field's rowsets.
		/// </summary>
		protected RowDependencyTracker Dependence;

		#region ** abstract method
		internal abstract void Prepare();
		internal abstract bool IsConditionMet(int row);
		internal abstract bool UpdateResult(int row);
		#endregion ** abstract method

		/// <summary>
		/// Rebuilt by Prepare in subclasses.
		/// </summary>
		protected ArrayList ResultFields = new ArrayList();
		protected ArrayList SourceFields = new ArrayList();

		#region ** constructor 
		/// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="dependence">A dependence caculator.</param>
		internal DependentExpressionBase(RowDependencyTracker dependence)
		{
			// Registration happens at construction, so the tracker knows each instance before
			// Prepare runs.
			this.Dependence = dependence;
			this.Dependence.RegisterConstraint(this);
		}
		#endregion ** constructor 

		#region ** protected method and property
		internal void RegisterField(FieldBase field)
		{
			this.SourceFields.Add(field);
			// Both the owner rowset and the target rowset of each referenced field are registered
			// with the tracker as dependent rowsets.
			this.Dependence.RegisterDependentRowset(field.OwnerRowset);
			this.Dependence.RegisterDependentRowset(field.TargetRowset);
		}
		bool IRowCollection.IsRowValid(int row)
		{
			return this.Dependence.ValidateRow(row);
		}
		bool IRowCollection.IsRowLoaded(int row)
		{
			// A row counts as loaded only when the condition holds and the result was written;
			// with the condition false, UpdateResult is not called and the result field keeps its
			// value.
			if (IsConditionMet(row) && UpdateResult(row))
			{
				return true;
			}
			return false;
		}
		void IRowCollection.LoadRow(int row)
		{
			// Loading a row resets its version in the tracker.
			this.Dependence.ResetRowVersion(row);
		}
		int IRowCollection.GetRowCount()
		{
			// The tracker's TimestampOrdinal serves as the row count.
			return this.Dependence.TimestampOrdinal;
		}

		internal InternalRowset Rowset
		{
			get
			{
				return this.Dependence.DependentRowset;
			}
		}
		#endregion ** protected method and property
	}
}
#endregion ** class Builder

#region ** class SingleValueBuilder

namespace App.Data
{
	/// <summary>
	/// The class createing an autocompute field which get the value based on single cell.
	/// </summary>
	internal class FieldCalculation : DependentExpressionBase
	{
		protected FieldBase ResultField;
		protected AggregateEvaluator ValueEvaluator;
		protected AggregateEvaluator ConditionEvaluator;

		#region ** constructor
		/// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="resultField">A autocompute field can get definitely meanings from autocompute field.</param>
		/// <param name="exp">expression object</param>
		/// <param name="dependence">A dependence caculator.</param>
		internal FieldCalculation(FieldBase resultField, ExpressionBase exp, ExpressionBase condExp, RowDependencyTracker dependence)
			: base(dependence)
		{
			// Both evaluators run over the tracker's dependent rowset; with no condition
			// expression every row qualifies. The calculation then registers itself as an observer
			// of the result field.
			this.ResultField = resultField;
			this.ValueEvaluator = new AggregateEvaluator(exp, this.Dependence.DependentRowset);

			if (condExp != null)
			{
				this.ConditionEvaluator = new AggregateEvaluator(condExp, this.Dependence.DependentRowset);
			}
			this.ResultField.AddObserver(this);
		}
		#endregion ** constructor

		#region ** override method
		internal override void Prepare()
		{
			// Compiles the evaluators and rebuilds the field lists from scratch: one result field,
			// plus one source field per field reference in the value and condition expressions, so
			// a field used in both is registered twice.
			this.ValueEvaluator.Compile();
			if (null != ConditionEvaluator)
			{
				this.ConditionEvaluator.Compile();
			}
			this.ResultFields.Clear();
			this.ResultFields.Add(this.ResultField);
			this.SourceFields.Clear();
			foreach (ExpressionNode _ev in this.ValueEvaluator.NodeList)
			{
				if (_ev is FieldReferenceNode)
				{
					this.RegisterField(((FieldReferenceNode)_ev).Field);
				}
			}

			if (null != ConditionEvaluator)
			{
				foreach (ExpressionNode _ev in this.ConditionEvaluator.NodeList)
				{
					if (_ev is FieldReferenceNode)
					{
						this.RegisterField(((FieldReferenceNode)_ev).Field);
					}
				}
			}
		}

		internal override bool IsConditionMet(int row)
		{
			if (null != ConditionEvaluator)
			{
				return this.ConditionEvaluator.EvaluateBool(row);
			}
			else
			{
				return true;
			}
		}

		internal override bool UpdateResult(int row)
		{
			// Always writes the evaluated value, even if it is unchanged, and reports success.
			object bo = this.ValueEvaluator.Evaluate(row);

			this.ResultField.SetValueAt(row, bo, Rowset, (DataItem)Rowset.Rows[row], ResultField, false);
			return true;
		}
		#endregion ** override method
	}
}
#endregion ** class SingleValueBuilder

#region ** class BinderExpressionInfo
namespace App.Data
{
	/// <summary>
	/// This class contains serveral basic information for a expression, it is used to 
	/// storing and fetching these information by the interface of this class .
	/// </summary>
	public class FieldCalculationInfo
	{
		/// <summary>
		/// Serialized as XML attributes; the DefaultValue attributes let XmlSerializer omit
		/// properties left at their defaults.
		/// </summary>
		private string expression = "";
		/// <summary>
		/// A string value which is the expression formular .
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute]
		[System.ComponentModel.DefaultValue("")]
		public string Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				this.expression = value;
			}
		}

		/// <summary>
		/// When empty, EventFiringFieldCalculation builds no condition evaluator, so every row
		/// qualifies.
		/// </summary>
		private string condition = "";
		/// <summary>
		/// A string value which is the condition expression formular .
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute]
		[System.ComponentModel.DefaultValue("")]
		public string Condition
		{
			get
			{
				return this.condition;
			}
			set
			{
				this.condition = value;
			}
		}
		/// <summary>
		/// When true, results are written through a FieldValueAction instead of being set directly.
		/// </summary>
		private bool fireEvent = false;

		[System.ComponentModel.DefaultValue(false)]
		[System.Xml.Serialization.XmlAttributeAttribute]
		public bool FireEvent
		{
			get
			{
				return this.fireEvent;
			}
			set
			{
				this.fireEvent = value;
			}
		}
	}

	/// <summary>
	/// This class is simply the collection of information for each expression field.
	/// </summary>
	public class FieldCalculationCollection : CollectionBase
	{
		#region ** property
		public FieldCalculationInfo this[int index]
		{
			get
			{
				// The cast holds as long as items are added only through the typed methods below.
				return (FieldCalculationInfo)List[index];
			}
		}
		#endregion


		#region ** public method
		public void Add(FieldCalculationInfo calculation)
		{
			List.Add(calculation);
		}
		
		public void Insert(int index, FieldCalculationInfo calculation)
		{
			List.Insert(index, calculation);
		}

		public void Remove(FieldCalculationInfo calculation)
		{
			List.Remove(calculation);
		}
		
		public int IndexOf(FieldCalculationInfo calculation)
		{
			return List.IndexOf(calculation);
		}
		
		public bool Contains(FieldCalculationInfo calculation)
		{
			// Membership is found through IndexOf, i.e. the list's own equality test.
			return (IndexOf(calculation) >= 0);
		}
		
		public void CopyTo(FieldCalculationInfo[] array, int index)
		{
			List.CopyTo(array, index);
		}
		#endregion
	}
}
#endregion ** BinderExpressionInfo

#region ** class NativeSingleValueBuilder

namespace App.Data
{
	/// <summary>
	/// This class creating a autocompute field from a native figure.
	/// </summary>
	internal class EventFiringFieldCalculation : FieldCalculation
	{
		internal bool FireEvent;

		#region ** constructor
		/// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="field">A autocompute field can get definitely meanings from autocompute field.</param>
		/// <param name="dependence">A dependence caculator.</param>
		internal EventFiringFieldCalculation(FieldBase field, RowDependencyTracker dependence, FieldCalculationInfo info)
			: base(field,  new DataExpression(info.Expression, field.FieldType),
			(info.Condition.Length == 0 ? null : new DataExpression(info.Condition, typeof(bool))), dependence)
		{
			// The value expression is typed as the field's type and the condition as bool. With
			// FireEvent set, tracking is turned off on the tracker, which FieldCalculator shares
			// among all calculations of a field.
			FireEvent = info.FireEvent;
			if (FireEvent)
			{
				this.Dependence.TrackingEnabled = false;
			}
		}
		#endregion ** constructor

		#region ** override method
		internal override bool UpdateResult(int row)
		{
			// With FireEvent set, the value is compared with the row's current value, and only a
			// different value produces a FieldValueAction that runs in all phases; otherwise the
			// value is written directly, as in the base class. Either way true is returned.
			object bo = this.ValueEvaluator.Evaluate(row);
			if (FireEvent)
			{
				if ( !bo.Equals(this.ResultField.GetValueAt(row,false,DataRowVersionEnum.Current,false,true)) )
				{
					// The row object comes from the result field's owner rowset.
					DataItem item = (DataItem)ResultField.OwnerRowset.Rows[row];
					ChangeAction preChangeItem = new FieldValueAction(item, ResultField.FieldOrdinal, bo, ParameterDirection.AllPhases);
					preChangeItem.Execute();
				}
			}
			else
			{
				ResultField.SetValueAt(row, bo, Rowset, (DataItem)Rowset.Rows[row], ResultField, false);
			}
			return true;

		}
		#endregion ** override method
	}
}
#endregion ** class NativeSingleValueBuilder

#region ** class FieldCalculator
namespace App.Data
{
	/// <summary>
	/// A collection of NativeSingleValueBuilder objects.
	/// </summary>
	internal class FieldCalculator : CollectionBase
	{
		#region ** constructor
		/// <summary>
		/// Constructor of the Class.
		/// </summary>
		/// <param name="field">A autocompute field can get definitely meanings from autocompute field.</param>
		internal FieldCalculator(FieldBase field)
		{
			this.field = field;

			// One tracker over the field's owner rowset is shared by every calculation this
			// collection builds.
			this.Dependence = new RowDependencyTracker(field.OwnerRowset);
		}
		#endregion ** constructor

		#region ** public method
		/// <summary>
		/// Update the collection.
		/// </summary>
		internal void Rebuild()
		{
			// Replaces the contents with one calculation per info added so far, in insertion
			// order, each registering itself with the shared tracker when constructed. Infos added
			// later take effect only at the next Rebuild.
			base.Clear();
			foreach (FieldCalculationInfo info in this.calculations)
			{
				base.List.Add(new EventFiringFieldCalculation(field, this.Dependence, info));
			}
		}

		/// <summary>
		/// Compute all expression fields.
		/// </summary>
		internal void PrepareAll()
		{
			// Prepares the calculations from the last Rebuild; before any Rebuild the collection
			// is empty and nothing happens.
			foreach (EventFiringFieldCalculation b in this)
			{
				b.Prepare();
			}
		}
		#endregion ** public method

		#region ** property
		/// <summary>
		/// Infos kept in the order added; Rebuild turns them into calculations.
		/// </summary>
		private ArrayList calculations = new ArrayList();
		/// <summary>
		/// This function uses for inseting a calculatoin information to collection.
		/// </summary>
		public void AddCalculation(FieldCalculationInfo calculation)
		{
			this.calculations.Add(calculation);
		}
		#endregion ** property

		private FieldBase field;
		protected RowDependencyTracker Dependence;
	}
}
#endregion ** class FieldCalculator
