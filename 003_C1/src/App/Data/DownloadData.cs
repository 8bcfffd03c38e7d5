/*
 * Builds the SQL SELECT that reads a rowset from a list of reader nodes, one per table or table
 * view, each joined to the node it names as parent. QueryBuilderBase owns the node list and the
 * lookups from schema fields to query fields; its query members are inert defaults.
 * SqlQueryBuilder overrides BuildQuery to compose the column list, FROM, WHERE and ORDER BY into
 * selectClause, filling parameterValues in the same order as the parameter placeholders. A segment
 * size limits and orients the rows read, and a virtual fetch key with a depth adds range
 * conditions so that reading resumes next to a known row.
 */
using System;
using System.Collections;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;

namespace App.Data
{
	/// <summary>
	/// Its query members return empty defaults: no more segments, no fields, null values. Only node
	/// management and field lookup do real work here.
	/// </summary>
	internal class QueryBuilderBase
	{
		protected DataReaderBase rowsetReader;
		protected QueryBuilderBase parentNode;
		protected FilterConditions filter;
		protected VirtualFetchInfo virtualFetch;
		/// <summary>
		/// Zero means no row limit. Otherwise its magnitude is the row count, and a negative value
		/// reverses every sort direction.
		/// </summary>
		protected int segmentSize;
		/// <summary>
		/// The number of virtual-fetch key fields placed into WHERE; zero adds no key range.
		/// </summary>
		protected int depth;

		/// <summary>
		/// The first node is the root table. Nodes are listed in the order they were added, which
		/// is also their order in FROM.
		/// </summary>
		protected ArrayList nodes = new ArrayList();
		protected DataSetEventStatusEnum eventStatus = DataSetEventStatusEnum.Continue;

		internal QueryBuilderBase(DataReaderBase rowsetReader, QueryBuilderBase parent, FilterConditions filter, VirtualFetchInfo virtInfo, int segmentSize, int depth)
		{
			this.rowsetReader = rowsetReader;
			parentNode = parent;
			this.filter = filter;
			virtualFetch = virtInfo;
			this.segmentSize = segmentSize;
			this.depth = depth;
		}

		internal ReaderNode AddViewNode(TableView newTableView, ReaderNode parentTableViewNode, ViewRelation newParentRelation)
		{
			ReaderNode tableViewNode = CreateViewNode(newTableView, parentTableViewNode, newParentRelation);
			nodes.Add(tableViewNode);

			return tableViewNode;
		}

		internal ReaderNode AddTableNode(Table newTable)
		{
			ReaderNode tableNode = CreateTableNode(newTable);
			nodes.Add(tableNode);

			return tableNode;
		}

		/// <summary>
		/// The SqlQueryBuilder override casts the parent node to AliasedTableNode, so every node of
		/// an SQL builder must be of that type.
		/// </summary>
		internal virtual ReaderNode CreateViewNode(TableView newTableView, ReaderNode parentTableViewNode, ViewRelation newParentRelation)
		{
			return new ReaderNode(this, newTableView, parentTableViewNode, newParentRelation);
		}

		internal virtual ReaderNode CreateTableNode(Table newTable)
		{
			return new ReaderNode(this, newTable);
		}

		internal virtual void BuildQuery()
		{
		}

		internal virtual bool HasMoreSegments()
		{
			return false;
		}

		internal virtual bool TryAdvance(bool forward)
		{
			return false;
		}

		internal virtual void Close()
		{
		}

		internal virtual bool IsFieldUsed(ReaderField field)
		{
			return false;
		}

		internal virtual object GetFieldValue(ReaderField field)
		{
			return null;
		}

		/// <summary>
		/// Compares entities by reference and returns the first matching node, or null.
		/// </summary>
		internal ReaderNode FindViewNode(TableView tableView)
		{
			foreach (ReaderNode tableViewNode in nodes)
			{
				if (tableViewNode.DiagramEntity == tableView)
				{
					return tableViewNode;
				}
			}

			return null;
		}

