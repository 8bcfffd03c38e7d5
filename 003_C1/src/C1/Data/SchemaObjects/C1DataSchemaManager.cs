/*
 * Keeps a schema's object graph consistent after edits and then passes each change on to the
 * schema's provider. Each public "...Complete" method first repairs the objects that depend on
 * what changed: composite tables and their definitions, dataset definitions and their table views,
 * relations, joins and view relations. Only then does it call the matching provider method, and
 * only when a schema and a provider can be resolved. Inside composite table definitions, free
 * primary key fields are mirrored as CompositeTableField entries; a free field is a primary key
 * field that no child-side join hides, and CheckFreePrimaries re-syncs them. Static helpers answer
 * in-use queries, find database tables and fields by name, rename dependent fields and build view
 * relations.
 */
using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Default implementation of <see cref="ISchemaManager"/>.
	/// </summary>
	[
		EditorBrowsableAttribute(EditorBrowsableState.Never),
	]	
	public class C1DataSchemaManager : ISchemaManager
	{

		#region SchemaManager Members
		/// <summary>
		/// Marks the schema as modified and then lets the provider reset; a null schema is ignored.
		/// </summary>
		public void Dirty(Schema schema)
		{
			if (schema != null)
			{
				schema.IsModified = true;
				if (schema.Provider != null)
					schema.Provider.OnSchemaReset();
			}
          
		}
		/// <summary>
		/// Forwards only; e itself must be non-null because e.Schema is read without a check.
		/// </summary>
		public void EntitiesInsertComplete(Table e)
		{
			Schema schema = e.Schema;
			if (schema == null) return;
			if (schema.Provider != null)
				schema.Provider.EntitiesInsertComplete(e);
		}
		/// <summary>
		/// Removes every reference to the removed table e from the rest of the schema, but keeps
		/// the table views themselves: views over e are emptied and unbound, not deleted. The work
		/// depends on the table kind. A SimpleTable can be used by composite definitions, datasets
		/// and relations. A CompositeTable is only looked for in datasets and composite relations.
		/// The provider is told last, once nothing points at e any more.
		/// </summary>
		public void EntitiesRemoveComplete(Table e)
		{
			Schema schema = e.Schema;
			if (schema == null) return;
			if (e is SimpleTable)
			{
				for (int c=0;c<schema.Tables.Count;c++)
				{
					if (schema.Tables[c] is CompositeTable)
					{
                        CompositeTable ct = schema.Tables[c] as CompositeTable;
                        // A composite table whose definition is null has no views to unbind and is
                        // skipped.
                        if (ct.CompositeTableDef != null)
                        {
                            for (int i = 0; i < ct.CompositeTableDef.TableViews.Count; i++)
                            {
                                if (ct.CompositeTableDef.TableViews[i].Table == e)
                                {
                                    // Fields are cleared before the table is unbound, so the view
                                    // keeps no fields that point at the removed table.
                                    ct.CompositeTableDef.TableViews[i].Fields.Clear();
                                    ct.CompositeTableDef.TableViews[i].Table = null;
                                }
                            }
                        }
					}
				}
				for (int c=0;c<schema.DataSetDefs.Count;c++)
				{
					DataSetDef def = schema.DataSetDefs[c];
					for (int i=0;i<def.TableViews.Count;i++)
					{
						if(def.TableViews[i].Table == e)
						{
							TableView vt = def.TableViews[i];
							vt.Fields.Clear();
							vt.Table = null;
						}
					}
				}
				for (int c=0;c<schema.Relations.Count;c++)
				{
					Relation r = schema.Relations[c];
					if (r is SimpleRelation)
					{
						SimpleRelation sr = (SimpleRelation)r;
						// After each RemoveAt the scan starts again at index 0 so that shifted
						// entries are not skipped. For example, joins [A(e), B(e), C] take three
						// passes: the first removes A, the second removes B, and the third finds
						// no match and ends the loop.
						bool restart = true;
						while (restart)
						{
							restart=false;
							for (int i=0;i<sr.Joins.Count;i++)
							{
								// && binds tighter than ||, so a join matches when its non-null
								// parent field or its non-null child field belongs to e.
								if ((sr.Joins[i].ParentField != null) && (sr.Joins[i].ParentField.Table == e) ||
									(sr.Joins[i].ChildField != null) && (sr.Joins[i].ChildField.Table == e))
								{
									sr.Joins.RemoveAt(i);
									restart=true;
									break;
								}
							}
						}
					}
					else
					{
						// Any relation that is not a SimpleRelation is cast to CompositeRelation,
						// so the schema is expected to hold only these two kinds; any other kind
						// would throw InvalidCastException.
						CompositeRelation cr = (CompositeRelation)r;
						if (cr.ParentTableView != null && cr.ParentTableView.Table == e)
							cr.ParentTableView = null;
						if (cr.ChildTableView != null && cr.ChildTableView.Table == e)
							cr.ChildTableView = null;
					}
					// Parent and Child are cleared for both relation kinds, after the
					// kind-specific cleanup above.
					if (r.Parent == e)
						r.Parent = null;
					if (r.Child == e)
						r.Child = null;
				}
			}
			else if (e is CompositeTable)
			{
				// A removed composite table is only unbound from dataset views and composite
				// relations; other composite definitions are not searched for it.
				for (int c=0;c<schema.DataSetDefs.Count;c++)
				{
					DataSetDef def = schema.DataSetDefs[c];
					for (int i=0;i<def.TableViews.Count;i++)
					{
						if(def.TableViews[i].Table == e)
						{
							TableView vt = def.TableViews[i];
							vt.Fields.Clear();
							vt.Table = null;
						}
					}
				}
				for (int c=0;c<schema.Relations.Count;c++)
				{
					Relation r = schema.Relations[c];
					if (r is CompositeRelation)
					{
						CompositeRelation cr = (CompositeRelation)r;
						// For a composite relation the table end and its table view are cleared
						// together, so neither is left without the other.
						if (cr.Child == e)
						{
							cr.Child = null;
							cr.ChildTableView = null;
						}
						if (cr.Parent == e)
						{
							cr.Parent = null;
							cr.ParentTableView = null;
						}
					}
				}
			}
			// Notification comes after the cleanup, so the provider sees a schema that no longer
			// refers to e.
			if (schema.Provider != null)
				schema.Provider.EntitiesRemoveComplete(e);
		}
		public void EntityNameChangeComplete(Table e)
		{
			Schema schema = e.Schema;
			if (schema == null) return;
			if (schema.Provider != null)
				schema.Provider.EntityNameChangeComplete(e);
		}
		/// <summary>
		/// When a field is added to an ordinary table, each view over that table inside a composite
		/// definition gets a matching TableViewField with the same name. Dataset views are not
		/// changed here. Nothing happens when the table or its schema is missing.
		/// </summary>
		public void EntityFieldsInsertComplete(TableField f)
		{
			if (f.Table == null || f.Table.Schema == null)
				return;
			Schema schema = f.Table.Schema;
			if (!(f is CompositeTableField))
			{
				for (int c=0;c<schema.Tables.Count;c++)
				{
					if (schema.Tables[c] is CompositeTable)
					{
						CompositeTable ct = (CompositeTable)(schema.Tables[c]);
						for (int i=0;i<ct.CompositeTableDef.TableViews.Count;i++)
						{
							TableView v = ct.CompositeTableDef.TableViews[i];
							if (v.Table == f.Table)
							{
								// The new view field is constructed with v as its view; no
								// explicit Add to v.Fields follows.
								TableViewField field = new TableViewField(v);
								field.Name = f.Name;
								field.TableField = f;
							}
						}
					}
				}
			}
            if (schema.Provider != null)
                schema.Provider.EntityFieldsInsertComplete(f);
		}
		/// <summary>
		/// Cleans up after a field is removed from its table. For a DbTableField this removes the
		/// composite table fields that mirror it and the first view field bound to it in each
		/// composite view. For any field kind it then removes the dataset view fields bound to it
		/// and clears join endpoints that use it. Joins lose the endpoint but stay in the relation.
		/// </summary>
		public void EntityFieldsRemoveComplete(TableField f)
		{
			if (f.Table == null || f.Table.Schema == null)
				return;
			Schema schema = f.Table.Schema;
			if (f is DbTableField)
			{
				for (int c=0;c<schema.Tables.Count;c++)
				{
					if (schema.Tables[c] is CompositeTable)
					{
						CompositeTable ct = (CompositeTable)(schema.Tables[c]);
						int n = 0;
						// The index only advances when nothing is removed, so consecutive matches
						// are all caught.
						while (n<ct.Fields.Count)
						{
							CompositeTableField re = (CompositeTableField)ct.Fields[n];
							if (re.TableViewField != null && re.TableViewField.TableField == f)
								ct.Fields.RemoveAt(n);
							else n++;
						}
						for (int i=0;i<ct.CompositeTableDef.TableViews.Count;i++)
						{
							TableView v = ct.CompositeTableDef.TableViews[i];
							for (int j=0;j<v.Fields.Count;j++)
							{
								if (v.Fields[j].TableField == f)
								{
									v.Fields.RemoveAt(j);
									// The break means at most one view field per composite view is
									// removed for f.
									break;
								}
							}
						}
					}
				}
			}
			// Unlike the composite views above, dataset views drop every field bound to f, not
			// just the first.
			for (int c=0;c<schema.DataSetDefs.Count;c++)
			{
				for (int i=0;i<schema.DataSetDefs[c].TableViews.Count;i++)
				{
					TableView vt = schema.DataSetDefs[c].TableViews[i];
					int n = 0;
					while (n<vt.Fields.Count)
					{
						if (vt.Fields[n].TableField == f)
						{
							vt.Fields.RemoveAt(n);
						}
						else n++;
					}
				}
			}
			for (int c=0;c<schema.Relations.Count;c++)
			{
				Relation r = schema.Relations[c];
				if (r is CompositeRelation)
					continue;
				SimpleRelation sr = (SimpleRelation)r;
				for (int j=0;j<sr.Joins.Count;j++)
				{
					JoinCondition jc = sr.Joins[j];
					// The join endpoint is set to null rather than the join being removed, so the
					// relation keeps an incomplete join.
					if (jc.ChildField == f)
						jc.ChildField = null;
					if (jc.ParentField == f)
						jc.ParentField = null;
				}
			}
            if (schema.Provider != null)
                schema.Provider.EntityFieldsRemoveComplete(f);
		}
        /// <summary>
        /// Handles all fields of table t being cleared at once: composite fields that mirror any
        /// field of t are removed, views over t in composite and dataset definitions are emptied,
        /// and join endpoints on t are set to null. t.Schema is used without a null check, so t
        /// must belong to a schema.
        /// </summary>
        public void EntityFieldsClearComplete(Table t)
		{
			Schema schema = t.Schema;
			for (int c=0;c<schema.Tables.Count;c++)
			{
				if (schema.Tables[c] is CompositeTable)
				{
					CompositeTable ct = (CompositeTable)(schema.Tables[c]);
					int n = 0;
					while (n<ct.Fields.Count)
					{
						CompositeTableField re = (CompositeTableField)ct.Fields[n];
						// A composite field is removed only when its whole chain (view field,
						// underlying table field, that field's table) leads to t; any null link
						// keeps it.
						if (re.TableViewField != null && (re.TableViewField.TableField != null) && re.TableViewField.TableField.Table == t)
							ct.Fields.RemoveAt(n);
						else
							n++;
					}
					for (int i=0;i<ct.CompositeTableDef.TableViews.Count;i++)
					{
						TableView v = ct.CompositeTableDef.TableViews[i];
						if (v.Table == t)
						{
							v.Fields.Clear();
						}
					}
				}
			}
			for (int c=0;c<schema.DataSetDefs.Count;c++)
			{
				for (int i=0;i<schema.DataSetDefs[c].TableViews.Count;i++)
				{
					TableView vt = schema.DataSetDefs[c].TableViews[i];
					if (vt.Table == t)
						vt.Fields.Clear();
				}
			}
			for (int c=0;c<schema.Relations.Count;c++)
			{
				Relation r = schema.Relations[c];
				if (r is CompositeRelation)
					continue;
				SimpleRelation sr = (SimpleRelation)r;
				for (int j=0;j<sr.Joins.Count;j++)
				{
					JoinCondition jc = sr.Joins[j];
					if (jc.ChildField != null && (jc.ChildField.Table == t))
						jc.ChildField = null;
					if (jc.ParentField != null && (jc.ParentField.Table == t))
						jc.ParentField = null;
				}
			}

            if (schema.Provider != null)
                schema.Provider.EntityFieldsClearComplete(t);
		}
		/// <summary>
		/// Finds the schema and then copies the new name of a field onto the composite view fields
		/// bound to it. Dataset view fields and composite table fields keep their names here. f is
		/// expected to be either a TableViewField or a TableField; for any other Field the as-cast
		/// gives null and reading .Table throws.
		/// </summary>
		public void FieldNameChangeComplete(Field f,string oldName)
		{
			Schema schema=null;
			if (f is TableViewField)
			{
				TableViewField tvf = (TableViewField)f;
				if ((tvf.TableView != null) && (tvf.TableView.Diagram != null))
					schema = tvf.TableView.Diagram is DataSetDef ? tvf.TableView.Diagram.Schema : null;
			}
			else if ((f as TableField).Table != null)
				schema = (f as TableField).Table.Schema;
			if (schema == null) return;
			// A composite field is never the TableField of a composite view field here, so the
			// rename loop is skipped for it.
			if (!(f is CompositeTableField))
			{
				for (int c=0;c<schema.Tables.Count;c++)
				{
					if (schema.Tables[c] is CompositeTable)
					{
						CompositeTable t = (CompositeTable)(schema.Tables[c]);
						for (int i=0;i<t.CompositeTableDef.TableViews.Count;i++)
						{
							TableView v = t.CompositeTableDef.TableViews[i];
							for (int j=0;j<v.Fields.Count;j++)
							{
								TableViewField f1 = v.Fields[j];
								if (f1.TableField == f)
								{
									f1.Name = f.Name;
								}
							}
						}
					}
				}
			}
            if (schema.Provider != null)
                schema.Provider.FieldNameChangeComplete(f, oldName);
		}
        /// <summary>
        /// Adds fields after a table field's primary key flag changes. Phase one runs only when f
        /// is now a key: inside composite definitions, the view field over f becomes a composite
        /// table field if it is free and not yet mirrored. Phase two works on dataset views: a view
        /// showing a composite table gains a view field for the free composite field that mirrors
        /// f, and a view over f's own table gains a view field for f. Nothing here removes fields
        /// when the flag is cleared.
        /// </summary>
        public void TableFieldPrimaryKeyChangeComplete(TableField f)
		{
            Table t = f.Table;
            if (t == null) return;
            Schema schema = t.Schema;
            if (schema == null) return;

			for (int c=0;c<schema.Tables.Count;c++)
			{
				if (schema.Tables[c] is CompositeTable)
				{
					CompositeTable ct = (CompositeTable)(schema.Tables[c]);
					CompositeTableDef cd = ct.CompositeTableDef;
					if (f.PrimaryKey)
					{
						for (int i=0;i<cd.TableViews.Count;i++)
						{
							if (cd.TableViews[i].Table == f.Table)
							{
								TableViewField fld = null;
								TableView tv = cd.TableViews[i];
								int j;
								// fld stays null when the view has no field for f. The fld != null
								// test below then stops any insert, even if the existence scan
								// matched a composite field with a null TableViewField.
								for (j=0;j<tv.Fields.Count;j++)
								{
									if (tv.Fields[j].TableField == f)
									{
										fld = tv.Fields[j];
										break;
									}
								}
								bool bExists = false;
								for (int k=0;k<ct.Fields.Count;k++)
								{
									CompositeTableField ctf = (CompositeTableField)ct.Fields[k];
									if (ctf.TableViewField == fld)
									{
										bExists = true;
										break;
									}
								}
								// Three conditions must all hold before the composite field is
								// added: the view field exists, no composite field mirrors it yet,
								// and it is a free primary key. This keeps the composite table
								// free of duplicates and of hidden keys.
								if (!bExists && fld != null && IsFreePrimaryKeyField(fld))
								{
									CompositeTableField ctf = new CompositeTableField(ct,Schema.GetUniqueName(ct.Fields,fld.Name+"_",fld.Name));
									ctf.TableViewField = fld;
								}
							}
						}
					}
				}
			}
            for (int c=0;c<schema.DataSetDefs.Count;c++)
            {
                DataSetDef ds = schema.DataSetDefs[c];
                    for (int i=0;i<ds.TableViews.Count;i++)
                    {
                        TableView vt = ds.TableViews[i];
                        // A dataset view over a composite table needs the composite field that
                        // mirrors f, not f itself; the search uses the first composite field whose
                        // view field is bound to f.
                        if (vt.Table is CompositeTable)
                        {
                            bool bFind = false;
                            CompositeTableField ctf = null;
                            CompositeTable ct = (CompositeTable)vt.Table;
                            for (int j=0;j<ct.Fields.Count;j++)
                            {
                                CompositeTableField lf = (CompositeTableField)ct.Fields[j];
                                if (lf.TableViewField!=null && lf.TableViewField.TableField==f)
                                {
                                    bFind = true;
                                    ctf = lf;
                                    break;
                                }
                            }
                            // IsFreePrimaryKeyField(TableField) is true only for a
                            // CompositeTableField that is a primary key and is not hidden by a
                            // join.
                            if (bFind && IsFreePrimaryKeyField(ctf))
                            {
                                bool bFind2 = false;
                                for (int j=0;j<vt.Fields.Count;j++)
                                {
                                    TableViewField vtf = vt.Fields[j];
                                    if (vtf.TableField == ctf)
                                    {
                                        bFind2=true;
                                        break;
                                    }
                                }
                                if (!bFind2)
                                {
                                    TableViewField vtf = new TableViewField(vt) ;
                                    vtf.TableField = ctf;

									vtf.Name = Schema.GetUniqueName(vt.Fields, ctf.Name + "_",ctf.Name);
								}
                            }
                        }
						else if (vt.Table == f.Table)
						{
							// For a dataset view directly over f's table, the key field is only
							// added when f is a primary key and the schema is not Express.
							if (f.PrimaryKey && (!schema.IsExpress))
							{
								bool bFind3=false;
								for (int j=0;j<vt.Fields.Count;j++)
								{
									TableViewField vtf = vt.Fields[j];
									if (vtf.TableField == f)
									{
										bFind3=true;
										break;
									}
								}
								if (!bFind3)
								{
									TableViewField vtf = new TableViewField(vt) ;
									vtf.Name = Schema.GetUniqueName(vt.Fields,f.Name+"_",f.Name,vtf);
									vtf.TableField = f;
								}
							}
						}
                    }
            }
            // Uses the full null chain from f rather than the local schema; both point at the same
            // schema because t and schema were checked non-null on entry.
            if ((f.Table != null) && (f.Table.Schema != null) && (f.Table.Schema.Provider != null))
                f.Table.Schema.Provider.TableFieldPrimaryKeyChangeComplete(f);
		}
		/// <summary>
		/// Makes sure that every dataset view over f's table shows f when f is a primary key,
		/// adding a uniquely named view field if one is missing. Unlike the similar branch above,
		/// the Express setting is not checked. Nothing is added for non-key fields.
		/// </summary>
		public void ComplexEntityFieldDiagramEntityFieldChangeComplete(TableField f)
		{
			if (f.Table == null) return;
			Schema schema = f.Table.Schema;
			if (schema == null) return;
			if (f.PrimaryKey)
			{
				for (int c=0;c<schema.DataSetDefs.Count;c++)
				{
					for (int i=0;i<schema.DataSetDefs[c].TableViews.Count;i++)
					{
						TableView vt = schema.DataSetDefs[c].TableViews[i];
						if (vt.Table == f.Table)
						{
							bool b = false;
							for (int j=0;j<vt.Fields.Count;j++)
							{
								if (vt.Fields[j].TableField == f)
								{
									b = true;
									break;
								}
							}
							if (!b)
							{
								TableViewField vtf = new TableViewField(vt) ;
								vtf.Name = Schema.GetUniqueName(vt.Fields,f.Name + "_",f.Name);
								vtf.TableField = f;
							}
						}
					}
				}
			}
            if (schema.Provider != null)
                schema.Provider.ComplexEntityFieldDiagramEntityFieldChangeComplete(f);
		}
		public void DiagramsInsertComplete(Diagram d)
		{
			// Composite table definitions are internal diagrams, so their insertion is not
			// reported to the provider.
			if (d is CompositeTableDef)
                return;
			Schema schema = d.Schema;
			if (schema == null) return;
			if (schema.Provider != null)
				schema.Provider.DiagramsInsertComplete(d);
		}
		public void DiagramsRemoveComplete(Diagram d)
		{
			// Removing a composite table definition is likewise not reported.
			if (d is CompositeTableDef)
                return;
			Schema schema = d.Schema;
			if (schema == null) return;
			if (schema.Provider != null)
				schema.Provider.DiagramsRemoveComplete(d);
		}
		public void DiagramNameChangeComplete(Diagram d)
		{
			Schema schema = d.Schema;
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramNameChangeComplete(d);
		}
        /// <summary>
        /// When a view bound to a table enters a composite definition, each of its free primary key
        /// fields is mirrored as a new uniquely named composite table field. The schema is then
        /// taken from the DataSetDef, or through the composite definition's table for any other
        /// diagram, so the diagram must be one of these two kinds or the cast throws.
        /// </summary>
        public void DiagramEntitiesInsertComplete(TableView de)
		{
			if (de.Diagram == null)
				return;
			// A view without a table has no fields to mirror, so only the provider is notified.
			if ((de.Table!=null)&&((de.Diagram is CompositeTableDef)))
			{
				CompositeTable t = ((CompositeTableDef)de.Diagram).CompositeTable;
				for (int i=0;i<de.Fields.Count;i++)
				{
					if (IsFreePrimaryKeyField(de.Fields[i]))
					{
						CompositeTableField rf = new CompositeTableField(t,Schema.GetUniqueName(t.Fields,de.Fields[i].Name+"_",de.Fields[i].Name));
						rf.TableViewField = de.Fields[i];
					}
				}
			}
			Schema schema = null;
			if (de.Diagram is DataSetDef)
				schema = de.Diagram.Schema;
			else
			{
				Diagram d = de.Diagram;
				CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
				if (ct!=null)
					schema = ct.Schema;
			}                
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramEntitiesInsertComplete(de);
		}
        /// <summary>
        /// Removes every view relation in the diagram whose parent or child is de. Inside a
        /// composite definition it also removes the composite fields that came from de's fields,
        /// then notifies the provider.
        /// </summary>
        public void DiagramEntitiesRemoveComplete(TableView de)
		{
			if (de.Diagram == null)
				return;

			// The index only advances when nothing is removed, so adjacent view relations on de
			// are all removed.
			for(int i=0;i<de.Diagram.ViewRelations.Count;)
			{
				ViewRelation dr = de.Diagram.ViewRelations[i];
				if((dr.Parent != null) && (dr.Parent.Equals(de)))
				{
					de.Diagram.ViewRelations.RemoveAt(i);
				}
				else if((dr.Child != null) && (dr.Child.Equals(de)))
				{
					de.Diagram.ViewRelations.RemoveAt(i);
				}
				else
					i++;
			}

			Schema schema = null;
			if (de.Diagram is DataSetDef)
				schema = de.Diagram.Schema;
			else
			{
				Diagram d = de.Diagram;
				CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
				if (ct!=null)
					schema = ct.Schema;
                // Restarts from index 0 after each removal, the same pattern as the join cleanup
                // above, so every composite field taken from de goes.
                bool restart = true;
                while (restart)
                {
                    restart = false;
                    for (int i = 0; i < ct.Fields.Count; i++)
                    {
                        CompositeTableField ctf = (CompositeTableField)ct.Fields[i];
                        if (ctf.TableViewField != null && ctf.TableViewField.TableView == de)
                        {
                            ct.Fields.RemoveAt(i);
                            restart = true;
                            break;
                        }
                    }
                }
			}                
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramEntitiesRemoveComplete(de);
		}
		public void DiagramRelationshipsInsertComplete(ViewRelation dr)
		{
			// A view relation without a diagram has nothing to resolve and is dropped silently.
			if (dr.Diagram == null)
				return;

			Schema schema = null;
			if (dr.Diagram is DataSetDef)
				schema = dr.Diagram.Schema;
			else
			{
				Diagram d = dr.Diagram;
				CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
				if (ct!=null)
					schema = ct.Schema;
			}                
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramRelationshipsInsertComplete(dr);
		}
		/// <summary>
		/// Inside a composite definition, removing a view relation can unhide join fields on the
		/// child view. Both ends are re-synced before the provider is told, so those fields become
		/// composite fields again.
		/// </summary>
		public void DiagramRelationshipsRemoveComplete(ViewRelation dr)
		{
			if (dr.Diagram == null)
				return;
			Schema schema = null;
			if (dr.Diagram is DataSetDef)
				schema = dr.Diagram.Schema;
			else
			{
                // CheckFreePrimaries ignores null views, so a view relation with a missing end is
                // still handled.
                CheckFreePrimaries(dr.Parent);
                CheckFreePrimaries(dr.Child);
				Diagram d = dr.Diagram;
				CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
				if (ct!=null)
					schema = ct.Schema;
			}                
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramRelationshipsRemoveComplete(dr);
		}

        /// <summary>
        /// Returns early when the view relation has no relation or no diagram; otherwise it
        /// re-syncs free keys in composite definitions, because a different relation brings
        /// different joins and so hides different fields.
        /// </summary>
        public void ViewRelationRelationChangeComplete(ViewRelation rel)
        {
            if (rel.Relation == null || rel.Diagram == null)
                return;

            Schema schema = null;
            if (rel.Diagram is DataSetDef)
                schema = rel.Diagram.Schema;
            else
            {
                CheckFreePrimaries(rel.Parent);
                CheckFreePrimaries(rel.Child);
                Diagram d = rel.Diagram;
                CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
                if (ct != null)
                    schema = ct.Schema;
            }
            if (schema != null && schema.Provider != null)
                schema.Provider.ViewRelationRelationChangeComplete(rel);
        }


		/// <summary>
		/// Changing an end of a view relation only matters inside a composite definition. Both the
		/// new ends are re-synced, and CheckFreePrimaries itself notifies the provider for each
		/// view.
		/// </summary>
		public void ViewRelationParentChangeComplete(ViewRelation vr)
		{	
			if (vr.Diagram is CompositeTableDef)
			{
                CheckFreePrimaries(vr.Parent);
                CheckFreePrimaries(vr.Child);
			}
		}
		/// <summary>
		/// Same re-sync as for a parent change, since hiding depends on both ends of the view
		/// relation.
		/// </summary>
		public void ViewRelationChildChangeComplete(ViewRelation vr)
		{
			if (vr.Diagram is CompositeTableDef)
			{
                CheckFreePrimaries(vr.Parent);
                CheckFreePrimaries(vr.Child);
			}
		}
        /// <summary>
        /// Synchronizes the fields of the composite table with the free primary key fields of a table view.
        /// </summary>
        /// <param name="tv"></param>
        protected virtual void CheckFreePrimaries(TableView tv)
        {
            // Works in two passes over the view's fields. First it removes the composite fields
            // that mirror fields now hidden by a join. Then it adds a uniquely named composite
            // field for each free primary key field that is not yet mirrored. For example, a key
            // Id joined as the child of a view relation is hidden, so its composite field goes;
            // once that view relation is removed, Id is free again and gets a composite field
            // back.
            if (tv == null) return;
            Schema schema = null;
            // Views outside a composite definition have no composite table to sync, and nothing
            // happens for them.
            if (tv.Diagram is CompositeTableDef)
            {
                CompositeTable ct = ((CompositeTableDef)tv.Diagram).CompositeTable;
                if (ct == null)
                    return;

                schema = ct.Schema;

                for (int i = 0; i < tv.Fields.Count; i++)
                {
                    if (IsHiddenRelatedField(tv.Fields[i]))
                    {
                        int k = 0;
                        // All composite fields that mirror the hidden view field are removed; the
                        // index advances only when nothing is removed.
                        while (k < ct.Fields.Count)
                        {
                            CompositeTableField item = (CompositeTableField)ct.Fields[k];
                            if (item.TableViewField == tv.Fields[i])
                                ct.Fields.RemoveAt(k);
                            else
                                k++;
                        }
                    }
                }

                for (int i = 0; i < tv.Fields.Count; i++)
                {
                    // A hidden field fails this test, so the second pass never re-adds what the
                    // first pass removed.
                    bool isFree = IsFreePrimaryKeyField(tv.Fields[i]);
                    if (isFree)
                    {
                        bool flag = false;
                        for (int j = 0; j < ct.Fields.Count; j++)
                        {
                            CompositeTableField cf = (CompositeTableField)ct.Fields[j];
                            if (cf.TableViewField == tv.Fields[i])
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            CompositeTableField rf = new CompositeTableField(ct, Schema.GetUniqueName(ct.Fields, tv.Fields[i].Name + "_", tv.Fields[i].Name));
                            rf.TableViewField = tv.Fields[i];
                        }
                    }
                }
				// Whatever triggered the sync, the provider is told through
				// DiagramEntityVisibilityChanged.
				if (schema!=null && schema.Provider!=null)
					schema.Provider.DiagramEntityVisibilityChanged(tv);

            }
        }


		/// <remarks>Diagram entity name changed</remarks>
        public void DiagramEntityNameChangeComplete(TableView de)
		{
			// Resolves the schema the same way as the other view handlers and forwards the rename;
			// nothing else is updated.
			if (de.Diagram == null)
				return;
			Schema schema = null;
			
			if (de.Diagram is DataSetDef)
				schema = de.Diagram.Schema;
			else
			{
				Diagram d = de.Diagram;
				CompositeTable ct = ((CompositeTableDef)d).CompositeTable;
				if (ct!=null)
					schema = ct.Schema;
			}                
			if (schema!=null && schema.Provider!=null)
				schema.Provider.DiagramEntityNameChangeComplete(de);
		}

		/// <summary>
		/// Diagram entity entity changed , remove all relations.
		/// </summary>
        public void DiagramEntityEntityDefChangeComplete(TableView de, Table oldValue)
		{
			// Rebinds everything that depends on de after its table changes. View relations on de
			// that refer to a relation are dropped, while those with a null Relation stay. The
			// view's fields are then retrieved again, and in a composite definition the composite
			// fields taken from de are rebuilt from its new free keys. The provider is notified
			// through DiagramEntityMoved.
			if (de.Diagram == null)
				return;

			Schema schema = null;
            bool restart = true;
            // Restarts the scan after each removal so that shifted view relations are still
            // checked.
            while (restart)
            {
                restart = false;
                for (int i = 0; i < de.Diagram.ViewRelations.Count; i++)
                {
                    if ((de.Diagram.ViewRelations[i].Parent == de) || (de.Diagram.ViewRelations[i].Child == de))
                    {
                        if (de.Diagram.ViewRelations[i].Relation != null)
                        {
                            de.Diagram.ViewRelations.RemoveAt(i);
                            restart = true;
                            break;
                        }
                    }
                }
            }
			// Runs after the stale view relations are gone and before the composite fields are
			// rebuilt, so the free key test below reads the fields it leaves on de with only the
			// remaining relations.
			de.RetrieveFields();
			if (de.Diagram is CompositeTableDef)
			{
				CompositeTable ct = ((CompositeTableDef)de.Diagram).CompositeTable;
				int i = 0;
				while (i < ct.Fields.Count)
				{
					CompositeTableField ctf = (CompositeTableField)ct.Fields[i];
					// All composite fields from de are removed before any are added, so the
					// rebuilt set matches the new table and no old entries are left.
					if (ctf.TableViewField != null && ctf.TableViewField.TableView == de)
						ct.Fields.RemoveAt(i);
					else
						i++;
				}
				for (int i1 = 0; i1 < de.Fields.Count; i1++)
				{
					if (IsFreePrimaryKeyField(de.Fields[i1]))
					{
						CompositeTableField rf = new CompositeTableField(ct, Schema.GetUniqueName(ct.Fields, de.Fields[i1].Name + "_", de.Fields[i1].Name));
						rf.TableViewField = de.Fields[i1];
					}
				}
				if (ct != null) 
					schema = ct.Schema;
			}
			else
				schema = de.Diagram.Schema;
			if (schema != null && schema.Provider != null)
				schema.Provider.DiagramEntityMoved(de);
		}
		/// <summary>
		/// When a field leaves a view inside a composite definition, every composite table field
		/// mirroring it is removed. The provider is reached through the view's owner schema instead
		/// of through the diagram.
		/// </summary>
		public void DiagramEntityFieldsRemoveComplete(TableViewField f)
		{
			TableView dw = f.TableView;
			if (dw == null)
				return;
			if (dw.Diagram is CompositeTableDef)
			{
				CompositeTableDef cd = (CompositeTableDef)dw.Diagram;
				CompositeTable ct = cd.CompositeTable;
                bool restart = true;
                while (restart)
                {
                    restart = false;
                    for (int i = 0; i < ct.Fields.Count; i++)
                    {
                        CompositeTableField ctf = (CompositeTableField)ct.Fields[i];
                        if (ctf.TableViewField == f)
                        {
                            ct.Fields.RemoveAt(i);
                            restart = true;
                            break;
                        }
                    }
                }
			}
			if (dw.OwnerSchema != null && dw.OwnerSchema.Provider != null)
				dw.OwnerSchema.Provider.DiagramEntityFieldsRemoveComplete(f);
		}
		/// <summary>
		/// Only forwards the insert; a new view field gets a composite field through
		/// CheckFreePrimaries or the key handlers, not here.
		/// </summary>
		public void DiagramEntityFieldsInsertComplete(TableViewField f)
		{
			TableView dw = f.TableView;
			if (dw == null)
				return;
			if (dw.OwnerSchema!=null && dw.OwnerSchema.Provider!=null)
				dw.OwnerSchema.Provider.DiagramEntityFieldsInsertComplete(f);
		}
        /// <summary>
        /// Removes every use of the removed relation: view relations in composite and dataset
        /// definitions are deleted, and composite relations built on it lose their SimpleRelation.
        /// The loops read r.Schema directly, so r must still belong to a schema on entry.
        /// </summary>
        public void RelationshipsRemoveComplete(Relation r)
		{
			for (int c=0;c<r.Schema.Tables.Count;c++)
			{
				if (r.Schema.Tables[c] is CompositeTable)
				{
					CompositeTable ct = r.Schema.Tables[c] as CompositeTable;
					// The index advances only when nothing is removed, so every view relation on r
					// is deleted.
					for (int i=0;i<ct.CompositeTableDef.ViewRelations.Count;)
					{
						if (ct.CompositeTableDef.ViewRelations[i].Relation==r)
							ct.CompositeTableDef.ViewRelations.RemoveAt(i);
						else i++;
					}
				}
			}
			for (int c=0;c<r.Schema.DataSetDefs.Count;c++)
			{
				for (int i=0;i<r.Schema.DataSetDefs[c].ViewRelations.Count;)
				{
					if (r.Schema.DataSetDefs[c].ViewRelations[i].Relation==r)
						r.Schema.DataSetDefs[c].ViewRelations.RemoveAt(i);
					else i++;
				}
			}
            if (r is SimpleRelation)
            {
                for (int i = 0; i < r.Schema.Relations.Count; i++)
                {
                    if (r.Schema.Relations[i] is CompositeRelation)
                    {
                        CompositeRelation cr = r.Schema.Relations[i] as CompositeRelation;
                        if (cr.SimpleRelation == r)
                            cr.SimpleRelation = null;
                    }
                }
            }
			if (r.Schema != null && r.Schema.Provider!=null)
				r.Schema.Provider.RelationshipsRemoveComplete(r);
		}
		/// <summary>
		/// The following handlers only forward to the provider after null checks.
		/// </summary>
		public void RelationshipsInsertComplete(Relation r)
		{
			if (r.Schema != null && r.Schema.Provider!=null)
				r.Schema.Provider.RelationshipsInsertComplete(r);
		}
		public void RelationshipNameChangeComplete(Relation r)
		{
			if (r == null || r.Schema == null)
				return;
			if (r.Schema.Provider != null)
				r.Schema.Provider.RelationshipNameChangeComplete(r);
		}
		public void RelationshipParentChangeComplete(Relation r)
		{
			if (r == null || r.Schema == null)
				return;
			if (r.Schema.Provider != null)
				r.Schema.Provider.RelationshipParentChangeComplete(r);
		}
		public void RelationshipChildChangeComplete(Relation r)
		{
			if (r == null || r.Schema == null)
				return;
			if (r.Schema.Provider != null)
				r.Schema.Provider.RelationshipChildChangeComplete(r);
		}
		/// <summary>
		/// Every link from the join to the provider must exist, or the call is skipped.
		/// </summary>
		public void RelationshipJoinsRemoveComplete(JoinCondition join)
		{
			if (join == null || join.OwnerSchema == null || join.OwnerSchema.Provider == null)
				return;
			join.OwnerSchema.Provider.RelationshipJoinsRemoveComplete(join);
		}
		/// <summary>
		/// A join endpoint change can hide or unhide key fields, so free keys are re-synced; the
		/// provider is not called directly here.
		/// </summary>
		public void RelationshipJoinParentFieldChangeComplete(JoinCondition join)
		{
            RefreshFreePrimariesForJoin(join);
		}
		public void RelationshipJoinChildFieldChangeComplete(JoinCondition join)
		{
            RefreshFreePrimariesForJoin(join);
		}
        /// <summary>
        /// Re-syncs free keys on every composite view joined through the relation that owns this
        /// join. Nothing happens while the owner's InsertStatus is set. arr records the views
        /// already synced, so each one is checked once per composite table. For example, view
        /// relations (A,B) and (A,C) on the same relation sync A, B and C once each.
        /// </summary>
        private void RefreshFreePrimariesForJoin(JoinCondition c)
        {
            if (c.Owner.InsertStatus)
                return;
            for (int i = 0; i < c.OwnerSchema.Tables.Count; i++)
                if (c.OwnerSchema.Tables[i] is CompositeTable)
                {
                    ArrayList arr = new ArrayList();
                    CompositeTable ct = c.OwnerSchema.Tables[i] as CompositeTable;
                    for (int k = 0; k < ct.CompositeTableDef.ViewRelations.Count; k++)
                    {
                        ViewRelation vr = ct.CompositeTableDef.ViewRelations[k];
                        if (ct.CompositeTableDef.ViewRelations[k].Relation == c.Owner.Relation)
                        {
                            if (arr.IndexOf(vr.Parent) == -1)
                            {
                                arr.Add(vr.Parent);
                                CheckFreePrimaries(ct.CompositeTableDef.ViewRelations[k].Parent);
                            }
                            if (arr.IndexOf(vr.Child) == -1)
                            {
                                arr.Add(vr.Child);
                                CheckFreePrimaries(ct.CompositeTableDef.ViewRelations[k].Child);
                            }
                        }
                    }
                }
        }
		#endregion

		#region Connections

		/// <summary>
		/// Connection handlers only forward after checking the connection and its schema.
		/// </summary>
		public void ConnectionsRemoveComplete(Connection c)
		{
			if (c == null || c.Schema == null)
				return;
			if (c.Schema.Provider != null)
				c.Schema.Provider.ConnectionsRemoveComplete(c);
		}
		public void ConnectionsInsertComplete(Connection c)
		{
			if (c == null || c.Schema == null)
				return;
			if (c.Schema.Provider != null)
				c.Schema.Provider.ConnectionsInsertComplete(c);
		}
		public void ConnectionNameChangeComplete(Connection c)
		{
			if (c == null || c.Schema == null)
				return;
			if (c.Schema.Provider != null)
				c.Schema.Provider.ConnectionNameChangeComplete(c);
		}
		#endregion

		/// <summary>
		/// A TableView is reported as resized, while any other object is cast to Table and reported
		/// as changed, so other types throw. A view in a composite definition resolves its schema
		/// through the composite table; in any other diagram kind schema stays null and nothing is
		/// reported.
		/// </summary>
		public void DesignTimeInfoChangeComplete(object schemaObj)
		{
			Schema schema = null;
			if (schemaObj is TableView)
			{
				TableView obj = (TableView)schemaObj;
				
				if (obj.Diagram is DataSetDef)
                    schema = obj.Diagram.Schema;
				else if (obj.Diagram is CompositeTableDef)
				{
					CompositeTable ct = ((CompositeTableDef)obj.Diagram).CompositeTable;
					schema = ct.Schema;
				}
				if (schema !=null && schema.Provider!=null)
					schema.Provider.DiagramEntityResized(obj);
			}
			else
			{
				Table obj = (Table)schemaObj;
				schema = obj.Schema;
				if (schema !=null && schema.Provider!=null)
					schema.Provider.TableChanged(obj);
			}
		}



		/// <summary>
		/// Dispatches on the runtime type; any object that is not a table, table field, relation or
		/// connection counts as not in use.
		/// </summary>
		internal static bool IsObjectInUse(object o)
		{
			if (o is Table)
				return IsTableInUse((Table)o);
			else if (o is TableField)
				return IsFieldInUse((TableField)o);
			else if (o is Relation)
				return IsRelationInUse((Relation)o);
			else if (o is Connection)
				return IsConnectionInUse((Connection)o);
			return false;
		}

		/// <summary>
		/// A table counts as in use when any view or relation refers to it. Only DbTable instances
		/// are looked for inside composite definitions; any table kind is checked against dataset
		/// views and relation ends. A table without a schema is never in use.
		/// </summary>
		private static bool IsTableInUse(Table t)
		{
			Schema schema = t.Schema;
			if (schema == null)
				return false;

			if (t is DbTable)
            {
                for (int i = 0; i < schema.Tables.Count; i++)
                    if (schema.Tables[i] is CompositeTable)
                    {
                        CompositeTable ct = (CompositeTable)(schema.Tables[i]);
                        for (int j = 0; j < ct.CompositeTableDef.TableViews.Count; j++)
                            if (ct.CompositeTableDef.TableViews[j].Table == t)
                                return true;
                    }
            }

            for (int i = 0; i < schema.DataSetDefs.Count; i++)
            {
                DataSetDef dataset = schema.DataSetDefs[i];
                for (int j = 0; j < dataset.TableViews.Count; j++)
                {
                    TableView dt = dataset.TableViews[j];
                    if (dt.Table == t)
                        return true;
                }
            }
			for (int i=0;i<schema.Relations.Count;i++)
			{
				if ((schema.Relations[i].Parent == t) || (schema.Relations[i].Child == t))
					return true;
			}
			return false;
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public static bool IsFieldInUse(TableField f)
		{
			return IsFieldInUseCore(f, false);
		}

		/// <summary>
		/// With ignoreDatasetCheck set, the composite and dataset checks are skipped and only join
		/// endpoints of simple relations count as use.
		/// </summary>
		internal static bool IsFieldInUseCore(TableField f, bool ignoreDatasetCheck)
		{
			Table t = f.Table;
			if (t == null)
				return false;
			Schema schema = t.Schema;
			if (schema == null)
				return false;

			if (!ignoreDatasetCheck)
			{
				// A composite field is never mirrored by another composite field, so the composite
				// scan is skipped for it.
				if (!(f is CompositeTableField))
				{
					for (int i = 0; i < schema.Tables.Count; i++)
					{
						if (schema.Tables[i] is CompositeTable)
						{
							CompositeTable ct = (CompositeTable)(schema.Tables[i]);
							for (int j = 0; j < ct.Fields.Count; j++)
							{
								CompositeTableField re = (CompositeTableField)ct.Fields[j];
								if (re.TableViewField != null && (re.TableViewField.TableField == f))
									return true;
							}
						}
					}
				}
				for (int i = 0; i < schema.DataSetDefs.Count; i++)
				{
					for (int j = 0; j < schema.DataSetDefs[i].TableViews.Count; j++)
					{
						TableView vt = schema.DataSetDefs[i].TableViews[j];
						for (int k = 0; k < vt.Fields.Count; k++)
						{
							if (vt.Fields[k].TableField == f)
								return true;
						}
					}
				}
			}
			for (int c = 0; c < schema.Relations.Count; c++)
			{
				if (schema.Relations[c] is SimpleRelation)
				{
					SimpleRelation sr = (SimpleRelation)(schema.Relations[c]);
					for (int j = 0; j < sr.Joins.Count; j++)
					{
						if ((sr.Joins[j].ParentField == f) || (sr.Joins[j].ChildField == f))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A relation is in use while any view relation shows it or any composite relation is built
		/// on it.
		/// </summary>
		private static bool IsRelationInUse(Relation r)
		{
			Schema schema = r.Schema;
			if (schema == null)
				return false;

			for (int i = 0; i < schema.Tables.Count; i++)
			{
				if (schema.Tables[i] is CompositeTable)
				{
					CompositeTable t = (CompositeTable)schema.Tables[i];
					for (int j = 0; j < t.CompositeTableDef.ViewRelations.Count; j++)
					{
						if (t.CompositeTableDef.ViewRelations[j].Relation != null)
							if (t.CompositeTableDef.ViewRelations[j].Relation == r)
								return true;
					}
				}
			}
            for (int i = 0; i < schema.DataSetDefs.Count; i++)
            {
                DataSetDef dataset = schema.DataSetDefs[i];
                for (int j = 0; j < dataset.ViewRelations.Count; j++)
                {
                    ViewRelation rel = dataset.ViewRelations[j];
                    if (rel.Relation != null && rel.Relation == r)
                        return true;
                }
            }
			for (int i = 0; i < schema.Relations.Count; i++)
			{
				if (schema.Relations[i] is CompositeRelation)
				{
					CompositeRelation c = (CompositeRelation)schema.Relations[i];
					if (c.SimpleRelation == r)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A connection is in use while any DbTable in its schema points at it.
		/// </summary>
		private static bool IsConnectionInUse(Connection c)
		{
			Schema schema = c.Schema;
			if (schema == null)
				return false;

			for (int i = 0; i < schema.Tables.Count; i++)
			{
				if (schema.Tables[i] is DbTable)
				{
					DbTable t = (DbTable)(schema.Tables[i]);
					if (t.Connection == c)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A view field is a free primary key when it is a primary key and no child-side join hides
		/// it.
		/// </summary>
		public static bool IsFreePrimaryKeyField(TableViewField f)
		{

			if (f.PrimaryKey && !IsHiddenRelatedField(f))
				return true;
			return false;
		}
		/// <summary>
		/// Only composite fields can be free keys in this overload; any other table field gives
		/// false.
		/// </summary>
		public static bool IsFreePrimaryKeyField(TableField f)
		{
            if (!(f is CompositeTableField))
                return false;
            CompositeTableField ctf = (CompositeTableField)f;
            if (ctf.PrimaryKey && !(IsHiddenRelatedField(ctf)))
                return true;

			return false;
		}

		/// <summary>
		/// Inside a composite definition, a view field is hidden when its view is the child end of
		/// a view relation and that relation's simple joins use the field on that side. ChildField
		/// matches when the child view shows the relation's child table, and ParentField matches
		/// when it shows the parent table. Outside a composite definition the check moves to the
		/// underlying table field.
		/// </summary>
		public static bool IsHiddenRelatedField(TableViewField f)
		{                  
			if (f == null) 
				return false;
			// Fields in a dataset view reach here too: a field over a composite table field is
			// checked through the composite field's own view field, and the recursion ends at a
			// field that is not a composite field.
			if (f.TableView!=null && f.TableView.Diagram is CompositeTableDef)
			{
				TableView vt = f.TableView;
				Diagram diagram = vt.Diagram;
				for (int i=0; i<diagram.ViewRelations.Count;i++)
				{
					ViewRelation dr = diagram.ViewRelations[i];
					if (dr.Child == vt)
					{
                        SimpleRelation rel = null;
						// Composite relations have no joins, so they never hide a field.
						if (dr.Relation!=null && dr.Relation is SimpleRelation)
                        {
                            rel = (SimpleRelation)dr.Relation;
							for (int j=0;j<rel.Joins.Count;j++)
							{
								if (rel.Joins[j].ChildField == f.TableField
									&& (dr.Child != null)
									&& (dr.Child.Table == rel.Child))
									return true;
								if ((rel.Joins[j].ParentField == f.TableField)
									&& (dr.Child != null) && (dr.Child.Table == rel.Parent))
									return true;
							}
                        }
					}
				}
				return false;
			}
			else
				return IsHiddenRelatedField(f.TableField);
		}
		public static bool IsHiddenRelatedField(TableField f)
		{
			if (!(f is CompositeTableField))
				return false;
			CompositeTableField fld = (CompositeTableField)f;
            TableViewField tvf = fld.TableViewField;
            return IsHiddenRelatedField(tvf);
		}
		/// <summary>
		/// Convenience overload that excludes no tables.
		/// </summary>
		public static DbTable GetDBTable(Connection conn, string dbTableName)
		{
			return GetDBTable(conn,dbTableName,new ArrayList());
		}
		/// <summary>
		/// Returns the first DbTable in the connection's schema whose DbTableName equals the given
		/// name, ignoring case with invariant culture and skipping any table listed in skipThis;
		/// null when none matches. The search covers the whole schema, not just tables using conn.
		/// </summary>
		public static DbTable GetDBTable(Connection conn, string dbTableName, ArrayList skipThis)
		{
			for (int c=0;c<conn.Schema.Tables.Count;c++)
			{
				Table t = conn.Schema.Tables[c];
				if ((t is DbTable) && (skipThis.IndexOf(t)<0))
				{
					DbTable dbt = (DbTable)t;
					if (string.Compare(dbt.DbTableName,dbTableName,true,CultureInfo.InvariantCulture)==0)
						return dbt;
				}
			}
			return null;
		}
		/// <summary>
		/// Matches DbFieldName ignoring case and returns the first hit, or null. Every field of a
		/// DbTable is cast to DbTableField, so that table's fields are expected to be of that type.
		/// </summary>
		public static DbTableField GetDBTableField(Table table,string tableFieldName)
		{
			if (!(table is DbTable))
				return null;
			for (int c=0;c<table.Fields.Count;c++)
			{
				DbTableField obj = (DbTableField)table.Fields[c];
				if (string.Compare(obj.DbFieldName,tableFieldName,true,CultureInfo.InvariantCulture)==0)
					return obj;
			}
			return null;
		}
		
		/// <summary>
		/// Gives new unique names, based on f's current name, to every composite table field that
		/// mirrors f and every dataset view field over f. Each renamed field is passed to
		/// GetUniqueName as the last argument. f must belong to a table in a schema.
		/// </summary>
		public static void ReassignRefFieldNames(TableField f)
		{
			Table t = f.Table;
			for (int c=0;c<t.Schema.Tables.Count;c++)
			{
				if (t.Schema.Tables[c] is CompositeTable)
				{
					CompositeTable ct = (CompositeTable)(t.Schema.Tables[c]);
					for (int i=0;i<ct.Fields.Count;i++)
					{
						CompositeTableField re = (CompositeTableField)ct.Fields[i];
						TableViewField ctf=re.TableViewField;
						if (ctf!=null && ctf.TableField == f)
						{
							string strName = f.Name;
							re.Name = Schema.GetUniqueName(ct.Fields,strName+"_",strName,re);
						}
					}
				}
			}
			for (int c=0;c<t.Schema.DataSetDefs.Count;c++)
			{
				DataSetDef def = t.Schema.DataSetDefs[c];
				for (int i=0;i<def.TableViews.Count;i++)
				{
					if(def.TableViews[i].Table == t)
					{
						TableView vt = def.TableViews[i];
						for (int j=0;j<vt.Fields.Count;j++)
						{
							if (vt.Fields[j].TableField == f)
							{
								string strName = f.Name;
								vt.Fields[j].Name = Schema.GetUniqueName(vt.Fields,strName+"_",strName,vt.Fields[j]);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Adds a view relation for each schema relation that links two views of the dataset. Pairs
		/// are visited once with i &lt; j, and a relation is matched only when its parent is the
		/// table of the earlier view and its child is the table of the later one. Existing view
		/// relations are neither checked nor removed.
		/// </summary>
		public static void RecreateViewRelations(DataSetDef def)
		{
			for (int i=0;i<def.TableViews.Count;i++)
			{
				TableView vt1 = def.TableViews[i];
				for (int j=i+1;j<def.TableViews.Count;j++)
				{
					TableView vt2 = def.TableViews[j];
					Table t1=vt1.Table;
					Table t2=vt2.Table;
					for (int k=0;k<def.Schema.Relations.Count;k++)
					{
						Relation rel=def.Schema.Relations[k];
						if ((rel.Parent==t1)&&(rel.Child==t2))
						{
							ViewRelation vr=new ViewRelation(def,rel);
							vr.Parent=vt1;
							vr.Child=vt2;
							string strname = rel.Parent.Name + " - " + rel.Child.Name;
							// The generated "Parent - Child" name is assigned to the new view
							// relation vr.
							vr.Name = Schema.GetUniqueName(def.ViewRelations, strname + "_", strname);
						}
					}
				}
			}
		}

	}
}
