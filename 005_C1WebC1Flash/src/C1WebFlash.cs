using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using C1.C1Flash;
using C1.Web.C1Flash.Design;

namespace C1.Web.C1Flash
{
	/// <summary>
	/// Shows on a page the flash movie of a component of the page (a C1FlashMovie, C1FlashCanvas or
	/// C1FlashSlide), chosen by its name, and serves the SWF bytes of that movie.
	/// </summary>
	/// <remarks>
	/// The control renders an object element (with an embed element inside) whose movie is the page
	/// itself, asked again with the query key "c1webflash" set to the control's UniqueID. On that
	/// request the control answers, once the page has built its movie, with the bytes the component
	/// renders, and ends the request.
	/// </remarks>
	[Designer(typeof(WebFlashDesigner))]
	[ToolboxData("<{0}:C1WebFlash runat=server></{0}:C1WebFlash>")]
	public class C1WebFlash : WebControl
	{
		#region private fields

		/// <summary>
		/// The query string key of the requests for the movie.
		/// </summary>
		private const string MovieKey = "c1webflash";
		private string _flashName = "";
		private MovieAlignment _align = new MovieAlignment();

		#endregion

		#region ** constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="C1WebFlash"/> class.
		/// </summary>
		public C1WebFlash() : base(HtmlTextWriterTag.Object)
		{
		}
		#endregion

		#region public

		/// <summary>
		/// Gets or sets the name of the page's component whose movie is shown: a field of the page
		/// (or of the user control) holding an IWebFlashSink.
		/// </summary>
		[DefaultValue("")]
		[Category("Behavior")]
		[Editor(typeof(FlashNameEditor), typeof(UITypeEditor))]
		public string FlashName
		{
			get
			{
				return _flashName;
			}
			set
			{
				_flashName = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the movie in the control.
		/// </summary>
		[DefaultValue(System.Windows.Forms.HorizontalAlignment.Center)]
		[Category("Layout")]
		public System.Windows.Forms.HorizontalAlignment HorizontalAlign
		{
			get
			{
				return _align.HorizontalAlign;
			}
			set
			{
				_align.HorizontalAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the movie in the control.
		/// </summary>
		[DefaultValue(System.Windows.Forms.VisualStyles.VerticalAlignment.Center)]
		[Category("Layout")]
		public System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlign
		{
			get
			{
				return _align.VerticalAlign;
			}
			set
			{
				_align.VerticalAlign = value;
			}
		}

		#endregion

		#region Override

		/// <summary>
		/// On the request for the movie, writes the SWF bytes of the component and ends the request.
		/// The page has built its movie by now, in its Load or PreRender.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page.Request.QueryString[MovieKey] != UniqueID)
			{
				return;
			}
			IWebFlashSink sink = FindSink();
			if (sink == null)
			{
				return;
			}
			MemoryStream stream = new MemoryStream();
			sink.RenderToStream(stream);
			HttpResponse response = Page.Response;
			response.Clear();
			response.ContentType = "application/x-shockwave-flash";
			response.BinaryWrite(stream.ToArray());
			response.End();
		}

		/// <summary>
		/// The flash player's class id and download location, then the size (as style) and the id.
		/// </summary>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute("classid", "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000");
			writer.AddAttribute("codebase", "http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=7,0,0,0");
			base.AddAttributesToRender(writer);
		}

		/// <summary>
		/// Nothing is written when FlashName names no IWebFlashSink of the page.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (FindSink() != null)
			{
				base.Render(writer);
			}
		}

		/// <summary>
		/// The movie and alignment parameters of the object, and the embed element for the browsers
		/// that do not read them.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			// The sink's hash changes with its tags, so the address changes with the movie and a
			// browser does not show a movie it kept from before.
			string url = Page.Request.RawUrl;
			url += (url.IndexOf('?') < 0 ? "?" : "&") + MovieKey + "=" + HttpUtility.UrlEncode(UniqueID) + "&v=" + FindSink().GetHashCode();
			string salign = _align.ToString();

			WriteParam(writer, "movie", url);
			WriteParam(writer, "salign", salign);

			writer.AddAttribute(HtmlTextWriterAttribute.Src, url);
			writer.AddAttribute("salign", salign);
			if (!Width.IsEmpty)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString());
			}
			if (!Height.IsEmpty)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Height, Height.ToString());
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "application/x-shockwave-flash");
			writer.RenderBeginTag(HtmlTextWriterTag.Embed);
			writer.RenderEndTag();
		}

		#endregion

		#region private

		/// <summary>
		/// A param element, which has no end tag.
		/// </summary>
		private static void WriteParam(HtmlTextWriter writer, string name, string value)
		{
			writer.WriteBeginTag("param");
			writer.WriteAttribute("name", name);
			writer.WriteAttribute("value", value, true);
			writer.Write(HtmlTextWriter.SelfClosingTagEnd);
		}

		/// <summary>
		/// The component named by FlashName: the field of that name of the page or user control whose
		/// markup holds this control (the field the designer writes for the component).
		/// </summary>
		private IWebFlashSink FindSink()
		{
			object owner = TemplateControl;
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(_flashName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					return field.GetValue(owner) as IWebFlashSink;
				}
			}
			return null;
		}

		#endregion
	}
}
