/*
 * Previews schema data by filling a C1DataSet on a worker thread while a modal progress form is
 * shown, and can later commit the user's edits. The preview state is held in static fields shared
 * by every instance, and DoPreview cancels any running preview before starting a new one.
 * RunPreview copies the active schema through a memory stream and points the data set at the
 * target, building a temporary definition when the target is a single table. It then applies any
 * filter rows, fills the data set, and posts the dialog's close to the main thread. Status and
 * failure updates reach the progress form through BeginInvoke, and DoUpdate commits only after a
 * preview has completed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;

using C1.Util;
using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer.Gui
{
	public class PreviewDataCtrl : System.Windows.Forms.UserControl
	{
		private object m_dataSetDef;
		private C1DataSet _dataSet;

		/// <summary>
		/// Set from previewCompleted once the dialog closes; DoUpdate refuses to commit while it is
		/// false.
		/// </summary>
		private bool _bDataSetIsUpdateable;
		internal static PreviewProgressForm progressForm;
		internal static System.Threading.Thread previewThread;
		internal static C1.Data.SchemaObjects.Schema previewSchema;

		internal static object previewTarget;
		internal static C1DataSet previewDataSet;
		internal static DataTable filterTable;
		internal static bool previewCompleted;

		public PreviewDataCtrl()
		{
		}

		#region Backgorund thread for fill
		internal static bool CopySchema()
		{
			// create new fresh copy of schema
			previewSchema = null;

			// display status text
			SetProgressStatus(null, new DiffProgressEventArgs(Consts.CreatingTempSchemaMessage));

			C1.Data.SchemaObjects.Schema schema = new C1.Data.SchemaObjects.Schema();
			
			// no clone, must save and load this schema...
			MemoryStream ms = new MemoryStream();
			// The active schema is saved to memory and loaded back, which yields a separate schema
			// object that the preview can extend with a temporary definition.
			MainForm.ActiveSchema.Save(ms);
			
			// reload this schema into new schema
			MemoryStream ms2 = new MemoryStream(ms.GetBuffer());
			ms.Close();
			schema = C1.Data.SchemaObjects.Schema.Load(ms2);
			ms2.Close();
			
			previewSchema = schema;

			return previewSchema != null;
		}

		internal static void SetProgressStatus(object sender, DiffProgressEventArgs e)
		{
			// Updates apply only while the progress form is shown modally; a call from the worker
			// thread reposts itself to the form's thread and returns.
			if (progressForm != null && progressForm.Modal)
			{
				if (progressForm.InvokeRequired)
				{
					progressForm.BeginInvoke(new DiffProgressStatusEventHandler(SetProgressStatus), new object[]{sender, e});
					return;
				}
				progressForm.labelStatus.Text = e.StatusText;
			}
		}

		internal static void ShowPreviewFailure(object source, DiffProgressEventArgs e)
		{
			if (progressForm != null && progressForm.Modal)
			{
				if (progressForm.InvokeRequired)
				{
					progressForm.BeginInvoke(new DiffProgressStatusEventHandler(ShowPreviewFailure), new object[]{source, e});
					return;
				}
				// Puts the dialog into an error state: the button caption becomes Close and the
				// prompt tells the user to press it, so the dialog stays open.
				progressForm.labelStatus.Text = Consts.ErrorCaption;
				progressForm.button1.Text = Consts.CloseCaption;
				progressForm.label1.Text = Consts.PressCloseMessage;
			}
		}
		
		#endregion

		#region Background thread for fill
		internal static void RunPreview()
		{
			// Assumed to succeed up front; only the catch block clears it, which leaves the dialog
			// open showing the error.
			previewCompleted = true;

			try
			{
				C1.Data.SchemaObjects.TableView tableView = null;

				if (!CopySchema())
					return;

				// For a Table target, a uniquely named definition is added to the copied schema,
				// and a view over the copy's table of the same name is built with its fields
				// retrieved.
				if (previewTarget is C1.Data.SchemaObjects.Table)
				{
					C1.Data.SchemaObjects.Table table = (C1.Data.SchemaObjects.Table)previewTarget;

					// create two type decriptors
					C1.Data.SchemaObjects.DataSetDef dataSetDef = new C1.Data.SchemaObjects.DataSetDef(previewSchema);
					dataSetDef.Name = C1.Data.SchemaObjects.Schema.GetUniqueName( previewSchema.DataSetDefs, "C1DataObjectsPreviewing", "C1DataObjectsPreviewing");
					C1.Data.SchemaObjects.Table table2 = (C1.Data.SchemaObjects.Table)previewTarget;
					C1.Data.SchemaObjects.TableView tableView2 = new C1.Data.SchemaObjects.TableView(dataSetDef, previewSchema.Tables[table.Name]);
					// keep name of preview table
					tableView2.Name = table2.Name;
					tableView2.RetrieveFields();
					tableView = tableView2;
				
					C1SchemaDef sd = new C1SchemaDef();
					sd.Schema = previewSchema;

					// The data set is bound to the copied schema, not the active one, and selects
					// its definition by name.
					previewDataSet.SchemaDef = sd;

					previewDataSet.DataSetDef = dataSetDef.Name;
				}
				else if (previewTarget is C1.Data.SchemaObjects.DataSetDef)
				{
					C1.Data.SchemaObjects.DataSetDef dataSetDef = (C1.Data.SchemaObjects.DataSetDef)previewTarget;
					C1SchemaDef sd = new C1SchemaDef();
					sd.Schema = previewSchema;

					previewDataSet.SchemaDef = sd;

					previewDataSet.DataSetDef = dataSetDef.Name;
				}

				SetProgressStatus(null, new DiffProgressEventArgs(Consts.FetchingDataMessage));

				// Fill
				FilterConditions fcs= null;
				// A one-column filter table gives conditions on the previewed table's view; two
				// columns give a view name and condition per row. Views are named through the data
				// set, whose schema is a copy of previewSchema. Rows with null or DBNull values are
				// skipped.
				if (filterTable != null && filterTable.Rows.Count > 0)
				{
					fcs = new FilterConditions();
					if (filterTable.Columns.Count == 1)
					{
						for (int i = 0; i < filterTable.Rows.Count; i++)
						{
							object v = filterTable.Rows[i][0];
							// For example, the rows "Price > 10", DBNull and "Qty < 5" give two
							// conditions on the previewed view.
							if (v != null && v != DBNull.Value)
							{
								FilterCondition fc = new FilterCondition(previewDataSet, tableView.Name, v.ToString());
								fcs.Add(fc);
							}
						}
					}
					else
					{
						for (int i = 0; i < filterTable.Rows.Count; i++)
						{
							object v1 = filterTable.Rows[i][0];
							object v2 = filterTable.Rows[i][1];
							// Both cells must be set; a row such as (Orders, "Total > 100") yields
							// a condition on the view Orders, and a row with either cell empty is
							// dropped.
							if (v2 != null && v2 != DBNull.Value && v1 != null && v1 != DBNull.Value)
							{
								FilterCondition fc = new FilterCondition(previewDataSet, v1.ToString(), v2.ToString());
								fcs.Add(fc);
							}
						}
					}
				}

				// With no filter table, or one with no rows, the whole data set is filled;
				// otherwise it is filled with the collected conditions.
				if (fcs == null)
					previewDataSet.Fill();
				else
					previewDataSet.Fill(fcs, true);

			}
			catch (Exception exc)
			{
				// abort next steps
				previewCompleted = false;
				ShowPreviewFailure(null, new DiffProgressEventArgs(Consts.ErrorCaption));
				SetProgressStatus(null, new DiffProgressEventArgs(exc.Message));
			}

			// close the progress dialog on the main thread
			if (previewCompleted)
			{
				// On success, OnPreviewCancelled runs on the main form's thread, which closes the
				// modal dialog and lets ShowDialog in DoPreview return.
				MainForm.Current.BeginInvoke(new CancelEventHandler(OnPreviewCancelled), new object[]{null, null});
			}
		}


		internal static void OnPreviewCancelled(object sender, CancelEventArgs e)
		{
			// A worker that is still running is aborted and all shared preview state is cleared,
			// so the next preview starts from nulls.
			if (previewThread != null && previewThread.IsAlive)
			{
				previewThread.Abort();
				previewThread = null;

                previewDataSet = null;
                previewTarget = null;
			    previewSchema = null;
			    filterTable = null;
                
			}
			if (progressForm != null && progressForm.Modal)
				progressForm.Close();
		}
		#endregion

		#region Protected methods
		protected void DoPreview()
		{
			// abort in progress
			OnPreviewCancelled(null, null);

			// The control's own data set is disposed and dropped, so the DataSet getter creates a
			// fresh one that becomes previewDataSet.
			if (_dataSet != null)
				_dataSet.Dispose();
			_dataSet = null;

			// save object to preview
			previewTarget = SchemaObject;
            previewDataSet = DataSet;

			// fork a background thread to fill it
			System.Threading.ThreadStart del = new System.Threading.ThreadStart(RunPreview);
			previewThread = new System.Threading.Thread(del);

			// create form to display progress in
			progressForm = new PreviewProgressForm();
			
			// The worker starts before ShowDialog, so status updates sent before the form is modal
			// are ignored by the Modal check.
			previewThread.Start();

			// will be blocking here till form is closed
			progressForm.ShowDialog();

			_bDataSetIsUpdateable = previewCompleted;
		}

		protected virtual void DoUpdate()
		{
			// update data...
			if (!DataSet.Filled || !_bDataSetIsUpdateable)
			{
				MessageBox.Show(Consts.NoChangesToCommitMessage, Consts.AppTitle, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			
			// confirm with user before update
			DialogResult r = MessageBox.Show(Consts.CommitConfirmPrompt, Consts.AppTitle, 
				MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (r != DialogResult.Yes)
				return;

			try
			{
				MainForm.Current.Cursor= Cursors.WaitCursor;
				// update
				DataSet.Update();
			}
			catch (Exception e)
			{
				MainForm.Current.Cursor = Cursors.Default;
				string s = string.Format(Consts.CommitFailedMessage, e.Message);
				MessageBox.Show(s, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				MainForm.Current.Cursor = Cursors.Default;
			}
		}

		// Workaround for KeyDown not getting thru under VS.NET
		protected void AllowKeyDownWork(DataGrid dataGrid, bool useExistingStyles)
		{
			// With useExistingStyles, a grid that has no table styles is left untouched; otherwise
			// any existing styles are replaced by one built from the grid's currency manager.
			if (useExistingStyles && dataGrid.TableStyles.Count == 0)
				return;

			if (dataGrid.DataSource == null)
				return;

			DataGridTableStyle ts = null;
			
			if (!useExistingStyles)
			{
				dataGrid.TableStyles.Clear();
				ts  = new DataGridTableStyle((CurrencyManager)this.BindingContext[dataGrid.DataSource, dataGrid.DataMember]);
				dataGrid.TableStyles.Add(ts);
			}
			else
				ts = dataGrid.TableStyles[0];

			// Only text-box columns get the key handler, since their TextBox raises the KeyDown
			// events.
			for (int i = 0; i < ts.GridColumnStyles.Count; i++)
			{
				DataGridColumnStyle cs = ts.GridColumnStyles[i];
				if (cs is DataGridTextBoxColumn)
				{
					DataGridTextBoxColumn tbox = (DataGridTextBoxColumn)cs;
					tbox.TextBox.KeyDown +=new KeyEventHandler(OnGridKeyDown);
				}
			}
		}


		protected void AllowKeyDownWork(DataGrid dataGrid)
		{
			this.AllowKeyDownWork(dataGrid, false);
		}

		protected void OnGridKeyDown(object sender, KeyEventArgs e)
		{
			// Shift+F5 in a grid cell switches the designer that owns this schema object back to
			// the design view.
			if (e.KeyCode == Keys.F5 && e.Shift)
			{
				SchemaItemDesignerBaseCtrl designer = MainForm.SchemaController.GetDesignerControl(this.SchemaObject);
				if (designer != null)
					designer.ActiveView = GuiStateEnum.Designer;
			}

		}
		#endregion
		
		#region Properties
		protected internal virtual object SchemaObject 
		{
			get { return m_dataSetDef; }
			set { m_dataSetDef = value; }
		}

		protected internal C1DataSet DataSet
		{
			get 
			{ 
				// Created on first access, so DoPreview always gets a new instance after disposing
				// the old one.
				if (_dataSet == null)
					_dataSet = new C1DataSet();

				return _dataSet;
			}
		}
		#endregion
	}
}
