using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Data.Design
{
	/// <summary>
	/// Base designer of the form-aware components (BaseFormAwareComponent and
	/// BaseFormAwareMarshalByValueComponent, its dual): adds the About verb and ties the component
	/// to the form or user control it is placed on.
	/// </summary>
	public class BaseFormAwareDesigner : ComponentDesigner
	{
		public BaseFormAwareDesigner()
		{
		}

		/// <summary>
		/// The component's BindingContextCtrl becomes the root control of the designer (the form or
		/// user control); a root that is no Windows Forms control leaves it as it is. Code loaded
		/// with the form assigns the property after this.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			base.Verbs.Add(new DesignerVerb(String.Format(DesignStrings.AboutMenuText, component.GetType().Name), new EventHandler(OnAboutVerbClicked)));

			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			PropertyDescriptor prop = TypeDescriptor.GetProperties(component)["BindingContextCtrl"];
			if (host != null && prop != null && host.RootComponent is Control)
				prop.SetValue(component, host.RootComponent);
		}

		private void OnAboutVerbClicked(object sender, EventArgs e)
		{
			C1.Win.ProviderInfo.ShowAboutBox(this);
		}
	}
}