		internal ReaderField FindQueryField(TableField tableField, TableView tableView)
		{
			ReaderNode tableViewNode = FindViewNode(tableView);
			if (tableViewNode != null)
			{
				foreach (ReaderField field in tableViewNode.Fields)
				{
					if (field.Field == tableField)
					{
						return field;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null unless the view field has a target field that belongs to the given table
		/// view.
		/// </summary>
		internal ReaderField FindTargetField(TableViewField tableViewField, TableView tableView)
		{
            TableViewField targetTableViewField = tableViewField.TargetDEntityField;

            if (targetTableViewField == null || targetTableViewField.TableView != tableView)
            {
                return null;
            }

            return FindQueryField(targetTableViewField.TableField, tableView);
		}

		/// <summary>
		/// Tries each node in order and returns the first query field that is a target of the given
		/// view field.
		/// </summary>
		internal ReaderField ResolveField(TableViewField tableViewField)
		{
			foreach (ReaderNode tableViewNode in nodes)
			{
				ReaderField virtField = FindTargetField(tableViewField, tableViewNode.DiagramEntity);
				if (virtField != null)
				{
					return virtField;
				}
			}

			return null;
		}

		internal ArrayList Nodes
		{
			get
			{
				return nodes;
			}
		}

		internal virtual int FieldCount
		{
			get
			{
				return 0;
			}
		}

		internal virtual object this[int index]
		{
			get
			{
				return null;
			}
		}
	}

	internal abstract class SqlQueryBuilder : QueryBuilderBase
	{
        /// <summary>
        /// hasEmptyBoundary is set by BuildWhereClause when the key range can contain no rows.
        /// </summary>
        protected bool isBuilt;
        protected bool hasEmptyBoundary;

		protected string selectClause = "";
		protected string columnList = "";
		protected string fromClause = "";
		protected string whereClause = "";
		protected string orderByClause = "";
		// values of the WHERE clause parameters, in the order the clause refers to them: a field of
		// the parent reader, read when the query runs, or a key value of the virtual fetch
		protected ArrayList parameterValues = new ArrayList();

		internal SqlQueryBuilder(DataReaderBase rowsetReader, QueryBuilderBase parent, FilterConditions filter, VirtualFetchInfo virtInfo, int segmentSize, int depth)
			:
			base(rowsetReader, parent, filter, virtInfo, segmentSize, depth)
		{
		}

		internal override ReaderNode CreateViewNode(TableView newTableView, ReaderNode parentTableViewNode, ViewRelation newParentRelation)
		{
			return new AliasedTableNode(this, newTableView, (AliasedTableNode)parentTableViewNode, newParentRelation);
		}

		/// <summary>
		/// A field counts as used if the column list gave it an ordinal or it has a database name.
		/// </summary>
		internal override bool IsFieldUsed(ReaderField field)
		{
			return (field.Ordinal != -1 || field.DbName.Length != 0);
		}

        internal override void BuildQuery()
        {
			BuildSelectStatement();
        }

		/// <summary>
		/// The order of steps matters. Aliases are made unique first, because field aliases are
		/// prefixed with table aliases. The field list comes next, because WHERE and ORDER BY refer
		/// to the aliases it assigns.
		/// </summary>
		internal void BuildSelectStatement()
		{
			isBuilt = true;

            MakeAliasesUnique();
            BuildFieldList();
            BuildTableList();
            BuildWhereClause();
            BuildOrderByClause();

			selectClause = "SELECT ";

			// For example, a segment size of -50 yields "SELECT TOP 50 ". Oracle gets only a
			// FIRST_ROWS hint, with no row count in the SQL.
			if (segmentSize != 0)
			{
				int theSegmentSize = segmentSize > 0 ? segmentSize : -segmentSize;
				if (rowsetReader.Connection.SqlInfo.Syntax == SqlSyntaxEnum.Oracle)
				{
					selectClause += "/*+ FIRST_ROWS */ ";
				}
				else
				{
					selectClause += "TOP " + theSegmentSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
				}
			}

			selectClause += columnList + " FROM " + fromClause;
			if (whereClause.Length != 0)
			{
				selectClause += " WHERE " + whereClause;
			}
			if (orderByClause.Length != 0)
			{
				selectClause += " ORDER BY " + orderByClause;
			}
		}

		/// <summary>
		/// All ordinals are reset to -1. Fields without a database name are skipped and keep -1, so
		/// for three fields where the second has no name the ordinals are 0, -1, 1.
		/// </summary>
		private void BuildFieldList()
		{
			columnList = "";

			ArrayList allFields = new ArrayList();
			foreach (AliasedTableNode tableViewNode in nodes)
			{
				foreach (ReaderField field in tableViewNode.Fields)
				{
					allFields.Add(field);
				}
			}

			int fieldCount = 0;
			foreach (ReaderField field in allFields)
			{
				field.Ordinal = -1;
				string fieldName = field.DbName;
				if (fieldName.Length == 0)
				{
					continue;
				}

				QuoteIfNeeded(ref fieldName);

				if (fieldCount != 0)
				{
					columnList += ", ";
				}
				// The alias here is the full column reference, table alias dot quoted name, which
				// WHERE and ORDER BY reuse.
				field.Alias = ((AliasedTableNode)field.Node).Alias + "." + fieldName;

				columnList += field.Alias;
				field.Ordinal = fieldCount;

				fieldCount++;
			}
		}

		private void BuildTableList()
		{
			fromClause = "";

			// Syntaxes other than SQL2 use a comma-separated table list and put the join
			// conditions in WHERE.
			if (rowsetReader.Connection.SqlInfo.Syntax != SqlSyntaxEnum.SQL2)
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					AliasedTableNode tableViewNode = GetNode(i);
					if (i != 0)
					{
						fromClause += ", ";
					}

					fromClause += BuildTableNodeSql(tableViewNode);
				}

				return;
			}
			 
			// From the third node on, the joins so far are wrapped in parentheses, so three nodes
			// give "(A a INNER JOIN B b ON (x)) INNER JOIN C c ON (y)".
			for (int i = 0; i < nodes.Count; i++)
			{
				AliasedTableNode tableViewNode = GetNode(i);

				if (i > 1)
				{
					fromClause = "(" + fromClause + ")";
				}

				if (i != 0)
				{
                    // A LEFT OUTER JOIN is used only for a many-to-one relation flagged
                    // OuterJoinInManyToOne; every other join is INNER.
                    if (tableViewNode.ViewRelation.OuterJoinInManyToOne && tableViewNode.ViewRelation.Cardinality == RelationCardinalityEnum.ManyToOne)
					{
						fromClause += " LEFT OUTER JOIN ";
					}
					else
					{
						fromClause += " INNER JOIN ";
					}
				}

				fromClause += BuildTableNodeSql(tableViewNode);

				if (i != 0)
				{
					string joinCondition = BuildJoinCondition(tableViewNode, false);
					if (joinCondition.Length == 0)
					{
                        throw new DbAccessException(DataObjectsResources.NoJoinConditionMessage + tableViewNode.SimpleRelation.Name);
					}
					fromClause += " ON (" + joinCondition + ")";
				}
			}
		}

		protected AliasedTableNode GetNode(int index)
		{
			return (AliasedTableNode)nodes[index];
		}

		/// <summary>
		/// Produces the quoted table name, an optional AS, then the alias. An empty table name
		/// throws.
		/// </summary>
		private string BuildTableNodeSql(AliasedTableNode tableViewNode)
		{
            string tableName = tableViewNode.TableDbName;
            if (tableName.Length == 0)
            {
                throw new DbAccessException(DataObjectsResources.DbTableEmptyMessage + tableViewNode.Table.Name);
            }
			QuoteIfNeeded(ref tableName);

			string retVal = tableName;
			if (rowsetReader.Connection.SqlInfo.AddAsToTableAlias)
			{
				retVal += " AS ";
			}
			retVal += " " + tableViewNode.Alias;
			return retVal;
		}

		/// <summary>
		/// Sorts by the filter's fill sort when it has one, otherwise by the primary key ascending.
		/// With neither there is no ORDER BY. Sort fields that cannot be resolved, or that have no
		/// alias, are left out silently.
		/// </summary>
		private void BuildOrderByClause()
		{
			orderByClause = "";

			SortFieldCollection filterFieldSet = new SortFieldCollection(rowsetReader.Rowset);
			string subsetFilterSortString = FilterConditions.GetFillSort(filter, rowsetReader.TableView);
			if (subsetFilterSortString.Length != 0)
			{
				filterFieldSet.Parse(subsetFilterSortString);
			}
			if (filterFieldSet.Count == 0)
			{
				FieldBase[] primaryKey = rowsetReader.Rowset.PrimaryKey;
				if (primaryKey == null || primaryKey.Length == 0)
				{
					return;
				}
				foreach (FieldBase field in primaryKey)
				{
					filterFieldSet.AddField(field.FieldName, false);
				}
			}

			foreach (SortField fieldItem in filterFieldSet)
			{
				if (fieldItem.FieldIndex == -1)
				{
					continue;
				}

				FieldBase rowsetFieldInfo = rowsetReader.Rowset.Fields[fieldItem.FieldIndex];
				TableViewField dbField = rowsetFieldInfo.EntityField as TableViewField;

				if (dbField == null)
				{
					continue;
				}

				ReaderField virtField = ResolveField(dbField);
				if (virtField == null)
				{
					continue;
				}

				if (virtField.Alias.Trim().Length == 0)
				{
					continue;
				}

				if (orderByClause.Length != 0)
				{
					orderByClause += ", ";
				}
				orderByClause += virtField.Alias;
				// Descending is written for a descending field when the segment size is zero or
				// positive, and for an ascending field when it is negative.
				if ((segmentSize >= 0 && fieldItem.Descending) || (segmentSize < 0 && !fieldItem.Descending))
				{
					orderByClause += " DESC";
				}
			}
        }

		/// <summary>
		/// Joins with AND up to four parts, in this order: the link to the parent reader, the
		/// virtual-fetch key range, the join conditions for syntaxes other than SQL2, and the
		/// translated filter conditions.
		/// </summary>
		private void BuildWhereClause()
		{
			whereClause = "";
			parameterValues.Clear();

			int paramIndex = 0;
			string parentCondition = "";
			AliasedTableNode firstNode = GetNode(0);
			// Each join field of the first node is set equal to a parameter. The stored parameter
			// value is the parent builder's matching query field, not a value.
			if (parentNode != null && firstNode.ParentNode != null)
			{
				for (int j = 0; j < firstNode.JoinConditions.Count; j++)
				{
					ReaderField childField = FindQueryField(firstNode.JoinConditions[j].ChildField, firstNode.DiagramEntity);
					if (parentCondition.Length != 0)
					{
						parentCondition += " AND ";
					}
					parentCondition += childField.Alias + " = " + rowsetReader.Connection.GetSqlParamName(paramIndex, "Param" + paramIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
					parameterValues.Add(parentNode.FindQueryField(firstNode.JoinConditions[j].ParentField, firstNode.ParentNode.DiagramEntity));
					paramIndex++;
				}
				if (parentCondition.Length != 0)
				{
					whereClause += "(" + parentCondition + ")";
				}
			}

			// The key fields come from the fetch's sort, or from the primary key when that sort is
			// empty. Their count must equal the number of key values, or a SchemaException is
			// thrown.
			if (virtualFetch != null && depth != 0)
			{
				SortFieldCollection keyFields = new SortFieldCollection(rowsetReader.Rowset);
				keyFields.Parse(virtualFetch.Sort);
				if (keyFields.Count == 0)
				{
					FieldBase[] primaryKey = rowsetReader.Rowset.PrimaryKey;
					if (primaryKey == null || primaryKey.Length != virtualFetch.KeyValue.Count)
					{
						throw new SchemaException(DataObjectsResources.VirtualPrimaryKeyMessage, rowsetReader.Rowset.SchemaEntity.Name, rowsetReader.Rowset.SchemaEntity.GetType());
					}
					foreach (FieldBase field in primaryKey)
					{
						keyFields.AddField(field.FieldName, false);
					}
				}
				else
				{
					if (keyFields.Count != virtualFetch.KeyValue.Count)
					{
						throw new SchemaException(DataObjectsResources.VirtualSortFieldsMessage, rowsetReader.Rowset.SchemaEntity.Name, rowsetReader.Rowset.SchemaEntity.GetType());
					}
					foreach (SortField sortField in keyFields)
					{
						if (sortField.FieldIndex == -1)
						{
							throw new SchemaException(DataObjectsResources.VirtualSortFieldsMessage, rowsetReader.Rowset.SchemaEntity.Name, rowsetReader.Rowset.SchemaEntity.GetType());
						}
					}
				}

				// The first depth-1 key fields are matched exactly, or with IS NULL; the last one
				// gets a range comparison.
				for (int k = 0; k < depth; k++)
				{
					SortField keyField = keyFields[k];
					TableViewField viewField = rowsetReader.Rowset.Fields[keyField.FieldIndex].EntityField as TableViewField;
					ReaderField queryField = viewField == null ? null : ResolveField(viewField);
					if (queryField == null)
					{
						throw new SchemaException(DataObjectsResources.VirtualPrimaryKeyMessage, rowsetReader.Rowset.SchemaEntity.Name, rowsetReader.Rowset.SchemaEntity.GetType());
					}

					object keyValue = virtualFetch.KeyValue[k];
					bool isNull = ValueConverter.IsNullOrEmpty(keyValue);
					bool greater = true;
					if (k != depth - 1)
					{
						whereClause += whereClause.Length != 0 ? " AND (" : "(";
						whereClause += queryField.Alias + (isNull ? " IS NULL " : " = ");
					}
					else
					{
						// With keys A and B both ascending, values 1 and 5, depth 2 and a segment
						// size of 100, greater becomes true and strict false, which gives "(A = p)
						// AND (B >= p)". The boundary row is included only when the full key is
						// given and reading goes forward.
						greater = keyField.Descending;
						bool strict = true;
						if (segmentSize > 0)
						{
							greater = !keyField.Descending;
							if (depth == virtualFetch.KeyValue.Count)
							{
								strict = false;
							}
						}

						// NULL counts as the lowest value, so "greater than or equal to NULL"
						// matches every row and needs no condition.
						if (isNull && !strict && greater)
						{
							continue;
						}
						// Nothing is strictly below NULL, so the range is flagged empty and no
						// further key conditions are added.
						if (isNull && strict && !greater)
						{
							hasEmptyBoundary = true;
							break;
						}

						whereClause += whereClause.Length != 0 ? " AND (" : "(";
						whereClause += queryField.Alias;
						if (isNull)
						{
							whereClause += greater ? " IS NOT NULL " : " IS NULL ";
						}
						else if (greater)
						{
							whereClause += strict ? " > " : " >= ";
						}
						else
						{
							whereClause += strict ? " < " : " <= ";
						}
					}

					if (!isNull)
					{
						whereClause += " " + rowsetReader.Connection.GetSqlParamName(paramIndex, "Param" + paramIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
						parameterValues.Add(keyValue);
						paramIndex++;
						// Because NULL counts as lowest, a "less than" range also takes NULL rows
						// when the column allows them.
						if (!greater && queryField.Field.AllowDbNull)
						{
							whereClause += " OR " + queryField.Alias + " IS NULL";
						}
					}
					whereClause += ")";
				}
			}

            // Syntaxes other than SQL2 put their join conditions here, because their FROM clause
            // is a comma list.
            if (rowsetReader.Connection.SqlInfo.Syntax != SqlSyntaxEnum.SQL2)
            {
				for (int i = 1; i < nodes.Count; i++)
				{
					AliasedTableNode tableViewNode = GetNode(i);
					string joinCondition = BuildJoinCondition(tableViewNode, true);
					if (joinCondition.Length == 0)
					{
						throw new DbAccessException(DataObjectsResources.NoJoinConditionMessage + tableViewNode.SimpleRelation.Name);
					}
					joinCondition = "(" + joinCondition + ")";
					if (whereClause.Length != 0)
					{
						whereClause += " AND ";
					}
					whereClause += joinCondition;
				}
			}

			// Only non-custom conditions on this rowset's table view that have text are
			// translated. isSorted is set before the scan, but isFiltered is set only if the whole
			// text translates.
			foreach (FilterCondition filterCondition in filter)
			{
				if (!filterCondition.IsCustom && filterCondition.TableView == rowsetReader.TableView && filterCondition.ConditionText.Length != 0)
				{
					filterCondition.isSorted = true;

					bool scanningSuccessful = true;
					string filterText = filterCondition.ConditionText;
					string convertedFilterText = "";
					bool inString = false;
					// Quoted strings are copied unchanged, and a doubled quote stays doubled. A
					// bracketed field name, with optional spaces inside the brackets and matched
					// case-insensitively, is replaced by the query field's alias; for example "[
					// Price ] > 10" becomes the Price column alias followed by " > 10". An
					// unresolved bracket drops the whole condition from the SQL.
					for (int c = 0; scanningSuccessful && c < filterText.Length; c++)
					{
						char curCh = filterText[c];
						char nextCh = (c == filterText.Length - 1) ? '\0' : filterText[c + 1];

						if (curCh == '\'')
						{
							if (nextCh == '\'')
							{
								convertedFilterText += curCh;
								c++;
							}
							else
							{
								inString = !inString;
							}
							convertedFilterText += curCh;
						}
						else if (inString)
						{
							convertedFilterText += curCh;
						}
						else if (curCh == '[')
						{
							int end = NameHelper.SkipWhitespace(filterText, c + 1);

							bool isFound = false;
							foreach (TableViewField dbField in rowsetReader.TableView.Fields)
							{
								if ((filterText.Length - end) >= dbField.Name.Length &&
									String.Compare(dbField.Name, filterText.Substring(end, dbField.Name.Length), true, System.Globalization.CultureInfo.InvariantCulture) == 0)
								{
									int closingBracket = NameHelper.SkipWhitespace(filterText, end + dbField.Name.Length);
									if (closingBracket < filterText.Length && filterText[closingBracket] == ']')
									{
										for (int i = 0; i < nodes.Count; i++)
										{
											AliasedTableNode tableViewNode = GetNode(i);
											ReaderField virtField = FindTargetField(dbField, tableViewNode.DiagramEntity);

											if (virtField != null)
											{
												if (virtField.DbName.Length == 0)
												{
													throw new DbAccessException(DataObjectsResources.DbFieldNameEmptyMessage + virtField.Field.Name);
												}

												convertedFilterText += virtField.Alias;
												isFound = true;
												c = closingBracket;
												break;
											}
										}

										if (isFound)
										{
											break;
										}
									}
								}
							}

							if (!isFound)
							{
								scanningSuccessful = false;
							}
						}
						else
						{
							convertedFilterText += curCh;
						}
					}

					if (scanningSuccessful)
					{
                        filterCondition.isFiltered = true;

						if (convertedFilterText.Length != 0)
						{
							if (whereClause.Length != 0)
							{
								whereClause += " AND ";
							}
							whereClause += "(" + convertedFilterText + ")";
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one "parent = child" equality per join condition, joined by AND. A field that
		/// cannot be found throws. In the WHERE form on Oracle, an outer many-to-one join gets
		/// "(+)" after each equality.
		/// </summary>
		private string BuildJoinCondition(AliasedTableNode tableViewNode, bool sourceTables)
		{
			string joinCondition = "";

            for (int j = 0; j < tableViewNode.JoinConditions.Count; j++)
			{
				if (j != 0)
				{
					joinCondition += " AND ";
				}

				ReaderField parentField = FindQueryField(tableViewNode.JoinConditions[j].ParentField, tableViewNode.ParentNode.DiagramEntity);
				ReaderField childField = FindQueryField(tableViewNode.JoinConditions[j].ChildField, tableViewNode.DiagramEntity);
				if (parentField == null || childField == null)
				{
					throw new DbAccessException(DataObjectsResources.InvalidJoinParentChildMessage + tableViewNode.SimpleRelation.Name);
				}

				joinCondition += parentField.Alias + " = " + childField.Alias;
				if (sourceTables && tableViewNode.ViewRelation.OuterJoinInManyToOne && tableViewNode.ViewRelation.Cardinality == RelationCardinalityEnum.ManyToOne &&
					rowsetReader.Connection.SqlInfo.Syntax == SqlSyntaxEnum.Oracle)
				{
					joinCondition += " (+)";
				}
			}

			return joinCondition;
		}

		/// <summary>
		/// Empty aliases throw. Each alias is compared case-insensitively with the ones before it
		/// and gets a suffix on a clash, so three nodes all aliased T become T, T_1 and T_2, with
		/// the suffix kept inside any quotation marks.
		/// </summary>
		private void MakeAliasesUnique()
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				AliasedTableNode tableViewNode = GetNode(i);
				string alias = tableViewNode.Alias;
				if (alias.Length == 0)
				{
					throw new DbAccessException(DataObjectsResources.TableViewNameEmptyMessage + tableViewNode.EntityName);
				}
				QuoteIfNeeded(ref alias);
				tableViewNode.Alias = alias;
			}

			for (int i = 0; i < nodes.Count; i++)
			{
				AliasedTableNode tableViewNode = GetNode(i);
				string baseAlias = tableViewNode.Alias;
				int suffix = 1;
				bool repeat = true;
				while (repeat)
				{
					repeat = false;
					for (int j = 0; j < i; j++)
					{
						AliasedTableNode otherNode = GetNode(j);
						if (String.Compare(tableViewNode.Alias, otherNode.Alias, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							// An alias counts as quoted when it is longer than two characters and
							// starts with the left quotation mark.
							bool isQuoted = baseAlias.Length > 2 && baseAlias[0] == LeftNameQuotationMark[0];
							if (isQuoted)
							{
								baseAlias = baseAlias.Substring(1, baseAlias.Length - 2);
							}
							tableViewNode.Alias = (isQuoted ? LeftNameQuotationMark : "") + baseAlias + "_" + suffix.ToString(System.Globalization.CultureInfo.InvariantCulture) + (isQuoted ? RightNameQuotationMark : "");
							if (isQuoted)
							{
								baseAlias = LeftNameQuotationMark + baseAlias + RightNameQuotationMark;
							}
							suffix++;
							repeat = true;
							break;
						}
					}
				}
			}
		}

		private void QuoteIfNeeded(ref string name)
		{
			QuoteIfNeeded(ref name, LeftNameQuotationMark, RightNameQuotationMark, rowsetReader.Connection.SqlInfo.AlwaysEscapeNames);
		}

		/// <summary>
		/// A name that already contains the left quotation mark or a dot is left as it is. Any
		/// other name is quoted when escaping is always on, or when its first character cannot
		/// start an identifier or any character cannot be part of one; for example a name with a
		/// space is quoted.
		/// </summary>
		internal static void QuoteIfNeeded(ref string name, string leftNameQuotationMark, string rightNameQuotationMark, bool alwaysEscapeNames)
		{
			if (name.IndexOf(leftNameQuotationMark) != -1 || name.IndexOf('.') != -1)
			{
				return;
			}

			bool isSimpleName = !alwaysEscapeNames;
			for (int i = 0; isSimpleName && i < name.Length; i++)
			{
				if (((i == 0) && !NameHelper.IsIdentifierStart(name[0])) || !NameHelper.IsIdentifierPart(name[i]))
				{
					isSimpleName = false;
				}
			}
			if (!isSimpleName)
			{
				name = leftNameQuotationMark + name + rightNameQuotationMark;
			}
		}

		private string LeftNameQuotationMark
		{
			get
			{
				return rowsetReader.Connection.SqlInfo.LeftNameQuotationMark;
			}
		}

		private string RightNameQuotationMark
		{
			get
			{
				return rowsetReader.Connection.SqlInfo.RightNameQuotationMark;
			}
		}

		/// <summary>
		/// These hold the clause text from the last BuildSelectStatement call and are empty before
		/// it.
		/// </summary>
		internal string ColumnList
		{
			get
			{
				return columnList;
			}
		}
		internal string FromClause
		{
			get
			{
				return fromClause;
			}
		}
		internal string WhereClause
		{
			get
			{
				return whereClause;
			}
		}
		internal string OrderByClause
		{
			get
			{
				return orderByClause;
			}
		}
	}
}
