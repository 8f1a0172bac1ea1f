using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    public class BoBusinessPartnersImpl
    {
        private readonly BxDALInterfaces.BxIDALTransaction myTransaction;

        public BoBusinessPartnersImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>
        /// Returns the first matching row, or null when the card code is not found.
        /// </summary>
        public virtual BusinessPartnersRow GetByCardCode(string cardCode)
        {
            string sqlClause = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.BusinessPartners.CardCodeColumn, cardCode);
            var partners = myTransaction.QueryDataTable<BusinessPartnersDataTable>(sqlClause, null);
            return partners.Count > 0 ? partners[0] : null;
        }

        /// <summary>
        /// Returns the records in BusinessPartners table with the given card codes. Will Query BusinessPartners table once per call.
        /// It is not recommended to use this one in cycle.
        /// Or use query all at once and loop.
        /// </summary>
        /// <returns> returns an empty list if not found. </returns>
        public virtual List<BusinessPartnersRow> QueryByCardCodes(List<string> cardCodes)
        {
            var ret = new List<BusinessPartnersRow>();

            if (cardCodes == null || cardCodes.Count < 1)
                return ret;

            string sqlClause = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.BusinessPartners.CardCodeColumn, cardCodes);
            var partners = myTransaction.QueryDataTable<BusinessPartnersDataTable>(sqlClause, null);

            if (partners.Count < 1)
                return ret;

            foreach (var row in partners)
                ret.Add(row);

            return ret;
        }

        /// <summary>
        /// Returns the records in BusinessPartners table with the given card codes and card type. Will Query BusinessPartners table once per call.
        /// It is not recommended to use this one in cycle.
        /// Or use query all at once and loop.
        /// </summary>
        /// <returns> returns an empty list if not found. </returns>
        public virtual List<BusinessPartnersRow> QueryByCardCodesAndType(List<string> cardCodes, VVCardTypesEnum cardType)
        {
            var ret = new List<BusinessPartnersRow>();

            if (cardCodes == null || cardCodes.Count < 1)
                return ret;

            // Both the code list and the card type must match. The type is compared through its
            // string form from VVCardTypes.ToString.
            string sqlClause = BxCoreUtility.ClauseIN(BxMobileLMSDataSet.Me.BusinessPartners.CardCodeColumn, cardCodes) + " AND " +
                BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.BusinessPartners.CardTypeColumn, VVCardTypes.ToString(cardType));
            var partners = myTransaction.QueryDataTable<BusinessPartnersDataTable>(sqlClause, null);

            if (partners.Count < 1)
                return ret;

            foreach (var row in partners)
                ret.Add(row);

            return ret;
        }

        /// <summary>
        /// Finds partners of the given type whose code or name contains the search text. An empty
        /// or null search returns every partner of that type. Rows are capped by the "BXMMNDTD"
        /// config value, default 10.
        /// </summary>
        public virtual List<BusinessPartnersRow> QueryByCodeOrNamePartAndType(string search, VVCardTypesEnum cardType)
        {
            string sqlClause = BxCoreUtility.ClauseEQ(BxMobileLMSDataSet.Me.BusinessPartners.CardTypeColumn,
                                                      VVCardTypes.ToString(cardType));

            if (!string.IsNullOrEmpty(search))
            {
                sqlClause += " AND (" +
                             BxCoreUtility.ClauseLIKE(BxMobileLMSDataSet.Me.BusinessPartners.CardCodeColumn, "%" + search + "%") + " OR " +
                             BxCoreUtility.ClauseLIKE(BxMobileLMSDataSet.Me.BusinessPartners.CardNameColumn, "%" + search + "%") + ")";
            }

            var partners =
                myTransaction.QueryDataTable<BusinessPartnersDataTable>(sqlClause, null,
                                                                        BxMobileLMSBOFactoryImpl.Me.GetGeneral(
                                                                            myTransaction).GetConfigIntValue(
                                                                                "BXMMNDTD", 10, false));
            // Returns null rather than an empty list when nothing matches, unlike the QueryBy
            // methods above. Callers must check for null.
            if (partners.Count < 1)
            {
                return null;
            }

            var ret = new List<BusinessPartnersRow>();
            foreach (var row in partners)
                ret.Add(row);
            return ret;
        }
    }
}
