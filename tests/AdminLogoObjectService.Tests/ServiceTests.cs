/*
 * A single service, started by the fixture, answers every test in the class over TCP, and each
 * test compares the service's plain-text answer with an exact string. The Admin test instead
 * builds its own host in a separate folder, so rewriting Conn.ini and stopping the process cannot
 * disturb the shared service. That test runs two phases in order: an Admin start that only
 * rewrites the settings, then a normal start that must read them back.
 */
using System.IO;
using CYTATOR.Utilities;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace AdminLogoObjectService.Tests
{
    public class ServiceFixture : ServiceHost
    {
        /// <summary>Started and logged in once, so the stand-in's database exists before a test reads it.</summary>
        public ServiceFixture()
        {
            Start();
            Send(clsIletisim.enumType.TEST, null);
        }
    }

    /// <summary>Start, TEST, login and request errors.</summary>
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// xUnit builds one fixture for the whole class and disposes it after the last test, so all
        /// tests share one process, port and log.
        /// </summary>
        private readonly ServiceFixture service;

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void Test_request_logs_in_and_answers()
        {
            Assert.Equal("True TEST başarılı", service.Send(clsIletisim.enumType.TEST, null));
            Assert.Contains("service start", service.Log);
        }

        [Fact]
        public void Wrong_password_answers_the_login_error()
        {
            // The third argument replaces the password inside the built request; the answer
            // carries the login error text through as it is.
            Assert.Equal("False Logo bağlantı hatası: 2:Invalid user name or password",
                service.Send(clsIletisim.enumType.TEST, null, "wrong"));
        }

        [Fact]
        public void Request_of_fewer_than_six_fields_is_not_parsed()
        {
            // A raw string of five space-separated fields, sent without Request, so there is no
            // data field.
            Assert.Equal("False gönderilen veri çözümlenemedi", service.Send("1 1 LOGO 1234 TEST"));
        }

        [Fact]
        public void Client_that_closes_without_ESC_is_let_go()
        {
            using (TcpClient client = new TcpClient("127.0.0.1", service.Port))
            {
                byte[] request = Encoding.UTF8.GetBytes(ServiceHost.Request(clsIletisim.enumType.TEST, null));
                client.GetStream().Write(request, 0, request.Length);
                // Closing only the send side ends the request without the ESC that Send writes;
                // ReadToEnd returns only once the service closes its end, and the 10 s receive
                // timeout bounds that wait.
                client.Client.Shutdown(SocketShutdown.Send);
                client.ReceiveTimeout = 10000;
                StreamReader reader = new StreamReader(client.GetStream());

                Assert.Equal("True TEST başarılı", reader.ReadToEnd());
            }
        }

        [Fact]
        public void Admin_start_writes_the_settings_that_a_normal_start_reads()
        {
            using (ServiceHost host = new ServiceHost())
            {
                // Start with arguments does not wait for the port, so the loop polls Conn.ini for
                // up to 300 × 100 ms = 30 s until the last argument, 400, replaces the
                // SendTimeOut=300 written by the constructor.
                host.Start("Admin", "4096", host.Port.ToString(), "mail.local", "a@b.c", "s3cret", "25", "True", "False", host.DbPath, "400");
                for (int i = 0; i < 300 && !File.ReadAllText(host.IniPath).Contains("SendTimeOut=400"); i++)
                    System.Threading.Thread.Sleep(100);
                host.Stop();
                // Splitting at the first '=' keeps any later '=' inside a value, such as the
                // encrypted EPass; a repeated key would make ToDictionary throw.
                var ini = File.ReadAllLines(host.IniPath).Where(l => l.Contains("=")).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));

                Assert.Equal("4096", ini["Buffer"]);
                Assert.Equal("mail.local", ini["EHost"]);
                Assert.Equal("True", ini["ssl"]);
                Assert.NotEqual("s3cret", ini["EPass"]);
                Assert.Equal("s3cret", CryptorEngine.Decrypt(ini["EPass"], true));
                Assert.DoesNotContain("service start", host.Log);

                // The rewritten file keeps host.Port as TcpPort, so Start can wait on that port;
                // Stop must then report exit code 0 after TERM.
                host.Start();
                Assert.Equal("True TEST başarılı", host.Send(clsIletisim.enumType.TEST, null));
                Assert.Equal(0, host.Stop());
                Assert.Contains("service stop", host.Log);
            }
        }
    }
}
