namespace C1.Util.Localization
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Applies to every attribute target except generic parameters.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All & ~System.AttributeTargets.GenericParameter)]
	class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private string key = null;

		public LocalizedDescriptionAttribute(string key)
		{
			this.key = key;
			// Until Description is first read, the key itself serves as the description text.
			base.DescriptionValue = key;
		}

		public LocalizedDescriptionAttribute(string key, string description)
		{
			this.key = key;
			base.DescriptionValue = description;
		}

		public override string Description
		{
			get
			{
				if(key != null)
				{
					String localizedValue = Localizer.GetDescription(key);
					if(localizedValue != null)
						base.DescriptionValue = localizedValue;
					// The key is cleared after the first lookup, so Localizer.GetDescription runs at most
					// once; a null result keeps the text set in the constructor.
					key = null;
				}
				return base.Description;
			}
		}
	}

	[System.AttributeUsage(System.AttributeTargets.All & ~System.AttributeTargets.GenericParameter)]
	class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		private string localizedName = null;

		public LocalizedCategoryAttribute(string name) : base(name)
		{}

		protected override System.String GetLocalizedString(System.String value)
		{
			if(localizedName != null)
			{
				return localizedName;
			}
			// The result is cached in localizedName. A null from Localizer.GetCategory falls back to the
			// unlocalized name.
			localizedName = Localizer.GetCategory(value);
			if (localizedName == null)
			{
				localizedName = value;
			}
			return localizedName;
		}
	}
}
