using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Collections;
using C1.C1Flash;

namespace C1.Web.C1Flash.Design
{
	/// <summary>
	/// A UITypeEditor for the Flash name combo box (within ASP.NET)
	/// </summary>
	public class FlashNameEditor : BaseEnumEditor
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FlashNameEditor()
		{
		}

		#region Abstracts
		///<summary>
		///	Fills a listbox with a list of strings. Each string represents 
		///	a possible property value.
		///</summary>
		public override void FillListBox(ListBox box, ITypeDescriptorContext context)
		{
			// get the first element
			ISite site = null;
			// With several objects selected the instance is an array; the first component's site
			// serves for all of them.
			if(context.Instance is Array)
			{
				Array values = context.Instance as Array;
				foreach(object value in values)
				{
					if(value is IComponent)
					{
						site = ((IComponent)value).Site;
						break;
					}
				}
			}
			else
				site = ((IComponent)context.Instance).Site;
			// No site, service, or designer leaves the list empty rather than failing.
			if(site == null)
				return;
			IDesignerEventService ds = site.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
			if(ds == null)
				return;
			ArrayList arrayList = new ArrayList();
			// Components are taken from the active designer's container, not from the edited
			// object's own container.
			IDesignerHost host = ds.ActiveDesigner;
			if(host == null)
				return;
			IContainer container = host.Container;
			if(container != null)
			{
				for(int i = 0; i < container.Components.Count; i++)
				{
					IComponent component = container.Components[i];
					IWebFlashSink flash = container.Components[i] as IWebFlashSink;
					if(component != null)
					{
						// Only sited components implementing IWebFlashSink are listed, by their
						// site name.
						if(flash != null && component.Site != null)
						{
							arrayList.Add(component.Site.Name);
						}
					}
				}
			}
			// Sorted so the drop-down order is alphabetical regardless of container order.
			arrayList.Sort();
			box.Items.AddRange(arrayList.ToArray());
		}
		#endregion
	}
}
