using System;

namespace AdminLogoObjectService.Siniflar
{
    /// <summary>
    /// A date, table text and SMTP settings for one depot, kept together as one record.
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
