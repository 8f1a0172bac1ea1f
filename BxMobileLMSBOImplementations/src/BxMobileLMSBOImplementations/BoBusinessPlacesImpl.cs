using System.Linq;
using BxDALInterfaces;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Business places (branches, OBPL) and the places the employees may work in (EmployeeBusinessPlaces).
    /// </summary>
    public class BoBusinessPlacesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoBusinessPlacesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        /// <summary>The business place with the id, or null.</summary>
        public virtual BusinessPlacesRow GetBusinessPlaceByBPLId(int bplId)
        {
            return myTransaction.QueryDataTableWithParameters<BusinessPlacesDataTable>("SELECT * FROM [OBPL] WHERE [BPLId] = @p0", bplId).FirstOrDefault();
        }

        /// <summary>The business places assigned to the employee that are not disabled; an employee without places gets an empty table.</summary>
        public virtual BusinessPlacesDataTable QueryBusinessPlacesForEmployeeID(int employeeID)
        {
            return myTransaction.QueryDataTableWithParameters<BusinessPlacesDataTable>("SELECT [OBPL].* FROM [OBPL]"
                + " JOIN [EmployeeBusinessPlaces] ON [EmployeeBusinessPlaces].[BPLId] = [OBPL].[BPLId]"
                + " WHERE [EmployeeBusinessPlaces].[EmployeeID] = @p0 AND ([OBPL].[Disabled] IS NULL OR [OBPL].[Disabled] <> @p1)"
                + " ORDER BY [OBPL].[BPLId]", employeeID, true);
        }

        /// <summary>The number of business places of the company; none means no branch mode.</summary>
        public virtual int GetBusinessPlaceCount()
        {
            using (TxISQLRecordset rs = myTransaction.GetRecordset("SELECT COUNT(*) AS [Places] FROM [OBPL]"))
                return rs.GetFieldInt("Places");
        }
    }
}
