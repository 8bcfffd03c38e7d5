using C1.Data.Designer.Gui;
using C1.Data.SchemaObjects;
using App.Data;

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using C1.Data.Designer.Design;

namespace C1.Data.Designer
{
	/// <summary>
	/// Drop-down editor for the relation of a view relation: lists the schema relations between
	/// the tables of its parent and child views, in either direction. For the simple relation of
	/// a composite relation it lists the relations between its ends (on a composite end, the
	/// tables of its views).
	/// </summary>
	public class RelationshipEditor : UITypeEditor
	{
		public RelationshipEditor()
		{}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle (context);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return context.PropertyDescriptor.GetValue(context.Instance) != null;

			return base.GetPaintValueSupported (context);
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			e.Graphics.DrawImage(MainForm.Current.MainImages.Images[Consts.ErrorCode12], e.Bounds);
		}

		/// <summary>
		/// A view relation with no parent or child view gets an empty list and keeps its value.
		/// </summary>
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if (context == null || provider == null || !(context.Instance is ViewRelation || context.Instance is CompositeRelation))
				return value;

			IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (service == null)
				return value;

			ViewRelation viewRelation = context.Instance as ViewRelation;
			EntityItemEditorCtrl list = new EntityItemEditorCtrl();
			list.Service = service;
			// The views or tables must be set before ItemType, which fills the list.
			if (viewRelation != null)
			{
				list.ParentDiagramEntity = viewRelation.Parent;
				list.ChildDiagramEntity = viewRelation.Child;
			}
			else
			{
				list.ParentTable = ((CompositeRelation)context.Instance).Parent;
				list.ChildTable = ((CompositeRelation)context.Instance).Child;
			}
			list.ItemType = Consts.ErrorCode12;
			list.SelectedObject = value;

			service.DropDownControl(list);

			return list.SelectedObject;
		}
	}
}
