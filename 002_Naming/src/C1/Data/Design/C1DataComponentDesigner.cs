using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using App.Data;

namespace C1.Data.Design
{
	/// <summary>
	/// Base designer of the business logic and schema components: adds the About verb and gives a
	/// new logic component its standard name.
	/// </summary>
	public class C1DataComponentDesigner : ComponentDesigner
	{
		public C1DataComponentDesigner()
		{
		}

		/// <summary>
		/// The About verb comes first; derived designers insert their verbs after it.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			base.Verbs.Add(new DesignerVerb(String.Format(DesignStrings.AboutMenuText, component.GetType().Name), new EventHandler(OnAboutVerbClicked)));
		}

		/// <summary>
		/// A logic component dropped on the form is renamed to its standard name (for example
		/// "table_" plus its table), made unique in the container.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			BaseLogic logic = Component as BaseLogic;
			if (logic != null)
				DesignTimeHelper.SetName(logic);
		}

		private void OnAboutVerbClicked(object sender, EventArgs e)
		{
			C1.Win.ProviderInfo.ShowAboutBox(this);
		}
	}
}
