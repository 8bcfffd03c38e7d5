using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Data.Express.Designers
{
    /// <summary>
    /// Hidden from the toolbox because it is only hosted inside a dropdown editor.
    /// </summary>
    [ToolboxItem(false)]
	public class DropDownListCtrl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Internal so the owning editor can fill the list directly.
		/// </summary>
		internal System.Windows.Forms.ListBox itemList;

		public DropDownListCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.itemList = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// itemList
			// 
			this.itemList.BackColor = System.Drawing.SystemColors.Window;
			this.itemList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.itemList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemList.HorizontalScrollbar = true;
			this.itemList.IntegralHeight = false;
			this.itemList.Name = "listItems";
			this.itemList.Size = new System.Drawing.Size(150, 150);
			this.itemList.TabIndex = 0;
			this.itemList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listItems_KeyDown);
			this.itemList.Click += new System.EventHandler(this.listItems_Click);
			// 
			// DropDownListCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.itemList});
			this.Name = "DropDownListCtrl";
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Design.IWindowsFormsEditorService _es;
		/// <summary>
		/// Set by the owner before the control is shown; while it is null, selecting an item leaves
		/// the dropdown open.
		/// </summary>
		internal System.Windows.Forms.Design.IWindowsFormsEditorService EditorService
		{
			get { return _es; }
			set { _es = value; }
		}

		private C1ExpressDropDownEditor _editor;
		/// <summary>
		/// Must be set before any click or key press, because the handlers call it without a null
		/// check.
		/// </summary>
		internal C1ExpressDropDownEditor OwnerEditor
		{
			get {return _editor;}
			set {_editor = value;}
		}

		private void CloseDropDown()
		{
			if (_es != null) {_es.CloseDropDown ();}
		}

		private void listItems_Click(object sender, System.EventArgs e)
		{
			// The value is passed by reference so OnSelectItem can write the editor's result
			// straight into _value.
			if(itemList.SelectedItems.Count == 1)
                _editor.OnSelectItem(((ListPair)itemList.SelectedItems[0]).Value, ref _editor._value);
			CloseDropDown ();
		}

		private void listItems_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter or Escape closes the dropdown, but only Enter with one selected item commits a choice.
			if(e.KeyCode == Keys.Enter && itemList.SelectedItems.Count == 1)
				_editor.OnSelectItem(((ListPair)itemList.SelectedItems[0]).Value, ref _editor._value);
			if(e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				CloseDropDown ();
		}
	}
}
