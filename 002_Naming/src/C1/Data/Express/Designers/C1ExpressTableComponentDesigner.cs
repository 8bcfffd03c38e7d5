/*
 * Designer for C1ExpressTable components that adds four context-menu verbs, each forwarding to a
 * design action or to a TableAdapterDesignHelper that is created in Initialize and detached in
 * Dispose. The verbs are created once and then reused, so the helper must already exist when the
 * adapter verb runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Data.Express;
using C1.Data.Design;

namespace C1.Data.Express.Designers
{
	public class C1ExpressTableComponentDesigner : BaseFormAwareDesigner
	{
		private TableAdapterDesignHelper schemaDesigner;
		private DesignerVerb consoleVerb;
		private DesignerVerb refreshVerb;
		private DesignerVerb updateVerb;
		private DesignerVerb showDesignerVerb;

		public C1ExpressTableComponentDesigner() : base()
		{
		}

		public override DesignerVerbCollection Verbs
		{
			get 
			{
				DesignerVerbCollection verbs = base.Verbs;

				if(showDesignerVerb == null)
					showDesignerVerb = new DesignerVerb(
                        DesignStrings.CompositeTableEditorMenuText,
                        new EventHandler(OnChangeNameVerbClicked));
				// The getter can run many times, so this check stops a verb already in the base
				// collection from being added again.
				if(verbs.IndexOf(showDesignerVerb) == -1)
					verbs.Add(showDesignerVerb);

				if(updateVerb == null)
					updateVerb = new DesignerVerb(
                        DesignStrings.EditFieldsMenuText,
                        new EventHandler(OnConfigureVerbClicked));
				if(verbs.IndexOf(updateVerb) == -1)
					verbs.Add(updateVerb);

				if(refreshVerb == null)
					refreshVerb = new DesignerVerb(
                        DesignStrings.RetrieveFieldsText,
                        new EventHandler(OnRefreshVerbClicked));

				if(verbs.IndexOf(refreshVerb) == -1)
                    verbs.Add(refreshVerb);


				if(consoleVerb == null)
					consoleVerb = new DesignerVerb(
                        DesignStrings.CreateDataAdapterText,
                        new EventHandler(OpenDatabaseDesigner));
				if(verbs.IndexOf(consoleVerb) == -1)
					verbs.Add(consoleVerb);

				return verbs;
			}
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize (component);

			// The helper is kept for the designer's lifetime and is used by OpenDatabaseDesigner.
			schemaDesigner = new TableAdapterDesignHelper(
				component,
				this);
		}

		protected override void Dispose(bool disposing)
		{
			// Detach releases the helper, and clearing the field makes a repeated Dispose skip it.
			if(disposing && schemaDesigner != null)
			{
				schemaDesigner.Detach();
				schemaDesigner = null;
			}

			base.Dispose (disposing);
		}

		internal void OnChangeNameVerbClicked(object sender, EventArgs e)
		{
			C1ExpressTable table = Component as C1ExpressTable;
            
			DialogResult result = DialogResult.Yes;

			// Only a non-composite table that already has fields triggers the warning; answering
			// No skips the editor, while a composite or empty table goes straight to it.
			if(!C1ExpressDesignTimeHelper.IsComposite(table) && table.Fields.Count > 0)
				result = MessageBox.Show(
    				DesignStrings.DeleteFieldsWarning, 
					DesignStrings.ProductName,
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question);

			if (result == DialogResult.Yes)
			{
				// The table name is held in an object variable so that it can be passed by ref.
				object s = table.DbTableName;
                ExpressDesignActions.EditTableDesigner(table, ref s);
			}
		}

		internal void OnConfigureVerbClicked(object sender, EventArgs e)
		{
            ExpressDesignActions.EditFields(Component as C1ExpressTable, null);  
		}

        internal void OnRefreshVerbClicked(object sender, EventArgs e)
        {
            ExpressDesignActions.ConfirmRefreshTable(Component as C1ExpressTable);
            // Null member and values still report a change, so the host treats the component as
            // modified after the refresh.
            RaiseComponentChanged(null, null, null);
        }

		private void OpenDatabaseDesigner(object sender, EventArgs e)
		{
			schemaDesigner.ConfigureAdapter();   
		}
	}
}
