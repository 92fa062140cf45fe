using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AdminLogoObjectService.Siniflar;
using Mono.Data.Sqlite;
using OfficeOpenXml;
using Xunit;
using T = AdminLogoObjectService.clsIletisim.enumType;

namespace AdminLogoObjectService.Tests
{
    /// <summary>The service with the SQL Server stand-in and a mail server, each on a free loopback port.</summary>
    public class SayimFixture : ServiceHost
    {
        /// <summary>
        /// A field initializer, so the port is chosen before the constructor body starts the SQL
        /// process on it.
        /// </summary>
        public readonly int SqlPort = FreePort();
        private readonly Process sql, mail;

        /// <summary>
        /// The mail port is picked here and passed down, so the same number reaches both the base
        /// ServiceHost and the mail server's command line.
        /// </summary>
        public SayimFixture() : this(FreePort()) { }

        private SayimFixture(int mailPort) : base(mailPort)
        {
            // tmp, new and cur give the folder a Maildir layout; the mail test reads delivered
            // messages from new.
            foreach (string d in new[] { "tmp", "new", "cur" })
                Directory.CreateDirectory(Path.Combine(MailDir, d));
            using (SqliteConnection con = new SqliteConnection("Data Source=" + Path.Combine(Dir, "count.db") + ";Version=3"))
            using (SqliteCommand com = new SqliteCommand(
                "CREATE TABLE sayim (ref INTEGER, code TEXT, name TEXT, onhand REAL, sayim REAL, fazla REAL, eksik REAL, fiyat REAL, birim TEXT);" +
                "INSERT INTO sayim VALUES (1, 'M.001', 'Malzeme 1', 10, 12, 2, 0, 5.5, 'ADET'), (2, 'M.002', 'Malzeme 2', 8, 5, 0, 3, 7, 'KG')," +
                " (3, 'M.003', 'Malzeme 3', 4, 5.5, 1.5, 0, 2, 'ADET');" +
                "CREATE TABLE esit AS SELECT ref, code, name, onhand, onhand AS sayim, 0.0 AS fazla, 0.0 AS eksik, fiyat, birim FROM sayim;", con))
            {
                con.Open();
                com.ExecuteNonQuery();
            }
            // Both servers run with Dir as working folder, so "--db count.db" and the relative
            // "mail" folder resolve to what was made above.
            sql = Background("python3", "\"" + Path.Combine(Root, "stubs/sqlserver/tds_server.py") + "\" --port " + SqlPort + " --db count.db", SqlPort);
            mail = Background("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + mailPort + " -c aiosmtpd.handlers.Mailbox mail", mailPort);
            // The service starts only after both servers are launched, and one TEST request is
            // answered before any test runs.
            Start();
            Send(T.TEST, null);
        }

        public string MailDir { get { return Path.Combine(Dir, "mail"); } }

        private Process Background(string file, string args, int port)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { WorkingDirectory = Dir, UseShellExecute = false };
            Process p = Process.Start(psi);
            WaitForPort(port, new byte[0]);
            return p;
        }

        public clsSayimEmail Request(string tablo)
        {
            // server uses the "host,port" form that SQL Server connection strings take; depoID 1
            // becomes the slips' warehouse.
            return new clsSayimEmail { tarih = new DateTime(2026, 12, 1), tablo = tablo, Email = "depo@localhost", server = "127.0.0.1," + SqlPort, user = "sa", password = "x", depoID = 1 };
        }

        public override void Dispose()
        {
            // The service is stopped before the servers it talks to are killed, and each process
            // is waited on before the base cleanup.
            Stop();
            sql.Kill();
            mail.Kill();
            sql.WaitForExit();
            mail.WaitForExit();
            base.Dispose();
        }
    }

    /// <summary>Stock count slips and the count report by mail.</summary>
    public class SayimTests : IClassFixture<SayimFixture>
    {
        private readonly SayimFixture service;

        public SayimTests(SayimFixture service)
        {
            this.service = service;
        }

