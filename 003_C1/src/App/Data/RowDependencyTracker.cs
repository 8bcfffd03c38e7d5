/*
 * Tracks, for each row of one rowset, whether its calculated result is still current, and re-runs
 * the registered checks when it is not. A slot added to every row holds either a marker (valid,
 * expired, being calculated) or the timestamp of the last calculation. That timestamp is compared
 * with the newest timestamp among the rowsets registered as sources. ValidateRow marks the row as
 * being calculated, asks each registered IRowCollection in turn, stamps the row, and then accepts
 * the timestamp writes so the row is not left changed by them.
 */
using System;
using System.Collections;
using System.Data;

namespace App.Data
{
    // ***************************************************************************
    // RowDependencyTracker keeps calculation timestamps of rows and runs the registered
    // checks on rows whose calculation has expired

    internal class RowDependencyTracker
    {
        protected InternalRowset dependentRowset;
        protected int timestampOrdinal;
        protected bool trackingEnabled = true;
        protected ArrayList dependentRowsets = new ArrayList();
        protected ArrayList constraints = new ArrayList();

        // ***************************************************************************
        internal RowDependencyTracker(InternalRowset dependentRowset)
        {
            this.dependentRowset = dependentRowset;
            // Claims a new timestamp storage slot in the rowset, giving every row a cell for this
            // tracker.
            timestampOrdinal = dependentRowset.GetNewStorageOrdinal(InternalRowset.TimestampStorageType);
        }

        internal void RegisterDependentRowset(InternalRowset rowset)
        {
            // Duplicates are ignored. The source rowset is also told that this tracker's rowset
            // depends on it, so its change notifications reach that rowset.
            if (dependentRowsets.IndexOf(rowset) < 0)
            {
                dependentRowsets.Add(rowset);
                // avoid of infinite recursion
                if (rowset != this.dependentRowset)
                    rowset.AddDependentRowset(this.dependentRowset);
            }
        }

        internal void RegisterConstraint(IRowCollection iriHandler)
        {
            if (constraints.IndexOf(iriHandler) < 0)
                constraints.Add(iriHandler);
        }

    // ***************************************************************************
        internal RowMarker GetRowStatus(int index)
        {
            long timestamp = dependentRowset.GetRowTimestamp(index, timestampOrdinal);
            // Marker values are returned as stored; any other value is a timestamp. Example: a
            // stored 5 against a newest source timestamp of 7 is expired, while a stored 7 is
            // valid. With no registered sources the newest timestamp is 0.
            switch (timestamp)
            {
                case (long)RowMarker.ValidCalculation:
                case (long)RowMarker.ExpiredCalculation:
                case (long)RowMarker.BeginCalculation:
                    return (RowMarker)timestamp;
            }
            if (GetCurrentTimestamp() > timestamp)
                return RowMarker.ExpiredCalculation;
            return RowMarker.ValidCalculation;
        }

        internal void ResetRowVersion(int index)
        {
            DataItem item = (DataItem)dependentRowset.Rows[index];
            StorageRow data = item.StorageRow;
            bool immediateAcceptChanges = item.RequiresAcceptChanges;
            bool dependentEditing = item.StorageRow.HasVersion(DataRowVersion.Proposed);

            // Forcing the expired marker makes the next ValidateRow recalculate; the row's pending
            // state is then restored the same way ValidateRow does it.
            data[timestampOrdinal] = RowMarker.ExpiredCalculation;
            if (!immediateAcceptChanges)
            {
                data.AcceptChanges();
                if (dependentEditing)
                    data.BeginEdit();
            }
        }

        internal bool ValidateRow(int index)
        {
            RowMarker state = GetRowStatus(index);
            switch (state)
            {
                case RowMarker.ValidCalculation:
                    return true;
                // Reaching a row that is already marked BeginCalculation means its calculation has
                // led back to itself.
                case RowMarker.BeginCalculation:
                    throw new ExpressionException(DataObjectsResources.CircularCalculationMessage);

                case RowMarker.ExpiredCalculation:
                default:
                    {
                        DataItem item = (DataItem)dependentRowset.Rows[index];
                        StorageRow data = item.StorageRow;
                        bool immediateAcceptChanges = item.RequiresAcceptChanges;
                        bool dependentEditing = item.StorageRow.HasVersion(DataRowVersion.Proposed);
                        // Marking the row before the checks run is what lets a reentrant
                        // ValidateRow on the same row detect the cycle.
                        data[timestampOrdinal] = RowMarker.BeginCalculation;
                        bool result = false;
                        try
                        {
                            // when recalculation is disabled emulate as if object is recalculated,
                            // so AcceptChanges/Rejectchanges/EndEdit works
                            if (!trackingEnabled)
                                data[timestampOrdinal] = GetCurrentTimestamp();

                            // Stops at the first check that reports the row as loaded; with no
                            // constraints the result is false.
                            for (int n = 0; !result && n < constraints.Count; n++)
                            {
                                result = ((IRowCollection)constraints[n]).IsRowLoaded(index);
                            }
                        }
                        finally
                        {
                            // restore timestamp
                            data[timestampOrdinal] = GetCurrentTimestamp();

                            // restore original version
                            if (!immediateAcceptChanges)
                            {
                                // Unless the row itself requires AcceptChanges, the timestamp
                                // writes are accepted so the row is not left changed, and an edit
                                // that was open before (a Proposed version existed) is opened
                                // again.
                                data.AcceptChanges();
                                if (dependentEditing)
                                    data.BeginEdit();
                            }
                        }
                        return result;
                    }
            }
        }

        private long GetCurrentTimestamp()
        {
            // Newest timestamp among the registered source rowsets, or 0 when there are none.
            long currentTimestamp = 0;
            foreach (InternalRowset it in this.dependentRowsets)
                if (it.Timestamp > currentTimestamp)
                    currentTimestamp = it.Timestamp;
            return currentTimestamp;
        }

    // ***************************************************************************
        internal InternalRowset DependentRowset
        {
            get
            {
                return this.dependentRowset;
            }
        }

        /// <summary>
        /// When false, ValidateRow stamps the row as current before it runs the checks.
        /// </summary>
        internal bool TrackingEnabled
        {
            get
            {
                return this.trackingEnabled;
            }
            set
            {
                this.trackingEnabled = value;
            }
        }

        internal int TimestampOrdinal
        {
            get
            {
                return this.timestampOrdinal;
            }
        }
    }
}
