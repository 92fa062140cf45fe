using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AdminLogoObjectService;
using Mono.Data.Sqlite;

namespace AdminLogoObjectService.Tests
{
    /// <summary>
    /// Runs the built service under mono-service, as the program is started, in a folder of its own
    /// with its own Conn.ini and stand-in database, and speaks to it over TCP.
    /// </summary>
    public class ServiceHost : IDisposable
    {
        public const string User = "LOGO", Password = "1234";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = FreePort();
        private Process process;

        public ServiceHost() : this(FreePort()) { }

        /// <summary>The checkout's top folder, from this assembly's tests/X/bin/CONFIG/net48.</summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        public ServiceHost(int mailPort)
        {
            string config = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).Parent.Name;
            string built = Path.Combine(Root, "src/bin", config, "net48");
            Directory.CreateDirectory(Dir);
            foreach (string file in Directory.GetFiles(built))
                if (new[] { ".exe", ".dll", ".config", ".so", ".sql" }.Contains(Path.GetExtension(file)))
                    File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            File.WriteAllText(IniPath, "[Info]\nBuffer=20000\nTcpPort=" + Port + "\nEHost=127.0.0.1\nEmail=sayim@localhost\nEPass=" +
                CYTATOR.Utilities.CryptorEngine.Encrypt("secret", true) + "\nEPort=" + mailPort +
                "\nssl=False\nkimlik=False\nLogoCFG=" + DbPath + "\nSendTimeOut=300\n");
        }

        public string IniPath { get { return Path.Combine(Dir, "Conn.ini"); } }
        public string DbPath { get { return Path.Combine(Dir, "logo.db"); } }
        public string Log { get { return File.Exists(Path.Combine(Dir, "log.txt")) ? File.ReadAllText(Path.Combine(Dir, "log.txt")) : ""; } }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts mono-service; with no arguments, waits until the service listens.</summary>
        public ServiceHost Start(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono-service",
                "-l:" + Path.Combine(Dir, "lock") + " --no-daemon AdminLogoObjectService.exe " + string.Join(" ", args));
            psi.WorkingDirectory = Dir;
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(psi);
            if (args.Length == 0)
                WaitForPort(Port, new byte[] { 27 });
            return this;
        }

        /// <summary>Waits up to 30 s until the port takes a connection, then sends it hello.</summary>
        public static void WaitForPort(int port, byte[] hello)
        {
            for (int i = 0; i < 150; i++)
            {
                try
                {
                    using (TcpClient probe = new TcpClient("127.0.0.1", port))
                        probe.GetStream().Write(hello, 0, hello.Length);
                    return;
                }
                catch (SocketException) { Thread.Sleep(200); }
            }
        }

        /// <summary>Stops the service with TERM and returns its exit code.</summary>
        public int Stop()
        {
            if (process == null || process.HasExited)
                return 0;
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(15000))
                process.Kill();
            process.WaitForExit();
            // A TERM that comes before mono-service handles signals kills it with its lock file
            // left, and mono-service does not start while that file exists.
            File.Delete(Path.Combine(Dir, "lock"));
            int exitCode = process.ExitCode;
            process = null;
            return exitCode;
        }

        public virtual void Dispose()
        {
            Stop();
            Directory.Delete(Dir, true);
        }

        /// <summary>
        /// Sends one request on a new connection, reads the answer, then ends with ESC. With split,
        /// the service is first let start reading, and the request goes in two writes, cut at that byte.
        /// </summary>
        public string Send(string request, int split = 0)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", Port))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                if (split > 0)
                {
                    Thread.Sleep(1000);
                    stream.Write(bytes, 0, split);
                    Thread.Sleep(100);
                }
                stream.Write(bytes, split, bytes.Length - split);
                client.ReceiveTimeout = 60000;
                byte[] buffer = new byte[65536];
                MemoryStream answer = new MemoryStream();
                int n = stream.Read(buffer, 0, buffer.Length);
                answer.Write(buffer, 0, n);
                client.ReceiveTimeout = 500;
                try
                {
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        answer.Write(buffer, 0, n);
                }
                catch (IOException) { }
                stream.Write(new byte[] { 27 }, 0, 1);
                return Encoding.UTF8.GetString(answer.ToArray());
            }
        }

        /// <summary>A request of firm 1, period 1 and the seed user, as a client builds it.</summary>
        internal static string Request(clsIletisim.enumType type, object document, string password = Password)
        {
            string veri = document == null ? "x" : clsIletisim.SerializeToString(document);
            return new clsIletisim(1, 1, User, password, type, veri).SendDataCreate();
        }

        internal string Send(clsIletisim.enumType type, object document, string password = Password)
        {
            return Send(Request(type, document, password));
        }

        public List<Dictionary<string, string>> Rows(string sql, params object[] args)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            using (SqliteConnection con = new SqliteConnection("Data Source=" + DbPath + ";Version=3"))
            using (SqliteCommand com = new SqliteCommand(sql, con))
            {
                con.Open();
                for (int i = 0; i < args.Length; i++)
                    com.Parameters.AddWithValue("@p" + i, args[i]);
                using (SqliteDataReader dr = com.ExecuteReader())
                    while (dr.Read())
                    {
                        Dictionary<string, string> row = new Dictionary<string, string>();
                        for (int i = 0; i < dr.FieldCount; i++)
                            row[dr.GetName(i)] = Convert.ToString(dr.GetValue(i));
                        rows.Add(row);
                    }
            }
            return rows;
        }

        public string PostedCount()
        {
            return Rows("SELECT COUNT(*) AS N FROM POSTED")[0]["N"];
        }

        /// <summary>The newest record that the stand-in stored for the object type, or null.</summary>
        public Posted Last(string objectType)
        {
            List<Dictionary<string, string>> r = Rows("SELECT REF FROM POSTED WHERE OBJTYPE = @p0 ORDER BY REF DESC LIMIT 1", objectType);
            return r.Count == 0 ? null : new Posted(this, int.Parse(r[0]["REF"]), 0);
        }

        /// <summary>A stored record (line 0) or one of its lines, with its fields and its lines.</summary>
        public class Posted
        {
            public readonly int Ref;
            public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
            private readonly ServiceHost host;
            private readonly int record, line;

            public Posted(ServiceHost host, int record, int line)
            {
                this.host = host;
                this.record = record;
                this.line = line;
                Ref = line == 0 ? record : line;
                foreach (Dictionary<string, string> f in host.Rows("SELECT NAME, VALUE FROM POSTED_FIELDS WHERE RECREF = @p0 AND LINEREF = @p1", record, line))
                    Fields[f["NAME"]] = f["VALUE"];
            }

            public string this[string name] { get { return Fields.ContainsKey(name) ? Fields[name] : null; } }

            public List<Posted> Lines(string list = "TRANSACTIONS")
            {
                List<Posted> lines = new List<Posted>();
                foreach (Dictionary<string, string> l in host.Rows("SELECT REF FROM POSTED_LINES WHERE RECREF = @p0 AND PARENTREF = @p1 AND LIST = @p2 ORDER BY LINENO",
                    record, line, list))
                    lines.Add(new Posted(host, record, int.Parse(l["REF"])));
                return lines;
            }
        }
    }
}