        [Theory]
        [InlineData("sayimFazlaFisi", "50", "M.001:2:5.5:ADET M.003:1.5:2:ADET")]
        [InlineData("sayimEksikFisi", "51", "M.002:3:7:KG")]
        public void Count_slip_posts_the_rows_over_or_under_the_stock(string name, string slipType, string lines)
        {
            Assert.Equal("True İşlem Tamamlandı", service.Send((T)Enum.Parse(typeof(T), name), service.Request("sayim")));

            ServiceHost.Posted r = service.Last("doMaterialSlip");
            Assert.Equal(new[] { slipType, "1", "10" }, new[] { r["TYPE"], r["SOURCE_WH"], r["SOURCE_DIVISION_NR"] });
            // The over slip (TYPE 50) takes the fazla rows M.001 and M.003, the under slip (TYPE
            // 51) the eksik row M.002; each line's quantity is the difference, with the row's
            // fiyat and birim.
            Assert.Equal(lines, string.Join(" ", r.Lines().Select(l => l["ITEM_CODE"] + ":" + l["QUANTITY"] + ":" + l["PRICE"] + ":" + l["UNIT_CODE"])));
            // Every line carries depot 1 as SOURCEINDEX.
            Assert.All(r.Lines(), l => Assert.Equal("1", l["SOURCEINDEX"]));
        }

        [Fact]
        public void Count_slip_of_a_table_without_differences_posts_nothing()
        {
            string before = service.PostedCount();
            // A table without differences is still answered as completed, with no record added.
            Assert.Equal("True İşlem Tamamlandı", service.Send(T.sayimFazlaFisi, service.Request("esit")));
            Assert.Equal(before, service.PostedCount());
        }

        [Fact]
        public void Table_that_does_not_exist_is_answered_with_the_sql_error()
        {
            Assert.StartsWith("False Servis İşlem Hatası: no such table: yok", service.Send(T.sayimEksikFisi, service.Request("yok")));
        }

        [Fact]
        public void SayimEmail_mails_the_count_as_xlsx_and_keeps_a_copy()
        {
            Assert.Equal("True İşlem Tamamlandı", service.Send(T.sayimEmail, service.Request("sayim")));

            // Exactly one delivered message is expected; line ends are turned into \n so the
            // searches below can use it.
            string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(service.MailDir, "new")).Single()).Replace("\r\n", "\n");
            Assert.Contains("\nTo: depo@localhost\n", mail);
            int at = mail.IndexOf("attachment; filename=");
            // The file name runs from after "attachment; filename=" (21 characters) to the end of
            // that line.
            string file = mail.Substring(at + 21, mail.IndexOf('\n', at) - at - 21);
            int start = mail.IndexOf("\n\n", at) + 2;
            // The base64 body starts after the next blank line and ends at the next MIME boundary
            // line, whose line breaks are dropped before decoding.
            byte[] xlsx = Convert.FromBase64String(mail.Substring(start, mail.IndexOf("\n--", start) - start).Replace("\n", ""));
            // The mailed bytes must equal the copy kept under the same name in the service folder.
            Assert.Equal(xlsx, File.ReadAllBytes(Path.Combine(service.Dir, file)));

            using (ExcelPackage package = new ExcelPackage(new MemoryStream(xlsx)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["01.12.2026"];
                Assert.Equal(new object[] { "Stok Kodu", "Fazla", "Birim" }, new[] { sheet.Cells[1, 1].Value, sheet.Cells[1, 5].Value, sheet.Cells[1, 8].Value });
                // Row 4 holds M.003 with the table's columns in order from code to birim, ref left
                // out, which puts Fazla in column 5 as the header above expects.
                Assert.Equal(new object[] { "M.003", "Malzeme 3", 4.0, 5.5, 1.5, 0.0, 2.0, "ADET" }, Enumerable.Range(1, 8).Select(c => sheet.Cells[4, c].Value));
            }
        }

        [Fact]
        public void SayimEmail_with_the_mail_server_down_answers_the_smtp_error_and_keeps_the_copy()
        {
            using (ServiceHost host = new ServiceHost().Start())
            {
                string answer = host.Send(T.sayimEmail, service.Request("sayim"));

                // The answer starts with the note that the Excel copy was made and goes on with
                // further error text, while the single xlsx stays in the host's folder.
                Assert.StartsWith("False Servis İşlem Hatası: excel dosyası kopyalandı", answer);
                Assert.True(answer.Length > "False Servis İşlem Hatası: excel dosyası kopyalandı".Length);
                Assert.Single(Directory.GetFiles(host.Dir, "*.xlsx"));
            }
        }
    }
}
