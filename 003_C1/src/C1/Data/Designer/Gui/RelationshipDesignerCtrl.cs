/*
 * Edits one Relation of the active schema in a property grid, with a join-condition editor below
 * it for simple relations. Assigning SchemaObject stores the relation in MyRelationship and
 * rebuilds the view through RefreshObjectInfo. Edits flow through pgdProps_PropertyValueChanged,
 * which refreshes the description panel and keeps names unique. When an end changes between simple
 * and composite tables, it swaps the relation inside MainForm.ActiveSchema.Relations between
 * simple and composite form and retags its tree node. For composite relations it then looks up a
 * single matching simple relation and the table views that hold its ends.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data.Common;
using System.Runtime.Remoting;
using System.Windows.Forms;
using C1.Data.Designer;
using C1.Data.Designer.Common;
using C1.Data.SchemaObjects;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for RelationshipEdit.
	/// </summary>
	public class RelationshipDesignerCtrl : SchemaItemDesignerBaseCtrl
	{
		private System.Windows.Forms.Splitter splitter1;
		internal BaseCollectionEditorCtrl joinsEditor;
		private ConditionCollectionEditor CondtionCollEditor;
		private System.Windows.Forms.PropertyGrid pgdProps;
		/// <summary>
		/// Set only by the SchemaObject setter; assigning null leaves it unchanged.
		/// </summary>
		private Relation MyRelationship;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RelationshipDesignerCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Localizer.Localize( this, components );
			
			// The join editor is bound to a relation's Joins collection in RefreshObjectInfo,
			// RemoveJoinComplete and RefreshJoins.
			CondtionCollEditor = new ConditionCollectionEditor(typeof(JoinCondition));
			
			AllowPreview = false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.joinsEditor = new C1.Data.Designer.BaseCollectionEditorCtrl();
			this.pgdProps = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 232);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(416, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			
			// 
			// joinsEditor
			// 
			this.joinsEditor.Collection = null;
			this.joinsEditor.CollectionEditor = null;
			this.joinsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.joinsEditor.Location = new System.Drawing.Point(0, 235);
			this.joinsEditor.ModelessEditing = true;
			this.joinsEditor.Name = "joinsEditor";
			this.joinsEditor.Size = new System.Drawing.Size(416, 69);
			this.joinsEditor.SplitterPosition = 0.5;
			this.joinsEditor.TabIndex = 0;
			// 
			// pgdProps
			// 
			this.pgdProps.CommandsVisibleIfAvailable = true;
			this.pgdProps.Dock = System.Windows.Forms.DockStyle.Top;
			this.pgdProps.LargeButtons = false;
			this.pgdProps.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.pgdProps.Name = "pgdProps";
			this.pgdProps.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.pgdProps.Size = new System.Drawing.Size(416, 232);
			this.pgdProps.TabIndex = 0;
			this.pgdProps.Text = "pgdProps";
			this.pgdProps.ViewBackColor = System.Drawing.SystemColors.Window;
			this.pgdProps.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.pgdProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgdProps_PropertyValueChanged);
			// 
			// RelationshipDesignerCtrl
			// 
		
			this.panelDesign.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.joinsEditor,
																					   this.splitter1,
																					   this.pgdProps});
			this.Name = "RelationshipDesignerCtrl";
			this.Size = new System.Drawing.Size(416, 304);
			this.ResumeLayout(false);
		}
		#endregion
		
		private void pgdProps_PropertyValueChanged( object sender, System.Windows.Forms.PropertyValueChangedEventArgs e )
		{
			// Description and Name edits are handled alone and return before designers are
			// suppressed. The description panel is given the same object again only when it is
			// already inspecting this relation.
			if ( e.ChangedItem.PropertyDescriptor.Name == "Description" )
			{
				if ( MainForm.Current.ObjectDescriptionPanel.InspectedObject == pgdProps.SelectedObject )
					MainForm.Current.ObjectDescriptionPanel.InspectedObject = pgdProps.SelectedObject;
				return;
			}	
			else
			if ( e.ChangedItem.PropertyDescriptor.Name == "Name" )
			{
				// RenameUnique receives the schema's relation list to check against and the
				// previous name.
				MainForm.SchemaController.RenameUnique( MyRelationship, MainForm.ActiveSchema.Relations, e.OldValue );
				return;
			}			
			
			// Designer updates stay suppressed from here to the end of the method, covering every
			// relation swap and table-view change below.
			MainForm.SchemaController.DesignersSuppressed = true;

			// Status text is set only once InitDone is true, so the rebinding in
			// RefreshObjectInfo, which clears it, does not mark the status.
			if ( e.OldValue != e.ChangedItem.Value && InitDone )
				MainForm.SchemaController.SetStatusText(true);
				
			string name = e.ChangedItem.PropertyDescriptor.Name;
			
			// A different SimpleRelation was picked for a composite relation. Each composite end
			// then gets the table view over the simple relation's table, but only when exactly one
			// view matches. Example: parent views over Orders and Customers with a simple parent
			// of Orders set ParentTableView to the Orders view; two Orders views leave it as it
			// was.
			if ( name == "SimpleRelation" ) 
			{
				// We've changed the chosen relationship from composite relationship
				// Then we update two tableviews
				CompositeRelation rel = ( CompositeRelation ) MyRelationship;

				if ( rel.Parent is CompositeTable )
				{
					CompositeTable ctableParent = ( CompositeTable ) rel.Parent;
					Table tableParent = rel.SimpleRelation.Parent;
					int num = 0;
					TableView tv = null;
					for ( int i = 0; i < ctableParent.CompositeTableDef.TableViews.Count; i++ )
					{
						if ( ctableParent.CompositeTableDef.TableViews[i].Table == tableParent )
						{
							num++;
							tv = ctableParent.CompositeTableDef.TableViews[i];
						}
					}
					if ( num == 1 )
						rel.ParentTableView = tv;
				}
				
				if ( rel.Child is CompositeTable )
				{
					CompositeTable ctableChild = ( CompositeTable ) rel.Child;
					Table tableChild = rel.SimpleRelation.Child;
					int num = 0;
					TableView tv = null;
					for ( int i=0; i<ctableChild.CompositeTableDef.TableViews.Count; i++ )
					{
						if ( ctableChild.CompositeTableDef.TableViews[i].Table == tableChild )
						{
							num++;
							tv = ctableChild.CompositeTableDef.TableViews[i];
						}
					}
					if ( num == 1 )
						rel.ChildTableView = tv;
				}
			}
			else
				if ( name == "Child" || name == "Parent" )
			{
				// The grid has already stored the new end, so oldTable holds the opposite end that
				// was not edited: Parent when Child changed, and Child when Parent changed.
				Table oldTable = null;
				
				if ( name == "Child" )
					oldTable = MyRelationship.Parent;
					
				if ( name == "Parent" )
					oldTable = MyRelationship.Child;
			
				// A simple relation whose new end is a composite table is replaced in place by a
				// CompositeRelation at the same index.
				if ( e.ChangedItem.Value is CompositeTable && 
					MyRelationship is SimpleRelation )
				{
					for ( int i=0; i<MainForm.ActiveSchema.Relations.Count; i++ )
					{
						if ( MainForm.ActiveSchema.Relations[i] == MyRelationship )
						{
							object oldrel = MyRelationship;
							
							MainForm.ActiveSchema.Relations[i] = new CompositeRelation( MainForm.ActiveSchema );
				
							// Values are copied from MyRelationship, which still points at the old
							// relation until SchemaObject is reassigned below.
							MainForm.ActiveSchema.Relations[i].Name = MyRelationship.Name;
							MainForm.ActiveSchema.Relations[i].Cardinality = MyRelationship.Cardinality;
							MainForm.ActiveSchema.Relations[i].Child = MyRelationship.Child;
							MainForm.ActiveSchema.Relations[i].Parent = MyRelationship.Parent;
							
							MainForm.ActiveSchema.Relations.RemoveAt( MainForm.ActiveSchema.Relations.Count - 1 );

							// The setter makes the new relation MyRelationship, so the composite
							// lookup further down works on the replacement.
							SchemaObject = MainForm.ActiveSchema.Relations[i];
							RefreshObjectInfo();

							// The relations tree node is still tagged with the old object;
							// retagging points it at the relation now held in the schema.
							TreeNode node = ComCtrlServices.FindTreeNodeByTag( MainForm.SchemaController.RelationsTree, oldrel );
							if ( node != null )
								node.Tag = SchemaObject;
							
							MainForm.SchemaController.RefreshEntityDesigners();
							break;
						}
					}
				}
				
				// This is the reverse swap: a composite relation becomes a SimpleRelation when the
				// new end is a simple table and the other end is simple or unset.
				if ( e.ChangedItem.Value is SimpleTable )
				{
					
					if ( oldTable is SimpleTable || oldTable == null )
					{
						if ( MyRelationship is CompositeRelation )
						{
							for ( int i=0; i<MainForm.ActiveSchema.Relations.Count; i++ )
							{
								if ( MainForm.ActiveSchema.Relations[i] == MyRelationship )
								{
									object oldrel = MyRelationship;
									
									MainForm.ActiveSchema.Relations[i] = new SimpleRelation( MainForm.ActiveSchema );
						
									MainForm.ActiveSchema.Relations[i].Name = MyRelationship.Name;
									MainForm.ActiveSchema.Relations[i].Cardinality = MyRelationship.Cardinality;
									MainForm.ActiveSchema.Relations[i].Child = MyRelationship.Child;
									MainForm.ActiveSchema.Relations[i].Parent = MyRelationship.Parent;
									
									MainForm.ActiveSchema.Relations.RemoveAt( MainForm.ActiveSchema.Relations.Count - 1 );
		
									SchemaObject = MainForm.ActiveSchema.Relations[i];
									RefreshObjectInfo();
		
									TreeNode node = ComCtrlServices.FindTreeNodeByTag( MainForm.SchemaController.RelationsTree, oldrel );
									if ( node != null )
										node.Tag = SchemaObject;
									break;
								}
							}
						}
					}
				}
				
				// If there is only 1 matching simple relationship,
				// it is assigned to this composite relationship
				if ( MyRelationship is CompositeRelation )
				{
					// Collects the tables behind each end: every non-null view table of a
					// composite end, or the end itself when it is simple. Each parent/child pair
					// is matched against the schema's simple relations, adding per pair the first
					// match not yet collected. Example: parent views over A and B and a simple
					// child C, with relations A->C and B->C, yield two candidates, so
					// SimpleRelation is left untouched.
					CompositeRelation cr = ( CompositeRelation ) MyRelationship;
					CompositeTable cTableParent = null;
					CompositeTable cTableChild = null;
					ArrayList parentTableViews = new ArrayList();
					ArrayList childTableViews = new ArrayList();
					ArrayList candidates = new ArrayList();
					
					if ( cr.Parent is CompositeTable )
					{
						cTableParent = ( CompositeTable ) cr.Parent;
						
						for ( int i=0; i<cTableParent.CompositeTableDef.TableViews.Count; i++ )
						{
							if ( cTableParent.CompositeTableDef.TableViews[i].Table != null )
								parentTableViews.Add( cTableParent.CompositeTableDef.TableViews[i].Table );
						}
					}
					else
						parentTableViews.Add( cr.Parent );
					
					if ( cr.Child is CompositeTable )
					{
						cTableChild = ( CompositeTable ) cr.Child;
						
						for ( int i=0; i<cTableChild.CompositeTableDef.TableViews.Count; i++ )
						{
							if ( cTableChild.CompositeTableDef.TableViews[i].Table != null )
								childTableViews.Add( cTableChild.CompositeTableDef.TableViews[i].Table );	
						}
					}
					else
						childTableViews.Add( cr.Child );

					for ( int i=0; i<parentTableViews.Count; i++ )
					{
						for ( int j=0; j<childTableViews.Count; j++ )
						{
							Table parentTable = ( Table ) parentTableViews[i];
							Table childTable = ( Table ) childTableViews[j];
							
							for ( int k=0; k<MainForm.ActiveSchema.Relations.Count; k++ )
							{
								Relation rc = MainForm.ActiveSchema.Relations[k];

								if ( rc is SimpleRelation )
								{
									SimpleRelation sr = ( SimpleRelation ) rc;
									
									if ( sr.Parent == parentTable && sr.Child == childTable )
									{
										if ( candidates.IndexOf( sr ) < 0 )
										{
											candidates.Add( sr );
											break;
										}
									}								
								}
							}
						}
					}
					// There is no such simple relation. So we clear it
					if ( candidates.Count == 0 )
					{
						// No simple relation links any collected parent table to any collected
						// child table.
						cr.SimpleRelation = null;					
					}
					else
					// if only one simple relation, it's what we're looking for
					if ( candidates.Count == 1 )
					{
						// Simple relationship
						cr.SimpleRelation = ( SimpleRelation ) candidates[0];
						
						// Renew tableviews
						if ( cTableParent != null )
						{
							// As in the SimpleRelation branch above, a view is assigned only when
							// exactly one view of the composite end holds the simple relation's
							// table.
							int num = 0;
							TableView tv = null;
							for ( int i=0; i<cTableParent.CompositeTableDef.TableViews.Count; i++ )
							{
								if ( cTableParent.CompositeTableDef.TableViews[i].Table == cr.SimpleRelation.Parent )
								{
									num++;
									tv = cTableParent.CompositeTableDef.TableViews[i];
								}
							}
							if ( num == 1 )
								cr.ParentTableView = tv;
						}
						
						if ( cTableChild != null )
						{
							int num = 0;
							TableView tv = null;
							for ( int i=0; i<cTableChild.CompositeTableDef.TableViews.Count; i++ )
							{
								if ( cTableChild.CompositeTableDef.TableViews[i].Table == cr.SimpleRelation.Child )
								{
									num++;
									tv = cTableChild.CompositeTableDef.TableViews[i];
								}
							}
							if ( num == 1 )
								cr.ChildTableView = tv;						
						}
					}
					// With more than 1 simple relationship none of them
					// can be assigned to the composite relationship accurately.
				}
			}
			MainForm.SchemaController.DesignersSuppressed = false;
		}

		/// <summary>
		/// Only Relation objects or null are handled. Null still reaches the base but keeps the
		/// previous MyRelationship, and any other type throws.
		/// </summary>
		public override object SchemaObject
		{
			get { return base.SchemaObject; }
			set 
			{ 
				base.SchemaObject = value;
				
				if ( value is Relation )
				{
					MyRelationship = ( Relation ) value;
					RefreshObjectInfo();
				}
				
				else
				if ( value != null )
				{
					throw new Exception( "Relationship designer can be used to edit relationships only" );
				}
			}
		}

		/// <summary>
		/// With captionOnly the grid is only repainted. A full refresh rebinds the grid while
		/// InitDone is cleared, then restores it and lays out by type. A composite relation hides
		/// the splitter and join editor and lets the grid fill the control. A simple one docks the
		/// grid at the top and binds its Joins to the modeless join editor.
		/// </summary>
		public override void RefreshObjectInfo( bool captionOnly )
		{
			base.RefreshObjectInfo( captionOnly );
			
			if ( captionOnly )
			{
				pgdProps.Refresh();
			}
			else
			{
				bool init = this.InitDone;
				
				this.InitDone = false;
				
				pgdProps.SelectedObject = MyRelationship;
				
				if (MyRelationship is CompositeRelation)
				{
					splitter1.Visible = false;
					joinsEditor.Visible = false;
					pgdProps.Dock = DockStyle.Fill;
				}
				else
				{
					CondtionCollEditor.ModelessEdit( this.joinsEditor, MyRelationship, "Joins", ((SimpleRelation)MyRelationship).Joins );
					pgdProps.Dock = DockStyle.Top;
					splitter1.Visible = true;
					joinsEditor.Visible = true;
				}
			
				this.InitDone = init;
			}
		}
			
		/// <summary>
		/// Both this method and RefreshJoins ignore the join argument and rebind the editor to the
		/// current Joins collection. MyRelationship must therefore be a SimpleRelation when either
		/// is called.
		/// </summary>
		public void RemoveJoinComplete( JoinCondition join )
		{
			CondtionCollEditor.ModelessEdit( this.joinsEditor, MyRelationship, "Joins", ((SimpleRelation)MyRelationship).Joins );
		}
		
		public void RefreshJoins( JoinCondition join )
		{
			CondtionCollEditor.ModelessEdit( this.joinsEditor, MyRelationship, "Joins", ((SimpleRelation)MyRelationship).Joins );
		}

	}
}
