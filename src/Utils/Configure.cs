/*
 * Holds settings in auto-properties only, with no defaults or validation: Buffer, TCP, E-prefixed
 * mail, LogoCFG, timeout and SQL values. SqlPort is a string, whereas TcpPort and EPort are
 * integers.
 */
namespace AdminLogoObjectService.Utils
{
    public class Configure
    {
        public int Buffer { get; set; }
        public int TcpPort { get; set; }

        public string EHost { get; set; }
        public string Email { get; set; }
        public string EPass { get; set; }
        public int EPort { get; set; }
        public bool ssl { get; set; }
        public bool kimlik { get; set; }
        public string LogoCFG { get; set; }
        public int SendTimeOut { get; set; }
        public bool DataView { get; set; }

        public string SqlServer { get; set; }
        public string SqlPort { get; set; }
        public string SqlDb { get; set; }
        public string SqlUser { get; set; }
        public string SqlPass { get; set; }

    }
}
