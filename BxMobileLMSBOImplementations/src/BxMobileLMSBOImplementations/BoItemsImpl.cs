using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Items (OITM).
    /// </summary>
    public class BoItemsImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoItemsImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The items with the given codes; an empty list gives an empty table.</summary>
        public virtual ItemsDataTable QueryByItemCodes(List<string> itemCodes)
        {
            if (itemCodes == null || itemCodes.Count < 1)
                return new ItemsDataTable();

            return myTransaction.QueryDataTable<ItemsDataTable>(BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.Items.ItemCodeSBOColumn, itemCodes), null);
        }

        /// <summary>The names of the given items by item code.</summary>
        public virtual Dictionary<string, string> QueryItemNamesForItemCodes(List<string> itemCodes)
        {
            var names = new Dictionary<string, string>();
            foreach (ItemsRow item in QueryByItemCodes(itemCodes))
                names[item.ItemCodeSBO] = item.ItemNameSBO;
            return names;
        }
    }
}
