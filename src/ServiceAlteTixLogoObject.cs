/*
 * Runs as a Windows service that listens on a TCP port and passes each accepted connection to a
 * new clsProccess. OnStart does one of two things. Given admin arguments, it stores them in
 * Conn.ini and returns. Otherwise it loads Conn.ini into the static settings and starts a worker
 * thread. The worker accepts clients one at a time on a helper thread and polls a shared flag.
 * OnStop clears that flag after disconnecting the shared clsUnity.UnityApp session. Errors and
 * start and stop events go to log.txt beside the assembly through LogWrite.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceProcess;
using System.Net.Sockets;
using System.Threading;
using System.Net.Mail;
using System.IO;
using System.Reflection;
using CYTATOR.Utilities;

namespace AdminLogoObjectService
{
    public class ServiceAlteTixLogoObject : ServiceBase
    {
        #region Configuration Parameters

        /// <summary>
        /// These static settings keep their initial values only until OnStart loads Conn.ini. A
        /// failed load leaves them partly replaced, because the reads assign in order up to the
        /// first parse error.
        /// </summary>
        public static int Buffer = 20000; //buffer size default, ini den değiştirilebilir
        public static int TcpPort = 9000;  // min 1 - max 65535, Servis dinlenen tcp ip port
        public static string EHost = ""; // smtp.mail.yahoo.com, smtp.gmail.com
        public static string Email = ""; // eposta adres
        public static string EPass = CryptorEngine.Encrypt("", true);
        public static int EPort = 587;
        public static bool ssl = false;
        public static bool kimlik = true;
        public static string LogoCFG = "";
        public static int SendTimeOut = 5000;


        /// <summary>
        /// Folder of the running assembly. Both Conn.ini and log.txt are resolved against it, not
        /// against the process working directory.
        /// </summary>
        public static readonly string dizin = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        #endregion

        #region Auto Generated Code
        /// <summary>
        /// Same signature as AccptClnt, so the accept thread's lambda can call it and pass the
        /// client slot by ref.
        /// </summary>
        private delegate void AccptTcpClnt(ref TcpClient client, TcpListener listener);
        IContainer components;
        Thread serviceThread;
        /// <summary>
        /// Loop flag for the worker thread. It is set before the thread starts and cleared by
        /// OnStop. The worker notices the change within one 500 ms poll.
        /// </summary>
        bool isServiceThread;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "Service1";
        }

        public ServiceAlteTixLogoObject()
        {
            InitializeComponent();
        }
        #endregion


        public static string LogTXTFull
        {
            get { return dizin + "\\log.txt"; }
        }
        /// <summary>
        /// Appends one line of the form "timestamp&lt;TAB&gt;message" to log.txt. It opens and
        /// closes the file on each call, so no handle stays open between entries. Any failure is
        /// swallowed, so logging never throws into OnStart, OnStop or the worker.
        /// </summary>
        public static void LogWrite(string message)
        {
            try
            {
                FileStream fs;
                try
                {
                    fs = new FileStream(LogTXTFull, FileMode.Append);
                }
                catch
                {
                    fs = new FileStream(LogTXTFull, FileMode.Create);
                }

                TextWriter tw = new StreamWriter(fs);
                tw.Write(DateTime.Now.ToString() + "\t");
                tw.WriteLine(message);
                tw.Close();
                tw.Dispose();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception)
            {
            }
        }


        protected override void OnStart(string[] args)
        {
            try
            {
                #region ini open

                string myConfFile = dizin + "\\Conn.ini";
                CYTATOR.Utilities.Ini.IniFile ini = new CYTATOR.Utilities.Ini.IniFile(myConfFile);

                // The admin form needs at least 11 arguments, with "Admin" first. Arguments 1 to
                // 10 map in order onto the Info keys below. Any other argument list falls through
                // to reading the file.
                if (args.Count() > 10)
                    if (args[0] == "Admin")
                    {
                        ini.IniWriteValue("Info", "Buffer", args[1]);
                        ini.IniWriteValue("Info", "TcpPort", args[2]);
                        ini.IniWriteValue("Info", "EHost", args[3]);
                        ini.IniWriteValue("Info", "Email", args[4]);
                        // The password is stored encrypted. The read path below decrypts it with
                        // the same flag.
                        ini.IniWriteValue("Info", "EPass", CryptorEngine.Encrypt(args[5], true));
                        ini.IniWriteValue("Info", "EPort", args[6]);
                        ini.IniWriteValue("Info", "ssl", args[7]);
                        ini.IniWriteValue("Info", "kimlik", args[8]);
                        ini.IniWriteValue("Info", "LogoCFG", args[9]);


                        ini.IniWriteValue("Info", "SendTimeOut", args[10]);
                        // After storing the settings the service returns without starting the
                        // listener thread.
                        return;
                    }

                try
                {
                    // A missing key reads as "", which int.Parse rejects with a FormatException.
                    // One missing or non-numeric key therefore aborts the whole load.
                    Buffer = int.Parse(ini.IniReadValue("Info", "Buffer"));
                    TcpPort = int.Parse(ini.IniReadValue("Info", "TcpPort"));
                    EHost = ini.IniReadValue("Info", "EHost");
                    Email = ini.IniReadValue("Info", "Email");
                    EPass = CryptorEngine.Decrypt(ini.IniReadValue("Info", "EPass"), true);
                    EPort = int.Parse(ini.IniReadValue("Info", "EPort"));
                    // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                    // spaces. Values such as "1" or "yes" abort the load.
                    ssl = bool.Parse(ini.IniReadValue("Info", "ssl"));
                    kimlik = bool.Parse(ini.IniReadValue("Info", "kimlik"));
                    LogoCFG = ini.IniReadValue("Info", "LogoCFG");
                    SendTimeOut = int.Parse(ini.IniReadValue("Info", "SendTimeOut"));
                }
                catch (Exception e)
                {
                    LogWrite("Ayar Hata: " + e.Message);
                    // The start still returns normally, but no worker thread runs, so nothing
                    // listens on the port.
                    return;
                }

                #endregion

                serviceThread = new Thread(ServiceThreadProccess);
                serviceThread.Priority = ThreadPriority.Normal;
                // The flag must be true before Start, or the worker's loop condition could be
                // false on entry and the thread would exit at once.
                isServiceThread = true;
                serviceThread.Start();

                LogWrite("AlteTixLogoObject service start");
            }
            catch (Exception ex)
            {
                LogWrite("Service Error: " + ex.Message);
                // Rethrowing after logging makes the service start itself fail, instead of leaving
                // a service that runs but does nothing.
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                // The disconnect runs under a lock on the shared UnityApp, so it cannot overlap
                // other code that locks the same object. Errors from Disconnect are ignored so the
                // flag below is still cleared.
                lock (clsUnity.UnityApp)
                    if (clsUnity.UnityApp.Connected)
                    {
                        try
                        {
                            clsUnity.UnityApp.Disconnect();
                        }
                        catch { }
                    }

                isServiceThread = false;
            }
            catch (Exception ex)
            {
                LogWrite("AlteTixLogoObject stop service error:  " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts only while the slot is empty. AcceptTcpClient blocks until a client connects, or
        /// until the listener is stopped at service stop, which ends the wait with a SocketException.
        /// </summary>
        private void AccptClnt(ref TcpClient client, TcpListener listener)
        {
            if (client == null)
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException) { }
        }

        public void ServiceThreadProccess()
        {
            // The port constructor listens on all local addresses at TcpPort as loaded by OnStart.
            TcpListener mainServer = new TcpListener(TcpPort);
            try
            {
                mainServer.Start();

                TcpClient handler = null;
                while (isServiceThread)
                {
                    AccptTcpClnt accptTcpClnt = new AccptTcpClnt(AccptClnt);

                    // The lambda captures the local handler. The ref parameter therefore writes
                    // into the same variable that the polling loop below reads.
                    Thread t = new Thread(() => accptTcpClnt(ref handler, mainServer));
                    t.IsBackground = true;
                    t.Start();

                    // This loop waits in 500 ms steps until a client arrives, the accept thread
                    // ends without one, or OnStop clears the flag. In the second case the outer
                    // loop starts a new accept thread.
                    while (isServiceThread && t.IsAlive && handler == null)
                        Thread.Sleep(500);

                    if (handler != null)
                    {
                        // The accepted client goes to a new clsProccess. Clearing the slot lets
                        // the next pass accept again. This loop keeps no reference to either
                        // object.
                        new clsProccess(handler);
                        handler = null;
                    }
                }

                // Reached only once the flag is cleared. Stopping the listener also releases an
                // accept thread that is still waiting.
                mainServer.Stop();

                LogWrite("AlteTixLogoObject service stop");
            }
            catch (Exception e)
            {

                // A failure such as the port being unavailable is logged and ends the worker,
                // while the service itself stays started.
                LogWrite("Service Error: " + e.Message);
            }
        }
    }
}
