using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win
{
	/// <summary>
	/// The licence provider of the components, named by [LicenseProvider(typeof(ProviderInfo))].
	/// No licence key format exists, so nothing is read or checked and every component gets an
	/// evaluation licence; a full licence is never granted. The trial rules of the components that
	/// ask Validate (C1DataSet) therefore always apply.
	/// </summary>
	internal class ProviderInfo : LicenseProvider
	{
		/// <summary>
		/// Called by LicenseManager.Validate. Always returns an evaluation licence, never null, so
		/// construction goes on.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return new EvaluationLicense();
		}

		/// <summary>
		/// Tells a component how it is licensed: always an evaluation, never licensed.
		/// </summary>
		public static LicenseInfo Validate(Type type, object instance)
		{
			return new LicenseInfo(true, false);
		}

		/// <summary>
		/// Shows a plain modal About box naming the component's type and its assembly version and
		/// saying that it runs as an evaluation. A designer passes itself; its component is named.
		/// </summary>
		public static void ShowAboutBox(object component)
		{
			IDesigner designer = component as IDesigner;
			if(designer != null)
			{
				component = designer.Component;
			}
			Type type = component.GetType();

			using(Form aboutBox = new Form())
			{
				Label infoLabel = new Label();
				Button okButton = new Button();

				infoLabel.Location = new Point(12, 12);
				infoLabel.Size = new Size(296, 64);
				infoLabel.Text = type.FullName + Environment.NewLine
					+ "Version " + type.Assembly.GetName().Version + Environment.NewLine + Environment.NewLine
					+ "Evaluation version.";

				okButton.Location = new Point(233, 84);
				okButton.Size = new Size(75, 23);
				okButton.Text = "OK";
				okButton.DialogResult = DialogResult.OK;

				aboutBox.Text = "About " + type.Name;
				aboutBox.ClientSize = new Size(320, 119);
				aboutBox.Controls.Add(infoLabel);
				aboutBox.Controls.Add(okButton);
				aboutBox.AcceptButton = okButton;
				aboutBox.CancelButton = okButton;
				aboutBox.FormBorderStyle = FormBorderStyle.FixedDialog;
				aboutBox.MaximizeBox = false;
				aboutBox.MinimizeBox = false;
				aboutBox.ShowInTaskbar = false;
				aboutBox.StartPosition = FormStartPosition.CenterScreen;
				aboutBox.ShowDialog();
			}
		}

		/// <summary>
		/// The licence object LicenseManager.Validate hands to the component. It carries no key.
		/// </summary>
		private class EvaluationLicense : License
		{
			public override string LicenseKey
			{
				get { return String.Empty; }
			}

			public override void Dispose()
			{
			}
		}
	}

	/// <summary>
	/// The answer of ProviderInfo.Validate.
	/// </summary>
	internal class LicenseInfo
	{
		private bool isEvaluation;
		private bool isLicensed;

		internal LicenseInfo(bool isEvaluation, bool isLicensed)
		{
			this.isEvaluation = isEvaluation;
			this.isLicensed = isLicensed;
		}

		/// <summary>
		/// True when the component runs as an evaluation.
		/// </summary>
		public bool IsEvaluation
		{
			get { return isEvaluation; }
		}

		/// <summary>
		/// True only for a full licence, which nothing grants.
		/// </summary>
		public bool IsLicensed
		{
			get { return isLicensed; }
		}
	}
}
