/*
 * Supplies the design-time behavior for the flash control. Initialization adds an About verb and
 * keeps the component for later use. The designer host is then shown a bordered placeholder box
 * sized to the control and labelled with its ID, not the control's real markup.
 */
using System;
using System.Web.UI;
using System.ComponentModel.Design;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Reflection;

namespace C1.Web.C1Flash.Design
{
    /// <summary>
    /// Implements the designer for the <see cref="C1WebFlash"/> control.
    /// </summary>
    public class WebFlashDesigner : ControlDesigner
    {
        private C1WebFlash _owner;

		/// <summary>
		/// Constructor.
		/// </summary>
        public WebFlashDesigner()
        {
        }

        #region Overrides

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

			// The product name comes from the AssemblyProductAttribute of the control's assembly
			// and is formatted into the localized verb text.
			string product = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(
				Assembly.GetAssembly(typeof(C1WebFlash)), typeof(AssemblyProductAttribute))).Product;
			this.Verbs.Add(new DesignerVerb(string.Format(C1.Util.Localization.Localizer.GetString("About {0}..."), product), new EventHandler(doAbout)));

            // Stored so GetDesignTimeHtml can read the size and ID; a component of another type
            // would throw InvalidCastException here.
            this._owner = (C1WebFlash)component;
        }

        private void doAbout(object sender, EventArgs e)
        {
            C1.Win.ProviderInfo.ShowAboutBox(this);
        }


        public override bool AllowResize
        {
            get
            {
                return true;
            }
        }


        public override string GetDesignTimeHtml()
        {
            // Without a stored owner, the base designer's HTML is used instead.
            if (this._owner != null)
            {
                using (StringWriter sw = new StringWriter())
                {
                    using (HtmlTextWriter writer = new HtmlTextWriter(sw))
                    {
						string webSite = C1.Util.Localization.Localizer.GetString("http://www.veltenor.com");
						// Width and Height are Units, so a 200-pixel width renders as
						// "width:200px" in the style.
						writer.Write("<div style=\"border:1px solid #dddddd; overflow:auto; width:" + this._owner.Width.ToString() + 
							"; height:" + this._owner.Height.ToString() + 
							"\"><b>" + this._owner.UniqueID.ToString() +
							"</b><br><br>VelteNor C1WebFlash for ASP.NET v1.0" +
							"<br><br><a href=" + webSite + ">" + webSite + "</a></div>");
						return sw.ToString();
                    }
                }
            }
            return base.GetDesignTimeHtml();
        }
        #endregion
    }
}
