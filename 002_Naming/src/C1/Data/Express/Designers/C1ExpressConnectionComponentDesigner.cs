/*
 * Adds two design-time verbs to the base verbs of a C1ExpressConnection. EditVerbClicked opens the
 * relations editor through ExpressDesignActions.EditRelations. RelationsVerbClicked exports the
 * connection's DataSet through C1DataSetDesigner.ExportToXml.
 */
namespace C1.Data.Express.Designers
{
	public class C1ExpressConnectionComponentDesigner : C1.Data.Design.BaseFormAwareDesigner
	{
		System.ComponentModel.Design.DesignerVerb editXSDVerb;
		System.ComponentModel.Design.DesignerVerb relationsVerb;
		public C1ExpressConnectionComponentDesigner()
		{
		}
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				System.ComponentModel.Design.DesignerVerbCollection verbs=base.Verbs;

				// Each verb is built once and cached in its field. The IndexOf check keeps it from
				// being added a second time on later reads when base.Verbs hands back the same
				// collection.
				if (editXSDVerb==null)
					editXSDVerb = new System.ComponentModel.Design.DesignerVerb(C1.Data.Design.DesignStrings.EditRelationsMenuText, new System.EventHandler(EditVerbClicked));
				if(verbs.IndexOf(editXSDVerb)==-1)
					verbs.Add(editXSDVerb);

				if (relationsVerb==null)
					relationsVerb = new System.ComponentModel.Design.DesignerVerb(C1.Data.Design.DesignStrings.SaveXmlSchemaMenuText, new System.EventHandler(RelationsVerbClicked));
				if(verbs.IndexOf(relationsVerb)==-1)
					verbs.Add(relationsVerb);

				return verbs;
			}
		}

		internal void EditVerbClicked(object sender, System.EventArgs e)
		{
			// With 'as', a component of another type reaches EditRelations as null.
			C1.Data.Express.C1ExpressConnection conn=this.Component as C1.Data.Express.C1ExpressConnection;
			ExpressDesignActions.EditRelations(conn);

		}
		internal void RelationsVerbClicked(object sender, System.EventArgs e)
		{
			// The direct cast throws if the component is not a C1ExpressConnection.
			C1.Data.Design.C1DataSetDesigner.ExportToXml(((C1.Data.Express.C1ExpressConnection)(this.Component)).DataSet);
		}
	} // class
}
