using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxMobileLMSDataSets;
using static BxMobileLMSDataSets.BxMobileLMSDataSet;

namespace BxMobileLMSBOImplementations
{
    /// <summary>
    /// Business places (branches, OBPL).
    /// </summary>
    public class BoBusinessPlacesImpl
    {
        private readonly BxIDALTransaction myTransaction;

        public BoBusinessPlacesImpl(BxIDALTransaction transaction)
        {
            myTransaction = transaction;
        }

        public virtual BusinessPlacesRow GetBusinessPlaceByBPLId(int bplId)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual BusinessPlacesDataTable QueryBusinessPlacesForEmployeeID(int employeeID)
        {
            throw new NotImplementedException("issue 4");
        }

        public virtual int GetBusinessPlaceCount()
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
