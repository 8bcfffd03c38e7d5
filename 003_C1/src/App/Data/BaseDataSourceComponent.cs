using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using C1.Util.Localization;
#if DEBUG
#endif

namespace App.Data
{
    /// <exclude/>
    public abstract class BaseDataSourceComponent : BaseFormAwareComponent
    {
        private C1DataSet dataSet;
        private System.Windows.Forms.CurrencyManager manager;
        private System.ComponentModel.IBindingList bindingList;
        private int currentRowNo = -1;
        private int suspendCount;
        private bool positionChangedRaised = false;
        private PositionChangeEventHandler positionChanged;
        private CurrentRowChangedEventHandler currentRowChanged;

        // Methods
        protected abstract CurrentRowChangedEventArgs GetCurrentRowChangedEventArgs(bool forPosChanged, System.ComponentModel.ListChangedType changeType, int changeRowNo, String dataMember);

        public abstract C1DataTable DataTable { get; }

        protected override void Dispose(bool disposing)
        {
            if ((this.manager != null))
            {
                this.manager.PositionChanged -= new System.EventHandler(this.OnCurrencyPositionChanged);
            }
            if ((this.bindingList != null))
            {
                this.bindingList.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
            }
            base.Dispose(disposing);
        }


        protected override void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            if ((this.suspendCount > 0))
            {
                return;
            }
            if ((this.manager != null))
            {
                this.manager.PositionChanged -= new System.EventHandler(this.OnCurrencyPositionChanged);
            }
            if ((this.bindingList != null))
            {
                this.bindingList.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
            }
            System.Windows.Forms.BindingContext context = null;
            this.suspendCount = (this.suspendCount + 1);
            try
            {
                context = base.BindingContext;
            }
            finally
            {
                this.suspendCount = (this.suspendCount - 1);
            }
            if ((context != null))
            {
                this.manager = (context[this] as System.Windows.Forms.CurrencyManager);
                if ((this.manager != null))
                {
                    this.manager.PositionChanged += new System.EventHandler(this.OnCurrencyPositionChanged);
                    this.bindingList = (this.manager.List as System.ComponentModel.IBindingList);
                    if ((this.bindingList != null))
                    {
                        this.bindingList.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
                    }
                    this.HandlePositionChanged();
                }
            }
        }

        private void OnCurrencyPositionChanged(object sender, System.EventArgs e)
        {
            this.HandlePositionChanged();
            return;
        }


