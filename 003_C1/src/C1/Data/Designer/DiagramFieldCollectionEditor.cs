/*
 * Collection editor for the fields of a table view, supplying the item operations that
 * BaseCollectionEditor calls: add, remove, rename, copy and paste through the schema controller's
 * field clipboard, swap and sort. BeforeEdit restores the editor's splitter position and form
 * state from settings keyed by the form name, and AfterEdit refreshes the table view in its
 * diagram and saves them back, so the two bracket each editing session. Icons are chosen per field
 * by GetObjectId.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Common;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
	public class DiagramFieldCollectionEditor : BaseCollectionEditor
	{
		public DiagramFieldCollectionEditor(Type type)
			: base(type)
		{
			enableRename = true;
			editorTitle = Consts.FieldsCaption;
		}

		public override object AddItem()
		{
			TableViewFieldCollection coll = (TableViewFieldCollection)editedValue;
			// New fields get a name from Schema.GetUniqueName with the "Field_" and "Field"
			// arguments and start typed as string.
			string currentName = Schema.GetUniqueName(coll, "Field_", "Field");
			TableView view = coll.TableView;
			// The field is only created here, not added to coll; it is returned to the base
			// editor.
			TableViewField tableViewField = new TableViewField(view);
			tableViewField.Name = currentName;
			tableViewField.Type = typeof( string );
			return tableViewField;
		}

		public override bool RemoveItem(object obj)
		{
			TableViewFieldCollection coll = (TableViewFieldCollection)editedValue;
			TableViewField tableField = (TableViewField)obj;
			int index;
			
			// Returns false when the field is not in this collection, so nothing is removed.
			if( (index=coll.IndexOf( tableField ))>-1 )
			{
				coll.RemoveAt( index );
				return true;
			}
			
			return false;
		}
		public override bool RenameItem(object obj, string newName)
		{
			TableView tView = ((TableViewField)obj).TableView;
			
			bool foundSameName=false;
			for( int i=0; i<tView.Fields.Count; i++ )
			{
				// Names are compared case-insensitively with the invariant culture, skipping the
				// field itself; renaming "Name" to "NAME" on the same field is allowed, but
				// renaming to "name" while another field is called "Name" is refused and returns
				// false.
				if( string.Compare( tView.Fields[i].Name, newName, true, CultureInfo.InvariantCulture) == 0 
					&& tView.Fields[i]!=obj )
				{
					foundSameName=true;	
					break;
				}
			}
			if(!foundSameName)
			{
				((TableViewField)obj).Name = newName;
			}

			return !foundSameName;
		}
		public override string GetItemText(object obj)
		{
			return ((TableViewField)obj).Name;
		}
		public override void CopyItemsToClipboard(ArrayList items)
		{
			MainForm.SchemaController.FieldClipboard.CopyDiagramEntityFields(items);
		}
		public override void PasteFromClipboard()
		{
			MainForm.SchemaController.FieldClipboard.Paste(MainForm.ActiveSchema,editedValue);
		}

								
		public override void BeforeEdit()
		{
			editorForm.Name = "TableViewFieldsEditor";
			// The default splitter position "0.5" is written in invariant culture so it parses the
			// same under any locale.
			string res = ApplicationServices.GetRegValue(editorForm.Name, "SplitterPosition", 0.50.ToString(CultureInfo.InvariantCulture)).ToString(); 
			double sp = 0;

			try
			{
				sp = System.Double.Parse(res, CultureInfo.InvariantCulture);
			}
			catch{ sp = 0;}

			// An unparsable value leaves sp at 0, and any value outside the open range 0 to 1
			// falls back to 0.5; for example 1.2 becomes 0.5.
			if( sp <= 0 || sp >= 1)
				sp = 0.5; 

			editorCtrl.SplitterPosition  = sp;
			
			ApplicationServices.LoadFormState(editorForm);
		}

		public override void AfterEdit()
		{
			TableViewFieldCollection fields = (TableViewFieldCollection)editedValue;
			TableView tView = fields.TableView;

			MainForm.SchemaController.RefreshDataSetDefTableView(tView.Diagram, tView);

			ApplicationServices.SaveFormState(editorForm);
			ApplicationServices.SetRegValue(editorForm.Name, "SplitterPosition", 
				editorCtrl.SplitterPosition.ToString(CultureInfo.InvariantCulture));
		}
		public override int GetObjectId(object obj)
		{
			TableViewField field = (TableViewField)obj;
			
			// Primary-key fields get the Consts.ErrorCode33 icon, other bound fields
			// Consts.ErrorCode32, and unbound ones Consts.ErrorCode14.
			if(field.PrimaryKey)
				return Consts.ErrorCode33;//primary key icon

			if( field.Bound )
			{
				if( field.PrimaryKey )
					return Consts.ErrorCode33;//primary key icon

				return Consts.ErrorCode32;
			}

			return Consts.ErrorCode14;
			
		}

		public override int NewObjectId
		{
			get
			{
				return Consts.ErrorCode34;
			}
		}
		public override System.Boolean CanPaste()
		{
			// Asks the clipboard's Paste overload with the extra arguments 0, 0 and true and
			// returns its result as the answer.
			return ( MainForm.SchemaController.FieldClipboard.Paste(MainForm.ActiveSchema,editedValue,0,0,true) );
		}
		public override System.Boolean CanCopy(System.Object obj)
		{
			return (obj is TableViewField);
		}
		public override System.Boolean CanRemove(System.Object obj)
		{
			if(obj == null)return false;
			// Fields that C1DataSchemaManager.IsFreePrimaryKeyField reports cannot be removed; a
			// null selection cannot either.
			if(C1DataSchemaManager.IsFreePrimaryKeyField((TableViewField)obj))return false;
			return true;
		}
		public override void DoSwap(int index1,int index2)
		{
			TableViewFieldCollection coll = (TableViewFieldCollection)editedValue;
			object item1 = coll[index1];
			object item2 = coll[index2];
			coll.Swap(index1, index2);
		}
		
		public override bool CanSort{get{return true;}}
		/// <summary>
		/// Selection sort by name using string.CompareTo, which is culture-sensitive: for each
		/// position i it finds the smallest name from i onward and swaps it into place with Swap,
		/// reordering the collection in place.
		/// </summary>
		public override void Sort()
		{
			TableViewFieldCollection fields = (TableViewFieldCollection)editedValue;
			TableViewField curr=null;
			int currIndex=0;
			for(int i = 0; i < fields.Count; i++)
			{
				curr = fields[i];
				currIndex=i;
				for(int j = i; j < fields.Count; j++)
				{
					if(fields[j].Name.CompareTo(curr.Name) < 0)
					{
						curr = fields[j];
						currIndex=j;
					}
				}
				if(i!=currIndex)
					fields.Swap(i, currIndex);
			}
		}

		public override bool CanShowDependencies()
		{
			return true;
		}

	}
}
