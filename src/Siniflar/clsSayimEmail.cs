using System;

namespace AdminLogoObjectService.Siniflar
{
    /// <summary>
    /// A stock count request: its date, the count table and the SQL Server that holds it (server,
    /// user, password), the address the count report is mailed to, and the depot.
    /// </summary>
    public class clsSayimEmail : General.BusinessObjectBase
    {
        public DateTime tarih { get; set; }
        public string tablo { get; set; }
        public string Email { get; set; }
        public string server { get; set; }
        public int port { get; set; }
        public string user { get; set; }
        public string password { get; set; }
        public int depoID { get; set; }
    }
}
