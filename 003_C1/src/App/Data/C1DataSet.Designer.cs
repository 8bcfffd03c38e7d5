namespace App.Data
{
    #region ** class TableViewDescriptor

    internal class TableViewDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private C1DataSet dataSet;
        private C1.Data.SchemaObjects.TableView tableView;
        private bool expandable;

        // Methods
        public TableViewDescriptor(C1DataSet dataSet, C1.Data.SchemaObjects.TableView diagEntity, bool expandable)
            : base((expandable ? "_" : "") + diagEntity.Name, null)
        {
            this.dataSet = dataSet;
            this.tableView = diagEntity;
            this.expandable = expandable;
            return;
        }


        // Properties
        public override System.Type ComponentType
        {
            get
            {
                return typeof(C1DataTable);
            }
        }


        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }


        public override System.Type PropertyType
        {
            get
            {
                return typeof(System.ComponentModel.IBindingList);
            }
        }


        // Methods
        public override System.ComponentModel.PropertyDescriptorCollection GetChildProperties(object instance, System.Attribute[] filter)
        {
            return base.GetChildProperties(instance, filter);
        }


        public override object GetValue(object component)
        {
            return new InternalView(this.dataSet, this.tableView, null, this.expandable, null, null);
        }


        public override void SetValue(object component, object value)
        {
            return;
        }


        public override bool CanResetValue(object component)
        {
            return false;
        }


        public override void ResetValue(object component)
        {
            return;
        }


        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }


        // Accessors
        internal C1.Data.SchemaObjects.TableView TableView
        {
            get
            { return this.tableView; }
        }

        internal bool Expandable
        {
            get
            { return this.expandable; }
        }


    }

    #endregion

    #region ** class CustomListItem

    [System.ComponentModel.TypeConverter(typeof(C1.Data.Design.UniversalNullValueConverter))]
    internal class CustomListItem : System.ComponentModel.ICustomTypeDescriptor, System.ComponentModel.IEditableObject
    {
        private System.ComponentModel.ITypedList typedList;
        private System.Collections.IList list;

        // Methods
        internal CustomListItem(System.ComponentModel.ITypedList typedList, System.Collections.IList list)
        {
            this.typedList = typedList;
            this.list = list;
            return;
        }


        System.ComponentModel.AttributeCollection System.ComponentModel.ICustomTypeDescriptor.GetAttributes()
        {
            return new System.ComponentModel.AttributeCollection(new System.Attribute[0]);
        }


        string System.ComponentModel.ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }


        string System.ComponentModel.ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }


        System.ComponentModel.TypeConverter System.ComponentModel.ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }


        System.ComponentModel.EventDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }


        System.ComponentModel.PropertyDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }


        object System.ComponentModel.ICustomTypeDescriptor.GetEditor(System.Type editorBaseType)
        {
            return null;
        }


        System.ComponentModel.EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents()
        {
            return null;
        }


        System.ComponentModel.EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents(System.Attribute[] attributes)
        {
            return null;
        }


        System.ComponentModel.PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties()
        {
            return this.typedList.GetItemProperties(null);
        }


        System.ComponentModel.PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties(System.Attribute[] attributes)
        {
            return ((System.ComponentModel.ICustomTypeDescriptor)this).GetProperties();
        }

        object System.ComponentModel.ICustomTypeDescriptor.GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }

        void System.ComponentModel.IEditableObject.BeginEdit()
        {
            return;
        }


        void System.ComponentModel.IEditableObject.EndEdit()
        {
            return;
        }

        void System.ComponentModel.IEditableObject.CancelEdit()
        {
            if (this.list.Contains(this))
            {
                this.list.Remove(this);
            }
            return;
        }
    }

    #endregion


    #region ** class DescriptorList

    internal class DescriptorList : System.Collections.CollectionBase, System.ComponentModel.ITypedList
    {
        private C1DataSet dataSet;

        // Methods
        internal DescriptorList(C1DataSet dataSet)
        {
            this.dataSet = dataSet;
            base.List.Add(new CustomListItem(this, base.List));
            return;
        }


        internal static string GetBindingPath(C1DataSet dataSet, System.ComponentModel.PropertyDescriptor[] listAccessors, C1.Data.SchemaObjects.TableView tableView)
        {
            if (((listAccessors == null) || (listAccessors.Length == 0)))
            {
                if ((tableView != null))
                {
                    return tableView.Name;
                }
                if ((dataSet.Site != null))
                {
                    return dataSet.Site.Name;
                }
                return "";
            }
            C1.Data.SchemaObjects.Diagram diagram = dataSet.Diagram;
            if ((diagram == null))
            {
                return "";
            }
            diagram.RefreshViews();
            string path = "";
            int startIndex = 0;
            if ((tableView == null))
            {
                TableViewDescriptor descriptor = (listAccessors[0] as TableViewDescriptor);
                if ((descriptor == null))
                {
                    return "";
                }
                tableView = descriptor.TableView;
                startIndex = 1;
            }
            path = tableView.Name;
            int index;
            for (index = startIndex; (index < listAccessors.Length); index = (index + 1))
            {
                RelationPropertyDescriptor relationDescriptor = (listAccessors[index] as RelationPropertyDescriptor);
                if ((relationDescriptor == null))
                {
                    return "";
                }
                path = (path + ("." + relationDescriptor.Relation.Name));
                tableView = relationDescriptor.Relation.Child;
            }
            return path;
        }

        internal static System.ComponentModel.PropertyDescriptorCollection GetBindingProperties(InternalView parentView, C1DataSet dataSet, System.ComponentModel.PropertyDescriptor[] listAccessors, C1.Data.SchemaObjects.TableView tableView)
        {
            C1.Data.SchemaObjects.Diagram diagram = dataSet.Diagram;
            if ((diagram == null))
            {
                return new System.ComponentModel.PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[0]);
            }
            diagram.RefreshViews();
            if (((listAccessors == null) || (listAccessors.Length == 0)))
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                int index;
                C1.Data.SchemaObjects.TableView view;
                for (index = 0; (index < diagram.TableViews.Count); index = (index + 1))
                {
                    view = diagram.TableViews[index];
                    if (((view.Name.Length != 0) & view.ExposedInBinding))
                    {
                        list.Add(new TableViewDescriptor(dataSet, view, false));
                    }
                }
                if (!dataSet.IsWebComponent)
                {
                    int viewIndex;
                    C1.Data.SchemaObjects.TableView parentTable;
                    System.Collections.IEnumerator enumerator;
                    for (viewIndex = 0; (viewIndex < diagram.TableViews.Count); viewIndex = (viewIndex + 1))
                    {
                        parentTable = diagram.TableViews[viewIndex];
                        if (((parentTable.Name.Length != 0) & parentTable.ExposedInBinding))
                        {
                            enumerator = parentTable.Children.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                C1.Data.SchemaObjects.ViewRelation relation = ((C1.Data.SchemaObjects.ViewRelation)(enumerator.Current));
                                if ((relation.ExposedInBinding && ((relation.Child != null) && relation.Child.ExposedInBinding)))
                                {
                                    list.Add(new TableViewDescriptor(dataSet, parentTable, true));
                                    break;
                                }
                            }
                        }
                    }
                }
                return new System.ComponentModel.PropertyDescriptorCollection(((System.ComponentModel.PropertyDescriptor[])(list.ToArray(typeof(System.ComponentModel.PropertyDescriptor)))));
            }
            bool valid = true;
            int startIndex = 0;
            bool expandable = true;
            System.Collections.ArrayList visitedViews = new System.Collections.ArrayList();
            if ((tableView == null))
            {
                TableViewDescriptor descriptor = (listAccessors[0] as TableViewDescriptor);
                if ((descriptor == null))
                {
                    return new System.ComponentModel.PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[0]);
                }
                tableView = descriptor.TableView;
                visitedViews.Add(tableView);
                startIndex = 1;
                expandable = descriptor.Expandable;
            }
            int accessorIndex;
            RelationPropertyDescriptor relationDescriptor;
            for (accessorIndex = startIndex; (valid && ((expandable && (accessorIndex < listAccessors.Length)))); accessorIndex = (accessorIndex + 1))
            {
                relationDescriptor = (listAccessors[accessorIndex] as RelationPropertyDescriptor);
                if ((relationDescriptor == null))
                {
                    valid = false;
                }
                else
                {
                    tableView = relationDescriptor.Relation.Child;
                    if ((tableView == null))
                    {
                        valid = false;
                    }
                    else if ((visitedViews.IndexOf(tableView) != -1))
                    {
                        valid = false;
                    }
                    else
                    {
                        visitedViews.Add(tableView);
                    }
                }
            }
            if ((valid == false))
            {
                return new System.ComponentModel.PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[0]);
            }
            return InternalView.CreateDescriptors(parentView, dataSet, tableView, null, expandable, visitedViews);
        }

        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            if (this.dataSet.IsDisabled)
            {
                return new System.ComponentModel.PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[0]);
            }
            if ((this.dataSet.InDesignMode == false))
            {
                this.dataSet.RefreshStructure();
            }
            return DescriptorList.GetBindingProperties(null, this.dataSet, listAccessors, null);
        }


        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            if (dataSet.IsDisabled)
            {
                return "";
            }
            string prefix = "";
            if (((listAccessors != null) && (listAccessors.Length != 0)))
            {
                TableViewDescriptor descriptor = (listAccessors[0] as TableViewDescriptor);
                if (descriptor.Expandable)
                {
                    prefix = "_";
                }
            }
            return (prefix + DescriptorList.GetBindingPath(this.dataSet, listAccessors, null));
        }

    }
    #endregion
}
