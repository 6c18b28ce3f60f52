namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Who runs the EDM queries of a connection (user and organisation data sent with them).
    /// </summary>
    public class EDMIQueryExecInfo
    {
        public string Username { get; set; }
        public string Groupname { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public string Organization { get; set; }
    }
}
