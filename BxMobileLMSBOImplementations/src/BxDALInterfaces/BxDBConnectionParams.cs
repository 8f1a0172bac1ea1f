namespace BxDALInterfaces
{
    /// <summary>
    /// The session that every call carries: where the company database is, and which company the
    /// DI API connects to.
    /// </summary>
    public class BxDBConnectionParams
    {
        /// <summary>The SQLite connection string (or database file) of the company database.</summary>
        public string ConnectionString { get; set; }

        /// <summary>The company that DI API transactions connect to.</summary>
        public string CompanyDB { get; set; }
    }
}
