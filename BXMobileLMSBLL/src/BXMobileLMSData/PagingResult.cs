using System.Collections.Generic;

namespace BXMobileLMSData
{
    /// <summary>One page of documents and the count of all documents that meet the query.</summary>
    public class PagingResult
    {
        public List<StockTransfer> StockTransferRequests { get; set; }

        public List<StockTransfer> Drafts { get; set; }

        public int TotalResultCount { get; set; }
    }
}
