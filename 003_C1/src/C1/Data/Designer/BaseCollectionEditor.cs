using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using App.Data;

namespace C1.Data.Designer
{
	#region BaseCollectionEditor
	/// <summary>
	/// Base class for various collection editors
	/// </summary>
	public abstract class BaseCollectionEditor :
		System.ComponentModel.Design.CollectionEditor
	{
		/// <summary>
		/// The type of the collection items.
		/// </summary>
		private Type m_itemsType;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">The type of the collection items.</param>
		protected BaseCollectionEditor(Type type) : base(type)
		{
			m_itemsType = type;
			// Renaming is on by default; a derived editor that cannot rename must clear this flag,
			// because the tree's label editing follows it.
			enableRename = true;
		}

        /// <summary>
        /// Responds to a custom toolbar button in the corresponding editor
        /// </summary>
        /// <param name="btn">The clicked toolbar button</param>
        /// <returns>Whether the action was handled</returns>
        public virtual bool OnCustomAction(ToolBarButton btn)
        {
            return false;
        }

        /// <summary>
		/// Called directly before an object is edited.
		/// </summary>
		public virtual void BeforeEdit()
		{
		}

		/// <summary>
		/// Called directly after an object is edited.
		/// </summary>
		public virtual void AfterEdit()
		{
		}

		/// <summary>
		/// Adds a new item to the collection and returns it.
		/// </summary>
		/// <returns>The new item.</returns>
		public abstract object AddItem();

		/// <summary>
		/// Renames an item in the collection.
		/// </summary>
		/// <param name="obj">The item to rename.</param>
		/// <param name="newName">The new name.</param>
		/// <returns>true if rename operation succeeds.</returns>
		public virtual bool RenameItem(object obj, string newName)
		{
			return false;
		}

		/// <summary>
		/// Copies objects specified by the array into clipboard
		/// </summary>
		/// <param name="items">Item to copy</param>
		public virtual void CopyItemsToClipboard(ArrayList items)
		{
		}

		/// <summary>
		/// Checks clipboard
		/// </summary>
		/// <returns>Whether paste operation can go</returns>
		public virtual bool CanPaste()
		{
			return false;
		}

		public virtual bool CanCopy(object obj)
		{
			return false;
		}

		/// <summary>
		/// Returns whether item could be removed
		/// </summary>
		/// <param name="obj">The item to remove</param>
		/// <returns>True is remove could be allower</returns>
		public virtual bool CanRemove(object obj)
		{
			return true;
		}

		public abstract void DoSwap(int index1, int index2);

		/// <summary>
		/// Returns whether collection editor supports "Show Dependencies" command
		/// </summary>
		/// <returns>True if supports</returns>
		public virtual bool CanShowDependencies()
		{
			return false;
		}

		/// <summary>
		/// Shows dependencies of selected object
		/// </summary>
		/// <param name="o">Selected object</param>
		public virtual void ShowDependencies(object o)
		{
			// By default the object is passed to the schema controller even when
			// CanShowDependencies returns false; the menu item is hidden in that case.
			Gui.MainForm.SchemaController.ShowDependencies(o);
		}

		/// <summary>
		/// Pastes from clipboard
		/// </summary>
		public virtual void PasteFromClipboard() {}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="obj">The item to remove.</param>
		/// <returns>true if the item was successfully removed from the collection, otherwise 
		/// false.</returns>
		public abstract bool RemoveItem(object obj);

		/// <summary>
		/// Sorts the items of the collection.
		/// </summary>
		public virtual void Sort() {}
		/// <summary>
		/// Checks if the collection can be sorted.
		/// </summary>
		public virtual bool CanSort
		{
			get {return false;}
		}

		public virtual string GetItemText(object obj)
		{
			// Throws on a null item; derived editors that store null entries must override this.
			return obj.ToString();
		}

		/// <summary>
		/// Gets the object id.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual int GetObjectId(object obj)
		{
			// -1 serves as the image index of the item's tree node, so the default shows no image.
			return -1;
		}

		/// <summary>
		/// Gets the object id for new objects.
		/// </summary>
		/// <returns></returns>
		public virtual int NewObjectId
		{
			get {return -1;}
		}

		internal object ShowEditor(object instance, object value)
		{
			// The value is returned unchanged after the dialog closes, so edits must be made to
			// the collection instance in place.
			editedValue = value;
			editorForm = new BaseCollectionEditorForm();
			editorCtrl = editorForm.EditorCtrl;
			editorCtrl.propertyGrid.ToolbarVisible = !SimpleMode;
			editorCtrl.CollectionEditor = this;
			editorCtrl.Collection = value;
			editorCtrl.itemsStatusPanel.Text = editorTitle;
			editorForm.Text = 
				string.Concat(instance.ToString(), "(", instance.GetType().ToString(), ") - ", editorTitle);
			// The splitter fraction is applied before the dialog is shown; 0.5 gives each pane
			// half the width.
			editorCtrl.SplitterPosition = splitterPosition;
			editorCtrl.addButton.ImageIndex = NewObjectId;

			// BeforeEdit and AfterEdit bracket the modal loop; AfterEdit runs only after the
			// dialog has closed.
			BeforeEdit();
			editorForm.ShowDialog();
			AfterEdit();

			return value;
		}

		public object ManualEdit(object instance, object value)
		{
			return ShowEditor(instance, value);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return ShowEditor(context.Instance, value);
		}

		internal object editedValue;

		public void ModelessEdit(
			BaseCollectionEditorCtrl editorControl, 
			object instance,
			string propName,
			object value)
		{
			// Modeless editing reuses a control owned by the caller and never calls AfterEdit;
			// editorForm is cleared so that no dialog is referenced.
			editedValue = value;
			editorForm = null;
			editorCtrl = editorControl;
			editorCtrl.propertyGrid.ToolbarVisible = !simpleMode;
			editorCtrl.CollectionEditor = this;
			editorCtrl.Collection = value;
			editorCtrl.ModelessEditing = true;
			editorCtrl.itemsStatusPanel.Text = editorTitle;
			editorCtrl.SplitterPosition = splitterPosition;
			editorCtrl.addButton.ImageIndex = NewObjectId;
			BeforeEdit();
		}

		public void Swap(int index1, int index2)
		{
			// While the update is locked the tree is not rebuilt after each collection change;
			// unlocking rebuilds it once from the reordered collection.
			editorCtrl.LockUpdate();
			DoSwap(index1, index2);
			editorCtrl.UnlockUpdate();

            // The rebuild selects the first node, so the moved item is selected again at its new
            // index.
            editorCtrl.itemsTree.SelectedNode = editorCtrl.itemsTree.Nodes[index2];
		}
		#region Modal dialog mode only

		internal void RemoveTreeNode(object item)
		{
			for (int i = 0; i < editorCtrl.itemsTree.Nodes.Count; i++)
			{
				if (editorCtrl.itemsTree.Nodes[i].Tag == item)
				{
					editorCtrl.itemsTree.Nodes[i].Remove();
					break;
				}
			}
		}

		internal void RefreshTreeNode(object item)
		{
			TreeNode node = null;
			for (int i = 0; i < editorCtrl.itemsTree.Nodes.Count; i++)
			{
				if (editorCtrl.itemsTree.Nodes[i].Tag == item)
				{
					node = editorCtrl.itemsTree.Nodes[i];
					node.Text = GetItemText(item);
					node.ImageIndex = GetObjectId(item);
					node.SelectedImageIndex = node.ImageIndex;
					break;
				}
			}
			// An item with no node yet, such as one just added, is appended and selected.
			if (node == null)
			{
				node = editorCtrl.itemsTree.Nodes.Add(GetItemText(item));
				node.ImageIndex = GetObjectId(item);
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = item;
				editorCtrl.itemsTree.SelectedNode = node;
			}
			editorCtrl.itemsTree.Focus();
		}

        /// <summary>
        /// These settings are read when an editor is opened, so a derived editor must set them
        /// before that.
        /// </summary>
        internal bool simpleMode = false;
		internal double splitterPosition = 0.5;
		internal string editorTitle = Consts.CollectionCaption;
		internal BaseCollectionEditorForm editorForm;
		internal BaseCollectionEditorCtrl editorCtrl;

		public bool EnableRename
		{
			get
			{
				return enableRename;
			}
		}

		/// <summary>
		/// Hides the toolbar of the property grid
		/// </summary>
		public bool SimpleMode
		{
			get {return simpleMode;}
		}

		internal bool enableRename;
		#endregion Modal dialog mode only
	}
	#endregion BaseCollectionEditor
}
