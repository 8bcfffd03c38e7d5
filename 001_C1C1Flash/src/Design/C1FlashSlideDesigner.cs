using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using C1.Win;
using C1.Util.Localization;
using C1.C1Flash.SlideDesigner;

namespace C1.C1Flash.Design
{
	/// <summary>
	/// Designer of C1FlashSlide: adds the verb that opens the slide designer and the About verb.
	/// </summary>
	public class C1FlashSlideDesigner : ComponentDesigner
	{
		/// <summary>
		/// Adds the slide designer verb and the About verb, named after the component's type.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.Verbs.Add(new DesignerVerb(Localizer.GetString("Slide Designer..."), new EventHandler(OnSlideDesigner)));
			this.Verbs.Add(new DesignerVerb(string.Format(Localizer.GetString("About {0}..."), component.GetType().Name), new EventHandler(OnAbout)));
		}

		/// <summary>
		/// Opens the slide designer on the slide. Its OK button writes the settings into the slide;
		/// the change is then reported, so the designer host saves the new values.
		/// </summary>
		private void OnSlideDesigner(object sender, EventArgs e)
		{
			C1FlashSlide slide = (C1FlashSlide)this.Component;
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			using (SlideDesignerForm form = new SlideDesignerForm(slide))
			{
				if (changeService != null)
				{
					changeService.OnComponentChanging(slide, null);
				}
				if (form.ShowDialog() == DialogResult.OK && changeService != null)
				{
					changeService.OnComponentChanged(slide, null, null, null);
				}
			}
		}

		private void OnAbout(object sender, EventArgs e)
		{
			ProviderInfo.ShowAboutBox(this);
		}
	}
}
