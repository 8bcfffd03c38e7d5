/*
 * Converts row versions and row states between the System.Data enumerations and the App.Data ones,
 * in both directions, through static methods that keep no state. Versions map one to one, and any
 * value outside the four known ones falls back to Current. Row states are treated as bit flags:
 * each set flag in the input sets one bit in the output, so combined states carry over and unknown
 * bits are dropped.
 */
using System.Data;

namespace App.Data
{
    internal class DataRowEnumConverter
    {
        internal static DataRowVersionEnum ToRowVersionEnum(DataRowVersion c)
        {
            switch (c)
            {
                case DataRowVersion.Current:
                    return DataRowVersionEnum.Current;
                case DataRowVersion.Default:
                    return DataRowVersionEnum.Default;
                case DataRowVersion.Original:
                    return DataRowVersionEnum.Original;
                case DataRowVersion.Proposed:
                    return DataRowVersionEnum.Proposed;
                default:
                    return DataRowVersionEnum.Current;
            }
        }

        internal static DataRowVersion ToDataRowVersion(DataRowVersionEnum c)
        {
            switch (c)
            {
                case DataRowVersionEnum.Current:
                    return DataRowVersion.Current;
                case DataRowVersionEnum.Default:
                    return DataRowVersion.Default;
                case DataRowVersionEnum.Original:
                    return DataRowVersion.Original;
                case DataRowVersionEnum.Proposed:
                    return DataRowVersion.Proposed;
                default:
                    return DataRowVersion.Current;
            }
        }

        internal static DataRowStateEnum ToRowStateEnum(DataRowState c)
        {
            // The result is built from the System.Data flag values (Detached 1, Unchanged 2, Added
            // 4, Deleted 8, Modified 16). For Added alone, d becomes 4 and is cast to
            // DataRowStateEnum, so the result has the same numeric bits as the input.
            int d = 0;
            if ((c & DataRowState.Unchanged) != 0)
                d |= 2;
            if ((c & DataRowState.Added) != 0)
                d |= 4;
            if ((c & DataRowState.Deleted) != 0)
                d |= 8;
            if ((c & DataRowState.Detached) != 0)
                d |= 1;
            if ((c & DataRowState.Modified) != 0)
                d |= 16;
            return (DataRowStateEnum)d;
        }

        internal static DataRowState ToDataRowState(DataRowStateEnum c)
        {
            // Each recognised flag sets the matching DataRowState bit, so Deleted yields 8 and
            // Unchanged together with Modified yields 2 | 16 = 18.
            int d = 0;
            if ((c & DataRowStateEnum.Unchanged) != 0)
                d |= 2;
            if ((c & DataRowStateEnum.Added) != 0)
                d |= 4;
            if ((c & DataRowStateEnum.Deleted) != 0)
                d |= 8;
            if ((c & DataRowStateEnum.Detached) != 0)
                d |= 1;
            if ((c & DataRowStateEnum.Modified) != 0)
                d |= 16;
            return (DataRowState)d;
        }
    }
}
