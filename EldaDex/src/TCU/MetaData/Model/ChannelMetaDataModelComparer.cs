/*
 * Compares channel models by DefaultName and Name: two nulls are equal, a null and a non-null are
 * not, and otherwise both strings must match.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace EldaDex.TCU.MetaData.Model
{
    class ChannelMetaDataModelComparer : IEqualityComparer<ChannelMetaDataModel>
    {
        public bool Equals([AllowNull] ChannelMetaDataModel x, [AllowNull] ChannelMetaDataModel y)
        {
            return (x == null) == (y == null) && x?.DefaultName == y?.DefaultName && x?.Name == y?.Name;
        }

        public int GetHashCode([DisallowNull] ChannelMetaDataModel obj)
        {
            return obj.GetHashCode();
        }
    }
}
