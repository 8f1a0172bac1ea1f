namespace BLServicesBaseInterfaces
{
    /// <summary>
    /// What a client's request carries: the authentication context under which its session is
    /// registered, and the user (the employee id as text).
    /// </summary>
    public class BLRequestContext
    {
        public string AuthenticationContext { get; set; }

        public string ContextUser { get; set; }
    }
}