        private void OnListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            System.ComponentModel.ListChangedType changeType = e.ListChangedType;
            if ((changeType == System.ComponentModel.ListChangedType.ItemDeleted || changeType == System.ComponentModel.ListChangedType.Reset) && this.currentRowNo != -1 && this.manager.Count == 0)
            {
                OnCurrencyPositionChanged(sender, new EventArgs());
                this.currentRowNo = -1;
            }
        }

        protected virtual bool HandlePositionChanged()
        {
            C1DataTable table = this.DataTable;
            if (((this.suspendCount > 0) || ((this.manager == null) || (table == null))))
            {
                return false;
            }
            int oldRowNo = this.currentRowNo;
            if ((this.manager.Position != this.currentRowNo))
            {
                this.TriggerPositionChanged(oldRowNo, this.manager, "");
                CurrentRowChangedEventArgs e = this.GetCurrentRowChangedEventArgs(true, System.ComponentModel.ListChangedType.Reset, -1, "");
                if ((e != null))
                {
                    this.OnCurrentRowChanged(e);
                }
                if ((this.UpdatingLeavingRow && (oldRowNo >= 0)))
                {
                    bool isNewRow = ((this.currentRowNo >= 0) && (this.currentRowNo < table.Rows.Count));
                    if (isNewRow)
                    {
                        DataRowStateEnum rowState = table.Rows[this.currentRowNo].RowState;
                        isNewRow = ((rowState == DataRowStateEnum.Added) || (rowState == DataRowStateEnum.Detached));
                    }
                    if ((isNewRow == false))
                    {
                        CurrencyPositionAction action = new CurrencyPositionAction(this, true, true, this.manager, oldRowNo, ParameterDirection.AllPhases);
                        action.ExecuteStage(false, ConnectionMode.DeferredAtRoot);
                    }
                }
            }
            return true;
        }


        protected internal static CurrentRowChangedEventArgs GetCurrentRowChangedEventArgs(bool forPosChanged, ListChangedType changeType, int changeRowNo, CurrencyManager currencyManager, string tableName, String tableViewName, String dataMember)
        {
            if (currencyManager == null || currencyManager.List == null) return null;
            CurrentRowChangedEventArgs e = null;
            RowChangedTypeEnum rowchanged = RowChangedTypeEnum.CurrentRowChanged;
            bool dosend = false;
            if (forPosChanged)
            {
                dosend = true;
            }
            else
            {
                switch (changeType)
                {
                    case ListChangedType.ItemChanged:
                        if (changeRowNo == currencyManager.Position)
                        {
                            dosend = true;
                            rowchanged = RowChangedTypeEnum.FieldsChanged;
                        }
                        break;
                    case ListChangedType.ItemAdded:
                        if (changeRowNo <= currencyManager.Position)
                        {
                            dosend = true;
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        if (changeRowNo <= currencyManager.Position)
                        {
                            dosend = true;
                        }
                        break;
                    default:
                        dosend = true;
                        break;
                }
            }
            if (dosend)
            {
                int curRowNo = currencyManager.Count > 0 ? currencyManager.Position : -1;
                DataItem item = curRowNo >= 0 && curRowNo < currencyManager.Count ? currencyManager.Current as DataItem : null;
                C1DataRow curRow = item == null ? null : item.UserRow;
                e = new CurrentRowChangedEventArgs(rowchanged, curRow, curRowNo, tableName, tableViewName, dataMember, currencyManager);
            }
            return e;
        }

        // Events

        /// <summary>
        /// Fired when controls bound to this component change their current row position.
        /// </summary>
        [LocalizedDescription("C1DataTableSource.PositionChanged", "Fired when controls bound to this component change their current row position."), LocalizedCategory("Misc")]
        public event PositionChangeEventHandler PositionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                positionChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                positionChanged -= value;
            }
        }

        /// <summary>
        /// Fired when current row or field values in the current row have changed.
        /// </summary>
        [LocalizedDescription("BaseDataSourceComponent.CurrentRowChanged", "Fired when current row or field values in the current row have changed."), LocalizedCategory("Misc")]
        public event CurrentRowChangedEventHandler CurrentRowChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                currentRowChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                currentRowChanged -= value;
            }
        }

        protected internal virtual bool OnUpdateError(Exception ex)
        {
            if (Assembly.GetEntryAssembly() == null)
            {
                // design environment
                return false;
            }
            return true;
        }


        protected void TriggerPositionChanged(int oldRowNo, CurrencyManager currencyManager, string dataMember)
        {
            PositionChangedRaised = true;
            currentRowNo = currencyManager.Position;
            if ((this.positionChanged != null))
            {
                PositionChangeEventArgs args = new PositionChangeEventArgs(oldRowNo, currencyManager, dataMember);
                this.positionChanged(currencyManager, args);
            }
            return;
        }


        protected void OnCurrentRowChanged(CurrentRowChangedEventArgs e)
        {
            if (currentRowChanged != null)
            {
                currentRowChanged(this, e);
            }
        }

        internal void CommitLeavingRow()
        {
            if ((UpdatingLeavingRow == false))
            {
                return;
            }
            try
            {
                this.Update(true, false, null, -1);
            }
            catch (System.Exception ex)
            {
                if ((this.dataSet == null))
                {
                    throw ex;
                }
                this.dataSet.RaiseError(DataSetEventStatusEnum.ErrorsOccured, ex);
            }
        }

        internal void BeginLeavingRow()
        {
            if ((UpdatingLeavingRow == false))
            {
                return;
            }
            CurrencyPositionAction action = new CurrencyPositionAction(this, true, false, null, -1, ParameterDirection.AllPhases);
            action.ExecuteStage(false, ConnectionMode.DeferredAtRoot);
        }

        internal void UpdateWithPosition(bool reportError, bool restorePosition, System.Windows.Forms.CurrencyManager currencyManager, int oldRowNo)
        {
            if ((currencyManager == this.manager))
            {
                this.currentRowNo = oldRowNo;
            }
            try
            {
                if (this.Update(reportError, restorePosition, currencyManager, oldRowNo))
                {
                    return;
                }
            }
            catch (System.Exception ex)
            {
                if ((this.dataSet == null))
                {
                    throw ex;
                }
                this.dataSet.RaiseError(DataSetEventStatusEnum.Continue, ex);
            }
            if ((currencyManager == this.manager))
            {
                this.currentRowNo = this.manager.Position;
            }
        }

        protected bool Update(bool reportError, bool restorePosition, System.Windows.Forms.CurrencyManager currencyManager, int oldRowNo)
        {
            C1DataTable table = this.DataTable;
            if ((table == null))
            {
                return false;
            }
            try
            {
                this.dataSet.Update();
            }
            catch (OperationFailureException ex)
            {
                if ((reportError == false))
                {
                    return true;
                }
                if ((ex.Operation != OperationEnum.Update))
                {
                    throw ex;
                }
                if (OnUpdateError(ex))
                {
                    MessageBox.Show(null, (ValueConverter.IsNullOrEmpty(ex.Message) ? DataObjectsResources.CommitFailedCaption : ex.Message), DataObjectsResources.CommitRowErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                }
                if ((restorePosition == true))
                {
                    this.suspendCount = (this.suspendCount + 1);
                    try
                    {
                        if (((oldRowNo >= 0) && (oldRowNo < table.Rows.Count)))
                        {
                            currencyManager.Position = oldRowNo;
                        }
                    }
                    finally
                    {
                        this.suspendCount = (this.suspendCount - 1);
                    }
                }
                return true;
            }
            return false;
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [LocalizedDescription("C1DataTableSource.Position", "Gets or sets the current row position for controls bound to this component."), LocalizedCategory("Misc")]
        public int Position
        {
            get
            { return this.currentRowNo; }
            set
            {
                if ((this.manager != null))
                {
                    if ((this.manager.Position != value))
                    {
                        this.manager.Position = value;
                    }
                }
                this.currentRowNo = value;
                return;
            }
        }

        protected internal virtual bool UpdatingLeavingRow
        {
            get
            { return false; }
        }
        internal C1DataSet DataSet2
        {
            get
            { return this.dataSet; }
            set
            { this.dataSet = value; }
        }
        protected internal System.Windows.Forms.CurrencyManager CurrencyManager
        {
            get
            { return this.manager; }
        }
        internal int CurrentRowNo
        {
            get
            { return this.currentRowNo; }
            set
            { this.currentRowNo = value; }
        }
        internal int SuspendCount
        {
            get
            { return this.suspendCount; }
            set
            { this.suspendCount = value; }
        }
       

        protected bool PositionChangedRaised
        {
            get { return positionChangedRaised; }
            set { positionChangedRaised = value; }
        }
    }
}
