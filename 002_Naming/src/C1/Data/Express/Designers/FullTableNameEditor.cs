using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Data.Express;
using C1.Data.Design;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Lists the names of the express tables found on the open designers.
	/// </summary>
	public class FullTableNameEditor : BaseEnumEditor
	{
		public FullTableNameEditor() : base()
		{
		}

		/// <summary>
		/// Lists express tables from every open designer. Tables in the edited component's own
		/// container appear by site name, for example "table1". Others are prefixed with their
		/// form's name, for example "Form2.table1".
		/// </summary>
		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			// Lets grab a reference to our designer host
			//
			if (!(context.Instance is IComponent))
				return;
			// find our site
			ISite site = (context.Instance as IComponent).Site;

			if (site == null)
				return;

			// Grab our designerservice from the site
			IDesignerEventService service = site.GetService(typeof(IDesignerEventService)) as IDesignerEventService;

			if (service == null)
				return;

			// Now walk through the list of IDesignerHosts and find all the express table components
			ArrayList possibleTableNames = new ArrayList();
			foreach(IDesignerHost designer in service.Designers)
			{
				// get our container
				IContainer container = designer.Container;
				if (container != null)
				{
					// If a container holds no sited Form, the prefix stays empty and entries from
					// other containers come out as ".table1".
					string name = "";
					// find the name of the form
					for(int i = 0; i < container.Components.Count; i++) 
					{
						IComponent comp = container.Components[i];
						if (comp is Form && comp.Site != null)
						{
							name = comp.Site.Name;
							break;
						}
					}
					// now find the express table components and add 
					// them to the named list.
					for(int i = 0; i < container.Components.Count; i++) 
					{
						IComponent comp = container.Components[i];
						if (comp is C1ExpressTable && comp.Site != null)
						{
							string tableName = "";
							if (container != site.Container)
								tableName = name + ".";
							tableName += comp.Site.Name;

							// The same qualified name can only be listed once. The list is sorted
							// before display.
							if (!possibleTableNames.Contains(tableName))
								possibleTableNames.Add(tableName);
						}
					}
				}
			}
			// now sort and populate the list.
			possibleTableNames.Sort();
			box.Items.AddRange(possibleTableNames.ToArray());
		}
	}
}
