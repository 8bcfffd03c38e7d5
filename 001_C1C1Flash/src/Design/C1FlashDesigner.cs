using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using C1.Win;
using C1.Util.Localization;

namespace C1.C1Flash.Design
{
	/// <summary>
	/// Designer of C1FlashMovie and C1FlashCanvas: adds the About verb.
	/// </summary>
	public class C1FlashDesigner : ComponentDesigner
	{
		/// <summary>
		/// Adds the About verb, named after the component's type.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.Verbs.Add(new DesignerVerb(string.Format(Localizer.GetString("About {0}..."), component.GetType().Name), new EventHandler(OnAbout)));
		}

		private void OnAbout(object sender, EventArgs e)
		{
			ProviderInfo.ShowAboutBox(this);
		}
	}
}
