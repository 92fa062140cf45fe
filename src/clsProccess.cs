/*
 * Serves one TCP client on its own thread. Each request is read as text, parsed with clsIletisim,
 * and run against the shared clsUnity.UnityApp session, which is switched to the firm, period,
 * user and password the request names. The matching record is then posted through UnityObjects,
 * and a success or error reply is written back on the same stream. A request ends when the client
 * pauses longer than the receive timeout or closes the connection. The service keeps going until
 * an ESC-only message, a close with no data, or isProc turning false. Every builder fills a Data
 * object field by field, turns database IDs into codes with LobjectKoduGetir and warehouses into
 * division numbers with LobjectIsyeriGetir, and reports failure through hata, which Proccess then
 * sends and logs.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using AdminLogoObjectService.Siniflar;
using AdminLogoObjectService.General;
using UnityObjects;
using System.Net.Mail;
using OfficeOpenXml;

namespace AdminLogoObjectService
{
    /// <summary>
    /// One instance per accepted connection. The constructor starts the worker thread at once, so
    /// creating the object is all it takes to begin serving. Other code can use isProc and thread
    /// to stop the loop or wait for it. The only state shared between instances is the static
    /// clsUnity session, and Proccess touches it only while it holds the lock on clsUnity.UnityApp.
    /// </summary>
    class clsProccess
    {
        /// <summary>
        /// Each member's value is the table number that LobjectKoduGetir passes to
        /// UnityApp.GetTableName. That call resolves it, for the current firm and active period, to
        /// the table whose CODE column is read by LOGICALREF. Adding a member only needs the right
        /// table number, because the cast to int is the only use.
        /// </summary>
        enum enumLogoTable
        {
            stok = 1,
            plasiyer = 70,
            proje = 229,
            cari = 15,
            kasa = 33
        }
        /// <summary>
        /// Last error text of this instance. Each builder writes it on failure, either from the
        /// exception message or through ErrorControl, and Proccess sends and logs it right after
        /// the builder returns false. SayimEmailFisiGonder also writes status text into it while it
        /// runs. Proccess is the only user shown, so one connection's requests are handled one
        /// after another and never overlap on it.
        /// </summary>
        public string hata { get; set; }
        /// <summary>
        /// The accepted connection. Proccess closes it when its loop ends, and also when an
        /// exception escapes the loop.
        /// </summary>
        public TcpClient client { get; set; }
        /// <summary>
        /// Loop flag for Proccess, tested only at the top of each request cycle. Proccess clears it
        /// on an ESC-only message or when the peer closes with nothing sent. If other code clears
        /// it, the loop stops once the current read-and-dispatch cycle has finished.
        /// </summary>
        public bool isProc { get; set; }
        public Thread thread { get; set; }

        /// <summary>
        /// Takes ownership of an already accepted client, sets up the read timeout that marks the
        /// end of each message, and starts serving on a new thread before returning.
        /// </summary>
        public clsProccess(TcpClient client)
        {
            this.client = client;
            // This timeout is what ends a message. Once the client stops sending, Read throws an
            // IOException that wraps a TimedOut socket error, and Proccess treats that as the end
            // of the request. A value of 0 means no timeout, so Read would wait until more data
            // arrives or the peer closes.
            this.client.Client.ReceiveTimeout = ServiceAlteTixLogoObject.SendTimeOut;
            // Set before the thread starts, because the first thing Proccess does is test this
            // flag.
            isProc = true;
            // The thread starts inside the constructor, so client and the timeout must already be
            // set at this point. Any field added later that Proccess depends on has to be assigned
            // above this line.
            thread = new Thread(new ThreadStart(this.Proccess));
            thread.Priority = ThreadPriority.Normal;
            thread.Start();
        }
        /// <summary>
        /// Request loop for one connection. Each cycle does four things in order: it gathers bytes
        /// until a pause or a close, decides whether the session should end, parses the text, and
        /// dispatches on veriType while holding the shared UnityApp lock. Every parsed request gets
        /// exactly one reply through MesajGonder. The one exception is a failure while sending,
        /// which goes to the outer catch, gets logged and closes the client.
        /// </summary>
        public void Proccess()
        {
            try
            {

                
                // The buffer size comes from ServiceAlteTixLogoObject.Buffer. A message longer
                // than one buffer arrives over several reads, and the pieces are joined into data.
                Byte[] bytes = new Byte[ServiceAlteTixLogoObject.Buffer];
                string data = null;
                NetworkStream stream = client.GetStream();
                // One Decoder is kept for the whole connection because it keeps state between
                // calls. A multi-byte UTF-8 character split across two reads is held back and
                // finished on the next read instead of turning into replacement characters.
                Decoder utf8 = System.Text.Encoding.UTF8.GetDecoder();
                int i;

                // no and id carry the retail invoice number and internal reference from
                // PerakendeFaturaGonder into the success reply. Every other request type leaves
                // them at "" and 0, so its reply uses the plain format.
                string no = "";
                int id = 0;

                while (isProc)
                {
                    // Reset at the start of each request so that nothing from the previous message
                    // or invoice leaks into this one.
                    data = "";
                    i = 0;
                    no = "";
                    id = 0;
                    // Becomes true only when Read returns 0 bytes, which happens when the peer has
                    // shut down its side.
                    bool kapandi = false;

                    // Reads until a pass ends with i == 0. That happens either because the peer
                    // closed or because a timeout below was turned into i = 0. So a request ends
                    // at the first pause longer than ReceiveTimeout, not at any delimiter. Two
                    // requests sent without a pause between them are joined into one string.
                    do
                    {
                        try
                        {
                            i = stream.Read(bytes, 0, bytes.Length);
                            kapandi = i == 0;
                            // With i == 0 this produces an empty array, so the close and timeout
                            // passes add nothing to data.
                            char[] chars = new char[utf8.GetCharCount(bytes, 0, i)];
                            utf8.GetChars(bytes, 0, i, chars, 0);
                            data += new string(chars);
                        }
                        catch (IOException ex)
                        {
                            // Only a receive timeout, reported as TimedOut or WouldBlock, counts
                            // as the end of a message. Any other socket error, and any IOException
                            // with no SocketException inside it, is rethrown to the outer catch,
                            // which logs it and closes the client.
                            SocketException innerEx = ex.InnerException as SocketException;

                            if (innerEx == null || (innerEx.SocketErrorCode != SocketError.TimedOut && innerEx.SocketErrorCode != SocketError.WouldBlock))
                                throw ex;
                            else
                                i = 0;
                        }

                    }
                    while (i > 0);

                    // A lone ESC (character 27) is the stop signal, and a close with nothing read
                    // also ends the session. A close that comes after some data goes to the else
                    // branch, so that last request is still handled. The next cycle then reads 0
                    // bytes with empty data and stops.
                    if ((data.Length == 1 && data[0] == (char)27) || (kapandi && data.Length == 0))
                        isProc = false;
                    else
                    {
                        // A timeout with nothing received is not an error. The loop goes back and
                        // waits again, and isProc is checked again before it does.
                        if (data.Length == 0)
                            continue;

                        // GetData returns null when the text cannot be turned into a request. That
                        // case gets the "gönderilen veri çözümlenemedi" reply at the bottom of
                        // this branch, and the session stays open.
                        clsIletisim iletisim = clsIletisim.GetData(data);
                        if (iletisim != null)
                        {


                            // Every connection shares one clsUnity.UnityApp. This lock makes the
                            // credential switch, the connect and the whole posting of one record a
                            // single step. A second client waits here until the first one's record
                            // has been posted or has failed, so a slow post holds up every other
                            // connection.
                            lock (clsUnity.UnityApp)
                            {
                                // If any of firm, period, user or password differs from the stored
                                // session, the open session is dropped and the new values are
                                // stored, so the Baglan call below logs in with this request's
                                // settings. Errors from Disconnect are swallowed so that a broken
                                // session cannot block the switch. Two clients that alternate
                                // between firms force a reconnect on every request.
                                if (iletisim.firma != clsUnity.firma || iletisim.donem != clsUnity.donem || iletisim.user != clsUnity.user || iletisim.password != clsUnity.password)
                                {
                                    if (clsUnity.UnityApp.Connected)
                                        try
                                        {
                                            clsUnity.UnityApp.Disconnect();
                                        }
                                        catch { }

                                    clsUnity.firma = iletisim.firma;
                                    clsUnity.donem = iletisim.donem;
                                    clsUnity.user = iletisim.user;
                                    clsUnity.password = iletisim.password;
                                }
                                

                                // Connects when the session was just dropped or had never been
                                // opened. On failure the client gets the clsUnity.hata text, the
                                // failure is logged, and continue goes to the next request, which
                                // also releases the lock.
                                if (!clsUnity.UnityApp.Connected)
                                {
                                    if (!clsUnity.Baglan())
                                    {
                                        MesajGonder(stream, "Logo bağlantı hatası: " + clsUnity.hata, false);
                                        ServiceAlteTixLogoObject.LogWrite("Logo bağlantı hatası: " + clsUnity.hata);
                                        continue;
                                    }
                                }

                                // Each case turns veriClass into its own request type with
                                // clsGeneral.FromXml and calls the matching builder. On success it
                                // jumps to the shared cekTahsilat reply. On failure it sends and
                                // logs hata. A FromXml or builder exception that escapes here ends
                                // the whole session through the outer catch.
                                switch (iletisim.veriType)
                                {
                                    case clsIletisim.enumType.TEST:
                                        MesajGonder(stream, "TEST başarılı", true);
                                        break;
                                    case clsIletisim.enumType.siparis:
                                        clsSiparis sip = clsGeneral.FromXml<clsSiparis>(iletisim.veriClass);
                                        // goto case reuses the reply of the cekTahsilat case, so
                                        // every successful posting answers "İşlem Tamamlandı"
                                        // together with the current no and id.
                                        if (SiparisGonder(sip))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            // Order, cash and card failures send hata to the
                                            // client as it is. Most other cases put "Servis İşlem
                                            // Hatası: " in front of it.
                                            MesajGonder(stream, hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.satisIrsaliye:
                                        clsSatisIrsaliye sirg = clsGeneral.FromXml<clsSatisIrsaliye>(iletisim.veriClass);
                                        if (SatisIrsaliyeGonder(sirg))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.perakendeSatisFaturasi:
                                        clsPerakendeFatura prf = clsGeneral.FromXml<clsPerakendeFatura>(iletisim.veriClass);
                                        // Only this case passes no and id by reference. After a
                                        // successful post they hold the invoice number and
                                        // internal reference. Because id is then above 0,
                                        // MesajGonder sends the extended reply.
                                        if (PerakendeFaturaGonder(prf, ref no, ref id))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.alisIrsaliye:
                                        clsAlisIrsaliye alr = clsGeneral.FromXml<clsAlisIrsaliye>(iletisim.veriClass);
                                        if (AlisIrsaliyeGonder(alr))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.nakitTahsilat:
                                        clsNakitTahsilat nak = clsGeneral.FromXml<clsNakitTahsilat>(iletisim.veriClass);
                                        if (NakitTahsilatGonder(nak))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.krediKartiTahsilat:
                                        clsKrediKartiTahsilat kredi = clsGeneral.FromXml<clsKrediKartiTahsilat>(iletisim.veriClass);
                                        if (KrediKartiTahsilatGonder(kredi))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.siparisKontrolluSatis:
                                        clsOnlineSiparis onsip = clsGeneral.FromXml<clsOnlineSiparis>(iletisim.veriClass);
                                        if (OnlineSiparisGonder(onsip))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            // When hata starts with "Object", the log also gets
                                            // the raw request and the parsed order's ToString. The
                                            // password is masked first, so the log holds what was
                                            // sent without the secret.
                                            if (hata.Substring(0, 6) == "Object")
                                            {
                                                // Replace masks every place the password appears in
                                                // the raw text. An empty password skips masking,
                                                // because Replace does not accept an empty search
                                                // string.
                                                ServiceAlteTixLogoObject.LogWrite(string.IsNullOrEmpty(iletisim.password) ? data : data.Replace(iletisim.password, "***"));
                                                ServiceAlteTixLogoObject.LogWrite(onsip.ToString());
                                            }
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.siparisKontrolluAlis:
                                        clsOnlineSiparis onsap = clsGeneral.FromXml<clsOnlineSiparis>(iletisim.veriClass);
                                        if (OnlineAlisSiparisGonder(onsap))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.ambarFisi:
                                        clsAmbarFisi amf = clsGeneral.FromXml<clsAmbarFisi>(iletisim.veriClass);
                                        if (AmbarFisiGonder(amf))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            // Same extra logging as the sales dispatch case: for
                                            // errors starting with "Object", the raw request with
                                            // the password masked and the transfer slip's
                                            // ToString.
                                            if (hata.Substring(0, 6) == "Object")
                                            {
                                                ServiceAlteTixLogoObject.LogWrite(string.IsNullOrEmpty(iletisim.password) ? data : data.Replace(iletisim.password, "***"));
                                                ServiceAlteTixLogoObject.LogWrite(amf.ToString());
                                            }
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    // The three count cases all read a clsSayimEmail. This one
                                    // mails a report, and the next two post surplus and shortage
                                    // slips from the same table.
                                    case clsIletisim.enumType.sayimEmail:
                                        clsSayimEmail sye = clsGeneral.FromXml<clsSayimEmail>(iletisim.veriClass);
                                        if (SayimEmailFisiGonder(sye))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.sayimFazlaFisi:
                                        clsSayimEmail syef = clsGeneral.FromXml<clsSayimEmail>(iletisim.veriClass);
                                        if (SayimFazlaFisiGonder(syef))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.sayimEksikFisi:
                                        clsSayimEmail sayek = clsGeneral.FromXml<clsSayimEmail>(iletisim.veriClass);
                                        if (SayimEksikFisiGonder(sayek))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.fireFisi:
                                        clsFireFisi ff = clsGeneral.FromXml<clsFireFisi>(iletisim.veriClass);
                                        if (FireFisiGonder(ff))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.sarfFisi:
                                        clsSarfFisi sf = clsGeneral.FromXml<clsSarfFisi>(iletisim.veriClass);
                                        if (SarfFisiGonder(sf))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.devirFisi:
                                        clsDevirFisi df = clsGeneral.FromXml<clsDevirFisi>(iletisim.veriClass);
                                        if (DevirFisiGonder(df))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.konsinyeCikisIrsaliye:
                                        clsKonsinyeCikisIrsaliye kirs = clsGeneral.FromXml<clsKonsinyeCikisIrsaliye>(iletisim.veriClass);
                                        if (KonsinyeCikisIrsaliyeGonder(kirs))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.taleptenAmbarFisi:
                                        clsOnlineTalepFisi taf = clsGeneral.FromXml<clsOnlineTalepFisi>(iletisim.veriClass);
                                        // On success the transfer slip and its demand pegging
                                        // records have both been posted. A failure can happen
                                        // after the slip was already posted, during pegging.
                                        if (OnlineTalepFisiGonder(taf))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    // These three request types post nothing themselves and only
                                    // send the completion reply. Every successful case above also
                                    // ends up here through goto case.
                                    case clsIletisim.enumType.cekTahsilat:
                                    case clsIletisim.enumType.senetTahsilat:
                                    case clsIletisim.enumType.sayim:
                                        MesajGonder(stream, "İşlem Tamamlandı", true, no, id);
                                        break;
                                    case clsIletisim.enumType.cariKart:
                                        clsCariKart crk = clsGeneral.FromXml<clsCariKart>(iletisim.veriClass);
                                        if (CariKartGonder(crk))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    case clsIletisim.enumType.sevkAdresi:
                                        clsSevkAdresi smk = clsGeneral.FromXml<clsSevkAdresi>(iletisim.veriClass);
                                        if (SevkAdresiGonder(smk))
                                            goto case clsIletisim.enumType.cekTahsilat;
                                        else
                                        {
                                            MesajGonder(stream, "Servis İşlem Hatası: " + hata, false);
                                            ServiceAlteTixLogoObject.LogWrite("Hata: " + hata);
                                        }
                                        break;
                                    // An unknown veriType is answered with an error. The session
                                    // goes on and the UnityApp session stays connected.
                                    default:
                                        MesajGonder(stream, "tanımsız veri tipi", false);
                                        break;
                                }
                            }
                        }
                        else
                            MesajGonder(stream, "gönderilen veri çözümlenemedi", false);
                    }
                }

                // Normal end of the session: the stream is closed and then the client. The catch
                // below only closes the client.
                stream.Close();
                client.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                // Read errors other than timeouts, write errors and exceptions from FromXml or the
                // switch all end here. The session is logged and closed, with no reply to the
                // client.
                ServiceAlteTixLogoObject.LogWrite("Proc Hata: " + ex.Message);
                client.Close();
            }
        }

        /// <summary>
        /// Wraps the text and result flag in clsRequest and picks SendDataEx when an id is present
        /// (id &gt; 0), otherwise SendData. It writes the UTF-8 bytes with one Write call. A write
        /// error goes up to Proccess's outer catch and ends the session.
        /// </summary>
        private void MesajGonder(NetworkStream stream, string mesaj, bool sonuc, string no = "", int id = 0)
        {
            clsRequest req = new clsRequest(mesaj, sonuc);
            req.no = no;
            req.id = id;
            Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(id > 0 ? req.SendDataEx() : req.SendData());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Posts a sales order slip built from sip. Returns true only when Post succeeds. Otherwise
        /// hata holds either the UnityObjects error text from ErrorControl or an exception message.
        /// Needs an open clsUnity session, which Proccess makes sure of under its lock.
        /// </summary>
        private bool SiparisGonder(clsSiparis sip)
        {
            try
            {
                // An ID of 0 or less skips the lookup and leaves the code empty. An ID with no
                // matching row also gives an empty string. Either way, every PROJECT_CODE,
                // SALESMAN_CODE or ARP_CODE field guarded by these strings is left unset.
                string pro = "";
                if (sip.projeID > 0)
                    pro = LobjectKoduGetir(sip.projeID, enumLogoTable.proje);

                string pls = "";
                if (sip.plasiyerID > 0)
                    pls = LobjectKoduGetir(sip.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (sip.cariID > 0)
                    cari = LobjectKoduGetir(sip.cariID, enumLogoTable.cari);

                Data doSalesOrderSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSalesOrderSlip);
                doSalesOrderSlip.New();
                // The order is given the "~" marker instead of a real number. Every slip built
                // here does the same, except the retail invoice, which sends fis.fisNo.
                doSalesOrderSlip.DataFields.FieldByName("NUMBER").Value = "~";
                doSalesOrderSlip.DataFields.FieldByName("DATE").Value = sip.tarih.ToString("dd.MM.yyyy");
                // Packs the time into one integer: hour in the top byte, minute in the next,
                // second in the third, and the low byte 0. For 14:30:15 that is 14*16777216 +
                // 30*65536 + 15*256 = 234881024 + 1966080 + 3840 = 236850944. The largest value,
                // for 23:59:59, is 389757696, well inside int range.
                doSalesOrderSlip.DataFields.FieldByName("TIME").Value = sip.tarih.Hour * 16777216 + sip.tarih.Minute * 65536 + sip.tarih.Second * 256;
                if (cari != "")
                    doSalesOrderSlip.DataFields.FieldByName("ARP_CODE").Value = cari;
                doSalesOrderSlip.DataFields.FieldByName("DOC_NUMBER").Value = sip.belgeNo;

                doSalesOrderSlip.DataFields.FieldByName("AUTH_CODE").Value = sip.yetkiKodu;
                doSalesOrderSlip.DataFields.FieldByName("SHIPLOC_CODE").Value = sip.sevkAddressCode;
                doSalesOrderSlip.DataFields.FieldByName("ARP_CODE_SHPM").Value = sip.sevkCode;
                doSalesOrderSlip.DataFields.FieldByName("SHIPPING_AGENT").Value = sip.cargoCode;

                doSalesOrderSlip.DataFields.FieldByName("TRADING_GRP").Value = sip.ticariIslemGrupKodu;
                // The payment plan is given by its reference ID as it comes in the request,
                // without a code lookup.
                doSalesOrderSlip.DataFields.FieldByName("PAYDEFREF").Value = sip.odemePlaniID;
                doSalesOrderSlip.DataFields.FieldByName("SHIPMENT_TYPE").Value = sip.tasiyiciKodu;
                // depoID is sent as the warehouse number itself, and LobjectIsyeriGetir looks up
                // the division that warehouse belongs to. Each call runs its own query, and the
                // same lookup is repeated for every line below. A warehouse with no row gives
                // division 0.
                doSalesOrderSlip.DataFields.FieldByName("SOURCE_WH").Value = sip.depoID;
                doSalesOrderSlip.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);

                doSalesOrderSlip.DataFields.FieldByName("NOTES1").Value = sip.aciklama1;
                doSalesOrderSlip.DataFields.FieldByName("NOTES2").Value = sip.aciklama2;
                doSalesOrderSlip.DataFields.FieldByName("NOTES3").Value = sip.aciklama3;
                doSalesOrderSlip.DataFields.FieldByName("NOTES4").Value = sip.aciklama4;

                // The creation time is stored in separate hour, minute and second fields, not in
                // the packed form used for TIME.
                doSalesOrderSlip.DataFields.FieldByName("DATE_CREATED").Value = sip.createTarih.ToString("dd.MM.yyyy");
                doSalesOrderSlip.DataFields.FieldByName("HOUR_CREATED").Value = sip.createTarih.Hour;
                doSalesOrderSlip.DataFields.FieldByName("MIN_CREATED").Value = sip.createTarih.Minute;
                doSalesOrderSlip.DataFields.FieldByName("SEC_CREATED").Value = sip.createTarih.Second;

                if (pro != "")
                    doSalesOrderSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doSalesOrderSlip.DataFields.FieldByName("SALESMAN_CODE").Value = pls;

                doSalesOrderSlip.DataFields.FieldByName("ORDER_STATUS").Value = 1;

                doSalesOrderSlip.DataFields.FieldByName("CURRSEL_TOTAL").Value = 1;
                // Lines are only ever added at the end, so slines[slines.Count - 1] always means
                // the line just added. Each discount line is tied to its item only by sitting
                // directly after it.
                Lines slines = doSalesOrderSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsSiparis.clsDetay det in sip.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    // An item ID with no matching row gives an empty MASTER_CODE. That line is
                    // still added, and Post or its validation is what rejects it.
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCE_WH").Value = sip.depoID;
                    slines[slines.Count - 1].FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;

                    // Each detail can add up to two discount lines after its item line. With
                    // indType1 = 1 and indYuzde1 = 10, and indType2 = 2 and indTutar2 = 5, one
                    // detail makes three lines: the item, a DISCOUNT_RATE 10 line, and a CALC_TYPE
                    // 1, TOTAL 5 line. If both types are 0, only the item line is added.
                    if (det.indType1 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        // A type of 1 gives a percentage and 2 gives an amount. Any other positive
                        // type still adds a discount line, but with neither value set.
                        if (det.indType1 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde1;
                        if (det.indType1 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar1;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCE_WH").Value = sip.depoID;
                        slines[slines.Count - 1].FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;
                    }
                    if (det.indType2 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType2 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde2;
                        if (det.indType2 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar2;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCE_WH").Value = sip.depoID;
                        slines[slines.Count - 1].FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;
                    }
                }

                // The footer discount is added after all details with DETAIL_LEVEL 1, so it is not
                // attached to any one item. Its rate or amount rules match the line discounts
                // above.
                if (sip.altIndType > 0)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (sip.altIndType == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = sip.altIndYuzde;
                    if (sip.altIndType == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = sip.altIndTutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCE_WH").Value = sip.depoID;
                    slines[slines.Count - 1].FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;
                }


                // Post returns false for a record that was rejected without an exception.
                // ErrorControl then builds hata from the object's error code or validation list.
                if (doSalesOrderSlip.Post() == false)
                {
                    ErrorControl(doSalesOrderSlip);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups, from a FieldByName on an unknown field, or from
                // Post itself land here. The message becomes hata, and the partly built slip is
                // never posted.
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a sales dispatch with TYPE 8. Header, lookups, discount lines and footer discount
        /// follow SiparisGonder, with two differences: the lines carry the warehouse in SOURCEINDEX
        /// rather than SOURCE_WH and DIVISION, and the header uses CURRSEL_TOTALS.
        /// </summary>
        private bool SatisIrsaliyeGonder(clsSatisIrsaliye fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                // An empty cari leaves ARP_CODE unset. The dispatch is still built and sent to
                // Post.
                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                Data doSalesDispatch = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSalesDispatch);
                doSalesDispatch.New();
                // The TYPE number sets which kind of sales dispatch UnityObjects creates. The
                // consignment builder uses the same object with 9.
                doSalesDispatch.DataFields.FieldByName("TYPE").Value = 8;
                doSalesDispatch.DataFields.FieldByName("NUMBER").Value = "~";
                doSalesDispatch.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doSalesDispatch.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                if (cari != "")
                    doSalesDispatch.DataFields.FieldByName("ARP_CODE").Value = cari;
                doSalesDispatch.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doSalesDispatch.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doSalesDispatch.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(fis.depoID);

                doSalesDispatch.DataFields.FieldByName("NOTES1").Value = fis.aciklama1;
                doSalesDispatch.DataFields.FieldByName("NOTES2").Value = fis.aciklama2;
                doSalesDispatch.DataFields.FieldByName("NOTES3").Value = fis.aciklama3;
                doSalesDispatch.DataFields.FieldByName("NOTES4").Value = fis.aciklama4;

                doSalesDispatch.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doSalesDispatch.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doSalesDispatch.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doSalesDispatch.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doSalesDispatch.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doSalesDispatch.DataFields.FieldByName("SALESMANCODE").Value = pls;

                // Set before any line is added.
                doSalesDispatch.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doSalesDispatch.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsSatisIrsaliye.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    // Lines give the warehouse through SOURCEINDEX only. The division is set once,
                    // on the header.
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;

                    if (det.indType1 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType1 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde1;
                        if (det.indType1 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar1;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                    if (det.indType2 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType2 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde2;
                        if (det.indType2 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar2;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }

                // Footer discount with DETAIL_LEVEL 1 and the same type rules as the line
                // discounts. It comes last, after every detail and its discounts.
                if (fis.altIndType > 0)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (fis.altIndType == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = fis.altIndYuzde;
                    if (fis.altIndType == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = fis.altIndTutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }


                // On failure hata comes from ErrorControl, and Proccess sends it with the "Servis
                // İşlem Hatası" prefix.
                if (doSalesDispatch.Post() == false)
                {
                    ErrorControl(doSalesDispatch);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a retail sales invoice with TYPE 7. Unlike the other sales builders it sends a
        /// real number (fisNo), marks item prices as VAT-inclusive, and returns the posted record's
        /// NUMBER and INTERNAL_REFERENCE through Rno and Rid. Proccess puts those into the success
        /// reply.
        /// </summary>
        private bool PerakendeFaturaGonder(clsPerakendeFatura fis, ref string Rno, ref int Rid)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                Data doSalesInvoice = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSalesInvoice);
                doSalesInvoice.New();
                doSalesInvoice.DataFields.FieldByName("TYPE").Value = 7;
                // The client's own number is used here, not the "~" marker. The value read back
                // after Post is what gets returned to the client.
                doSalesInvoice.DataFields.FieldByName("NUMBER").Value = fis.fisNo;
                doSalesInvoice.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doSalesInvoice.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                if (cari != "")
                    doSalesInvoice.DataFields.FieldByName("ARP_CODE").Value = cari;
                doSalesInvoice.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doSalesInvoice.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doSalesInvoice.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(fis.depoID);

                doSalesInvoice.DataFields.FieldByName("NOTES1").Value = fis.aciklama1;
                doSalesInvoice.DataFields.FieldByName("NOTES2").Value = fis.aciklama2;
                doSalesInvoice.DataFields.FieldByName("NOTES3").Value = fis.aciklama3;
                doSalesInvoice.DataFields.FieldByName("NOTES4").Value = fis.aciklama4;
                // Only this builder fills the document tracking number.
                doSalesInvoice.DataFields.FieldByName("DOC_TRACK_NR").Value = fis.documentIzleme;

                doSalesInvoice.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doSalesInvoice.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doSalesInvoice.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doSalesInvoice.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doSalesInvoice.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doSalesInvoice.DataFields.FieldByName("SALESMANCODE").Value = pls;

                doSalesInvoice.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doSalesInvoice.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsPerakendeFatura.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    // Only item lines get VAT_INCLUDED = 1. Discount lines added after them do not
                    // set it.
                    slines[slines.Count - 1].FieldByName("VAT_INCLUDED").Value = 1;

                    if (det.indType1 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType1 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde1;
                        if (det.indType1 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar1;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                    if (det.indType2 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType2 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde2;
                        if (det.indType2 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar2;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }

                if (fis.altIndType > 0)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (fis.altIndType == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = fis.altIndYuzde;
                    if (fis.altIndType == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = fis.altIndTutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }

                if (doSalesInvoice.Post() == false)
                {
                    ErrorControl(doSalesInvoice);
                    return false;
                }
                // Read only after a successful Post. The casts need INTERNAL_REFERENCE to come
                // back as an int and NUMBER as a string. A cast failure lands in the catch below
                // and the method reports failure, even though Post has already run.
                Rid = (int)doSalesInvoice.DataFields.FieldByName("INTERNAL_REFERENCE").Value;
                Rno = (string)doSalesInvoice.DataFields.FieldByName("NUMBER").Value;
                
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a sales dispatch with TYPE 9 from a consignment request. Every other field, the
        /// lookups, the discount lines and the footer discount match SatisIrsaliyeGonder.
        /// </summary>
        private bool KonsinyeCikisIrsaliyeGonder(clsKonsinyeCikisIrsaliye fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                Data doSalesDispatch = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSalesDispatch);
                doSalesDispatch.New();
                // This TYPE value is the only header difference from SatisIrsaliyeGonder.
                doSalesDispatch.DataFields.FieldByName("TYPE").Value = 9;
                doSalesDispatch.DataFields.FieldByName("NUMBER").Value = "~";
                doSalesDispatch.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doSalesDispatch.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                if (cari != "")
                    doSalesDispatch.DataFields.FieldByName("ARP_CODE").Value = cari;
                doSalesDispatch.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doSalesDispatch.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doSalesDispatch.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(fis.depoID);

                doSalesDispatch.DataFields.FieldByName("NOTES1").Value = fis.aciklama1;
                doSalesDispatch.DataFields.FieldByName("NOTES2").Value = fis.aciklama2;
                doSalesDispatch.DataFields.FieldByName("NOTES3").Value = fis.aciklama3;
                doSalesDispatch.DataFields.FieldByName("NOTES4").Value = fis.aciklama4;

                doSalesDispatch.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doSalesDispatch.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doSalesDispatch.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doSalesDispatch.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doSalesDispatch.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doSalesDispatch.DataFields.FieldByName("SALESMANCODE").Value = pls;

                doSalesDispatch.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doSalesDispatch.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsKonsinyeCikisIrsaliye.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;

                    if (det.indType1 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType1 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde1;
                        if (det.indType1 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar1;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                    if (det.indType2 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType2 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde2;
                        if (det.indType2 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar2;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }

                // Footer discount on DETAIL_LEVEL 1, added after all details.
                if (fis.altIndType > 0)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (fis.altIndType == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = fis.altIndYuzde;
                    if (fis.altIndType == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = fis.altIndTutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }


                if (doSalesDispatch.Post() == false)
                {
                    ErrorControl(doSalesDispatch);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Posts a purchase dispatch with TYPE 1 through doPurchDispatch. It is filled the same way
        /// as the sales dispatches, with warehouse and division on the header and SOURCEINDEX on
        /// the lines.
        /// </summary>
        private bool AlisIrsaliyeGonder(clsAlisIrsaliye fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                Data doPurchDispatch = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doPurchDispatch);
                doPurchDispatch.New();
                // For this builder TYPE is an int. OnlineAlisSiparisGonder sets the same field on
                // the same object as the string "1".
                doPurchDispatch.DataFields.FieldByName("TYPE").Value = 1;
                doPurchDispatch.DataFields.FieldByName("NUMBER").Value = "~";
                doPurchDispatch.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doPurchDispatch.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                if (cari != "")
                    doPurchDispatch.DataFields.FieldByName("ARP_CODE").Value = cari;
                doPurchDispatch.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doPurchDispatch.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doPurchDispatch.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(fis.depoID);

                doPurchDispatch.DataFields.FieldByName("NOTES1").Value = fis.aciklama1;
                doPurchDispatch.DataFields.FieldByName("NOTES2").Value = fis.aciklama2;
                doPurchDispatch.DataFields.FieldByName("NOTES3").Value = fis.aciklama3;
                doPurchDispatch.DataFields.FieldByName("NOTES4").Value = fis.aciklama4;

                doPurchDispatch.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doPurchDispatch.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doPurchDispatch.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doPurchDispatch.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doPurchDispatch.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doPurchDispatch.DataFields.FieldByName("SALESMANCODE").Value = pls;

                doPurchDispatch.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doPurchDispatch.DataFields.FieldByName("TRANSACTIONS").Lines;
                // Each detail adds one item line and then up to two discount lines, by the same
                // rules as SiparisGonder.
                foreach (clsAlisIrsaliye.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;

                    if (det.indType1 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType1 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde1;
                        if (det.indType1 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar1;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                    if (det.indType2 > 0)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (det.indType2 == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = det.indYuzde2;
                        if (det.indType2 == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = det.indTutar2;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }

                if (fis.altIndType > 0)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (fis.altIndType == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = fis.altIndYuzde;
                    if (fis.altIndType == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = fis.altIndTutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }


                // Returns false with hata from ErrorControl when UnityObjects rejects the
                // dispatch.
                if (doPurchDispatch.Post() == false)
                {
                    ErrorControl(doPurchDispatch);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Posts a cash collection as a safe deposit transaction with TYPE 11. It has one account
        /// line holding the amount as CREDIT, and that line has one payment line under it. The same
        /// fis.tutar is written as the header AMOUNT, the line CREDIT and the payment TOTAL, so
        /// these three always agree.
        /// </summary>
        private bool NakitTahsilatGonder(clsNakitTahsilat fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                // Only this builder looks up the kasa table. With no cash register ID, SD_CODE is
                // left unset.
                string kasa = "";
                if (fis.kasaID > 0)
                    kasa = LobjectKoduGetir(fis.kasaID, enumLogoTable.kasa);


                Data doSafeDepositTrans = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSafeDepositTrans);
                doSafeDepositTrans.New();
                doSafeDepositTrans.DataFields.FieldByName("NUMBER").Value = "~";
                doSafeDepositTrans.DataFields.FieldByName("TYPE").Value = 11;
                doSafeDepositTrans.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                // This object takes the time as separate HOUR and MINUTE fields. Seconds are not
                // sent, and there is no packed TIME value.
                doSafeDepositTrans.DataFields.FieldByName("HOUR").Value = fis.tarih.Hour;
                doSafeDepositTrans.DataFields.FieldByName("MINUTE").Value = fis.tarih.Minute;

                if (kasa != "")
                    doSafeDepositTrans.DataFields.FieldByName("SD_CODE").Value = kasa;

                doSafeDepositTrans.DataFields.FieldByName("AMOUNT").Value = fis.tutar;
                doSafeDepositTrans.DataFields.FieldByName("DESCRIPTION").Value = fis.aciklama;

                doSafeDepositTrans.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doSafeDepositTrans.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doSafeDepositTrans.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doSafeDepositTrans.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                // ATTACHMENT_ARP gets exactly one line, which ties the transaction to the account.
                Lines slines = doSafeDepositTrans.DataFields.FieldByName("ATTACHMENT_ARP").Lines;
                slines.AppendLine();
                // Set even when cari is empty. In that case the line carries an empty account code
                // and Post decides whether to accept it.
                slines[slines.Count - 1].FieldByName("ARP_CODE").Value = cari;
                slines[slines.Count - 1].FieldByName("TRANNO").Value = "~";
                slines[slines.Count - 1].FieldByName("DESCRIPTION").Value = fis.aciklama;
                slines[slines.Count - 1].FieldByName("CREDIT").Value = fis.tutar;

                if (pro != "")
                    slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;

                // The payment list sits under the account line just added, so it belongs to that
                // line only. Its date, processing date and discount due date all use the
                // transaction date.
                Lines plines = slines[slines.Count - 1].FieldByName("PAYMENT_LIST").Lines;
                plines.AppendLine();
                plines[plines.Count - 1].FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("MODULENR").Value = 10;
                plines[plines.Count - 1].FieldByName("SIGN").Value = 1;
                plines[plines.Count - 1].FieldByName("TRCODE").Value = 1;
                plines[plines.Count - 1].FieldByName("TOTAL").Value = fis.tutar;
                plines[plines.Count - 1].FieldByName("PROCDATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("DISCOUNT_DUEDATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("PAY_NO").Value = 1;


                if (doSafeDepositTrans.Post() == false)
                {
                    ErrorControl(doSafeDepositTrans);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a credit card collection as an AR/AP voucher with TYPE 70. It has one transaction
        /// line and one payment line. The bank account is the fixed code written in this method,
        /// not a value from the request.
        /// </summary>
        private bool KrediKartiTahsilatGonder(clsKrediKartiTahsilat fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                string pls = "";
                if (fis.plasiyerID > 0)
                    pls = LobjectKoduGetir(fis.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (fis.cariID > 0)
                    cari = LobjectKoduGetir(fis.cariID, enumLogoTable.cari);

                Data doARAPVoucher = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doARAPVoucher);
                doARAPVoucher.New();
                doARAPVoucher.DataFields.FieldByName("NUMBER").Value = "~";
                doARAPVoucher.DataFields.FieldByName("TYPE").Value = 70;
                doARAPVoucher.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doARAPVoucher.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                // The same fixed bank account code is written on the header, the transaction line
                // and the payment line. All three places must change together.
                doARAPVoucher.DataFields.FieldByName("BANKACC_CODE").Value = "009   .051";
                if (cari != "")
                    doARAPVoucher.DataFields.FieldByName("ARP_CODE").Value = cari;
                // The header note comes from genelAciklama, while the line description below comes
                // from aciklama.
                doARAPVoucher.DataFields.FieldByName("NOTES1").Value = fis.genelAciklama;
                
                doARAPVoucher.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doARAPVoucher.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doARAPVoucher.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doARAPVoucher.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                doARAPVoucher.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;


                Lines slines = doARAPVoucher.DataFields.FieldByName("TRANSACTIONS").Lines;
                slines.AppendLine();
                slines[slines.Count - 1].FieldByName("BANKACC_CODE").Value = "009   .051";
                slines[slines.Count - 1].FieldByName("ARP_CODE").Value = cari;
                slines[slines.Count - 1].FieldByName("TRANNO").Value = "~";
                slines[slines.Count - 1].FieldByName("DESCRIPTION").Value = fis.aciklama;
                slines[slines.Count - 1].FieldByName("CREDIT").Value = fis.tutar;

                if (pro != "")
                    slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    slines[slines.Count - 1].FieldByName("SALESMAN_CODE").Value = pls;

                // One payment line, under the single transaction line. Amount and dates are copied
                // from the request, and the remaining fields are constants.
                Lines plines = slines[slines.Count - 1].FieldByName("PAYMENT_LIST").Lines;
                plines.AppendLine();
                plines[plines.Count - 1].FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("MODULENR").Value = 5;
                plines[plines.Count - 1].FieldByName("SIGN").Value = 1;
                plines[plines.Count - 1].FieldByName("TRCODE").Value = 1;
                plines[plines.Count - 1].FieldByName("TOTAL").Value = fis.tutar;
                plines[plines.Count - 1].FieldByName("PROCDATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("DISCOUNT_DUEDATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                plines[plines.Count - 1].FieldByName("PAY_NO").Value = 1;
                plines[plines.Count - 1].FieldByName("BANKACC_CODE").Value = "009   .051";
                plines[plines.Count - 1].FieldByName("PAYMENT_TYPE").Value = 4;

                if (doARAPVoucher.Post() == false)
                {
                    ErrorControl(doARAPVoucher);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a warehouse transfer slip (GROUP 3, TYPE 25) that moves items from cikisDepoID to
        /// girisDepoID. Each side gets its own division lookup. No account or salesman is involved,
        /// so only the project code is looked up.
        /// </summary>
        private bool AmbarFisiGonder(clsAmbarFisi fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);
                
                Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                doMaterialSlip.New();
                doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                doMaterialSlip.DataFields.FieldByName("TYPE").Value = 25;
                doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                doMaterialSlip.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                // The source and destination each get their warehouse number and their own
                // division number. They are two separate lookups, so a cross-division transfer is
                // recorded correctly.
                doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.cikisDepoID;
                doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.cikisDepoID);

                doMaterialSlip.DataFields.FieldByName("DEST_WH").Value = fis.girisDepoID;
                doMaterialSlip.DataFields.FieldByName("DEST_DIVISION_NR").Value = LobjectIsyeriGetir(fis.girisDepoID);

                doMaterialSlip.DataFields.FieldByName("FOOTNOTE1").Value = fis.aciklama1;
                doMaterialSlip.DataFields.FieldByName("FOOTNOTE2").Value = fis.aciklama2;

                doMaterialSlip.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doMaterialSlip.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doMaterialSlip.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doMaterialSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;


                doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                // Material slips use LINE_TYPE and ITEM_CODE, where the sales objects use TYPE and
                // MASTER_CODE. There are no discount lines here.
                foreach (clsAmbarFisi.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.cikisDepoID;
                    slines[slines.Count - 1].FieldByName("DESTINDEX").Value = fis.girisDepoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                }

                if (doMaterialSlip.Post() == false)
                {
                    ErrorControl(doMaterialSlip);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                // Adds the source line of the innermost frame in the exception's trace to hata.
                // GetFileLineNumber returns 0 when no symbol file is deployed, so the text then
                // ends in "Satır: 0".
                System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(ex, true);
                System.Diagnostics.StackFrame frame = trace.GetFrame(0);
                int line = frame.GetFileLineNumber();
                hata += "\nSatır: " + line;
                return false;
            }
        }

        /// <summary>
        /// Posts a single-warehouse material slip (GROUP 3, TYPE 11) for fire requests. There is no
        /// destination warehouse, and every line takes its warehouse from depoID.
        /// </summary>
        private bool FireFisiGonder(clsFireFisi fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                doMaterialSlip.New();
                doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                // The TYPE number is the only header difference between the fire, sarf and devir
                // builders.
                doMaterialSlip.DataFields.FieldByName("TYPE").Value = 11;
                doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                doMaterialSlip.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.depoID);

                doMaterialSlip.DataFields.FieldByName("FOOTNOTE1").Value = fis.aciklama1;
                doMaterialSlip.DataFields.FieldByName("FOOTNOTE2").Value = fis.aciklama2;

                doMaterialSlip.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doMaterialSlip.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doMaterialSlip.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doMaterialSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;


                doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                // One line per detail, with no discounts. An item with no matching row is sent
                // with an empty ITEM_CODE.
                foreach (clsFireFisi.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                }

                if (doMaterialSlip.Post() == false)
                {
                    ErrorControl(doMaterialSlip);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a single-warehouse material slip (GROUP 3, TYPE 12). Otherwise it is built exactly
        /// like FireFisiGonder.
        /// </summary>
        private bool SarfFisiGonder(clsSarfFisi fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                doMaterialSlip.New();
                doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                doMaterialSlip.DataFields.FieldByName("TYPE").Value = 12;
                doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                doMaterialSlip.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.depoID);

                doMaterialSlip.DataFields.FieldByName("FOOTNOTE1").Value = fis.aciklama1;
                doMaterialSlip.DataFields.FieldByName("FOOTNOTE2").Value = fis.aciklama2;

                doMaterialSlip.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doMaterialSlip.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doMaterialSlip.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doMaterialSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;


                doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                // Each detail gives exactly one line, with its price and unit as received.
                foreach (clsSarfFisi.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                }

                if (doMaterialSlip.Post() == false)
                {
                    ErrorControl(doMaterialSlip);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a single-warehouse material slip (GROUP 3, TYPE 14). Otherwise it is built exactly
        /// like FireFisiGonder.
        /// </summary>
        private bool DevirFisiGonder(clsDevirFisi fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                doMaterialSlip.New();
                doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                doMaterialSlip.DataFields.FieldByName("TYPE").Value = 14;
                doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;
                doMaterialSlip.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.depoID);

                doMaterialSlip.DataFields.FieldByName("FOOTNOTE1").Value = fis.aciklama1;
                doMaterialSlip.DataFields.FieldByName("FOOTNOTE2").Value = fis.aciklama2;

                doMaterialSlip.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doMaterialSlip.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doMaterialSlip.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (pro != "")
                    doMaterialSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;


                doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsDevirFisi.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                }

                // Returns false with hata from ErrorControl when Post rejects the slip.
                if (doMaterialSlip.Post() == false)
                {
                    ErrorControl(doMaterialSlip);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds a SQL Server connection string from the server, user and password carried in the
        /// request. The initial catalog is tempdb, so a table name without a database part is
        /// looked up there. Null fields become empty strings, which leaves an empty server or user
        /// for Open to reject.
        /// </summary>
        private string SayimBaglantiCumlesi(clsSayimEmail fis)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = fis.server ?? "";
            builder.InitialCatalog = "tempdb";
            builder.UserID = fis.user ?? "";
            builder.Password = fis.password ?? "";
            // Names the connection, which makes these sessions easy to recognise on the server
            // side.
            builder.ApplicationName = "SayimEmail";
            return builder.ConnectionString;
        }

        /// <summary>
        /// Puts each dot-separated part of a table name in brackets and escapes any closing bracket
        /// by doubling it, so the name can be placed into SQL text. Parts that are already
        /// bracketed are unwrapped first, so running it twice gives the same result. A dot inside a
        /// bracketed part is still treated as a separator.
        /// </summary>
        private string SayimTabloAdi(string tablo)
        {
            // A null or empty name is returned as it is, and the query built from it then fails
            // when it runs.
            if (string.IsNullOrEmpty(tablo))
                return tablo;
            string[] parcalar = tablo.Split('.');
            for (int i = 0; i < parcalar.Length; i++)
            {
                string parca = parcalar[i].Trim();
                // A part that is empty or only spaces keeps its original text, so "a..b" becomes
                // "[a]..[b]".
                if (parca.Length == 0)
                    continue;
                // Example: "dbo.[a]]b]" becomes "[dbo]" plus "[a]]b]". The second part is
                // unwrapped to "a]]b", unescaped to "a]b", and escaped and wrapped again.
                if (parca.Length >= 2 && parca.StartsWith("[") && parca.EndsWith("]"))
                    parca = parca.Substring(1, parca.Length - 2).Replace("]]", "]");
                parcalar[i] = "[" + parca.Replace("]", "]]") + "]";
            }
            return string.Join(".", parcalar);
        }

        /// <summary>
        /// Posts a surplus material slip (GROUP 3, TYPE 50) from the rows of the request's count
        /// table whose fazla is above 0. The table is read over its own SQL connection. Item codes
        /// still come from the UnityObjects session, so both connections are in use at once.
        /// </summary>
        private bool SayimFazlaFisiGonder(clsSayimEmail fis)
        {
            SqlConnection db = null;
            try
            {
                db = new SqlConnection(SayimBaglantiCumlesi(fis));
                db.Open();

                SqlCommand com = new SqlCommand();
                com.Connection = db;
                // The count comes first. The ExecuteScalar result is cast to int, which matches
                // what count(*) returns.
                com.CommandText = "select count(*) from " + SayimTabloAdi(fis.tablo) + " where fazla > 0 ";
                int count = (int)com.ExecuteScalar();

                // With no surplus rows nothing is posted and the method still returns true, so the
                // client gets the success reply for an empty count.
                if (count > 0)
                {
                    Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                    doMaterialSlip.New();
                    doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                    doMaterialSlip.DataFields.FieldByName("TYPE").Value = 50;
                    doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                    doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                    doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;

                    doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                    doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.depoID);

                    doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                    Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;

                    // The same command object is reused with a new statement. The WHERE clause
                    // must stay the same as the count query, or the slip could be posted with zero
                    // lines.
                    com.CommandText = "select * from " + SayimTabloAdi(fis.tablo) + " where fazla > 0 ";
                    SqlDataReader dr = com.ExecuteReader();

                    while (dr.Read())
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                        // The ref column must hold an int, or the cast throws and the method
                        // returns false. LobjectKoduGetir runs a query on the UnityObjects session
                        // while this reader is open, which does not touch the SqlConnection.
                        slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir((int)dr["ref"], enumLogoTable.stok);
                        // fazla, fiyat and birim are passed as raw column values, so their SQL
                        // types go straight into the line fields.
                        slines[slines.Count - 1].FieldByName("QUANTITY").Value = dr["fazla"];
                        slines[slines.Count - 1].FieldByName("PRICE").Value = dr["fiyat"];
                        slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = dr["birim"];
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    }
                    // The reader is closed before Post, which freed the SqlConnection before the
                    // slow part.
                    dr.Close();


                    if (doMaterialSlip.Post() == false)
                    {
                        ErrorControl(doMaterialSlip);
                        return false;
                    }
                }
                com.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
            finally
            {
                // Closes the SQL connection on every path, including the early return after a
                // rejected Post.
                if (db != null)
                    db.Close();
            }
        }

        /// <summary>
        /// Posts a shortage material slip (GROUP 3, TYPE 51) from the rows whose eksik is above 0.
        /// It mirrors SayimFazlaFisiGonder in every other respect.
        /// </summary>
        private bool SayimEksikFisiGonder(clsSayimEmail fis)
        {
            SqlConnection db = null;
            try
            {
                db = new SqlConnection(SayimBaglantiCumlesi(fis));
                db.Open();

                SqlCommand com = new SqlCommand();
                com.Connection = db;
                com.CommandText = "select count(*) from " + SayimTabloAdi(fis.tablo) + " where eksik > 0 ";
                int count = (int)com.ExecuteScalar();

                // With no shortage rows nothing is posted and true is returned.
                if (count > 0)
                {
                    Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                    doMaterialSlip.New();
                    doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                    doMaterialSlip.DataFields.FieldByName("TYPE").Value = 51;
                    doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                    doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.tarih.ToString("dd.MM.yyyy");
                    doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.tarih.Hour * 16777216 + fis.tarih.Minute * 65536 + fis.tarih.Second * 256;

                    doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.depoID;
                    doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.depoID);

                    doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                    Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;

                    com.CommandText = "select * from " + SayimTabloAdi(fis.tablo) + " where eksik > 0 ";
                    SqlDataReader dr = com.ExecuteReader();

                    while (dr.Read())
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                        slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir((int)dr["ref"], enumLogoTable.stok);
                        // The quantity comes from eksik. The type number and this column are the
                        // only differences from the surplus builder.
                        slines[slines.Count - 1].FieldByName("QUANTITY").Value = dr["eksik"];
                        slines[slines.Count - 1].FieldByName("PRICE").Value = dr["fiyat"];
                        slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = dr["birim"];
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.depoID;
                    }
                    dr.Close();


                    if (doMaterialSlip.Post() == false)
                    {
                        ErrorControl(doMaterialSlip);
                        return false;
                    }
                }
                com.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
            finally
            {
                if (db != null)
                    db.Close();
            }
        }

        /// <summary>
        /// Turns the whole count table into an Excel sheet in a temp file, copies the file into
        /// ServiceAlteTixLogoObject.dizin, and emails it to fis.Email. Returns false only when
        /// reading, saving or sending fails. A failed copy is ignored. The temp file is deleted
        /// once the mail attempt is over.
        /// </summary>
        private bool SayimEmailFisiGonder(clsSayimEmail fis)
        {
            bool sonuc = true;
            SqlConnection db = null;
            try
            {
                // A GUID name keeps files from parallel requests apart. The same name is reused
                // for the copy kept in the target folder.
                string tempFileName = Path.GetTempPath() + Guid.NewGuid() + ".xlsx";
                

                db = new SqlConnection(SayimBaglantiCumlesi(fis));
                db.Open();

                // Every row of the table is exported, including rows with neither surplus nor
                // shortage.
                SqlCommand com = new SqlCommand("select * from " + SayimTabloAdi(fis.tablo), db);


                SqlDataReader dr = com.ExecuteReader();

                ExcelPackage excelPackage = new ExcelPackage();

                // The worksheet takes the count date as its name.
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets.Add(fis.tarih.ToString("dd.MM.yyyy"));


                workSheet.Cells[1, 1].Value = "Stok Kodu";
                workSheet.Cells[1, 2].Value = "Stok Adı";
                workSheet.Cells[1, 3].Value = "Mevcut";
                workSheet.Cells[1, 4].Value = "Sayım";
                workSheet.Cells[1, 5].Value = "Fazla";
                workSheet.Cells[1, 6].Value = "Eksik";
                workSheet.Cells[1, 7].Value = "Fiyat";
                workSheet.Cells[1, 8].Value = "Birim";

                // Row 1 holds the eight headers in bold. Data starts at row 2, in the same column
                // order as the headers.
                workSheet.Cells[1, 1, 1, 8].Style.Font.Bold = true;

                int i = 2;
                while (dr.Read())
                {
                    workSheet.Cells[i, 1].Value = dr["code"].ToString();
                    workSheet.Cells[i, 2].Value = dr["name"].ToString();
                    // These casts unbox, so onhand, sayim, fazla, eksik and fiyat must be double
                    // values, as SQL float columns are. A NULL, decimal or int value throws, and
                    // the whole method returns false without sending mail.
                    workSheet.Cells[i, 3].Value = (double)dr["onhand"];
                    workSheet.Cells[i, 4].Value = (double)dr["sayim"];
                    workSheet.Cells[i, 5].Value = (double)dr["fazla"];
                    workSheet.Cells[i, 6].Value = (double)dr["eksik"];
                    workSheet.Cells[i, 7].Value = (double)dr["fiyat"];
                    workSheet.Cells[i, 8].Value = dr["birim"].ToString();
                    i++;
                }

                // Reader, command and connection are released before the workbook is saved and
                // mailed, so the database is not held during the slow parts. The finally block's
                // second Close is harmless.
                dr.Close();
                dr.Dispose();
                com.Dispose();
                db.Close();

                excelPackage.SaveAs(new FileInfo(tempFileName));
                excelPackage.Dispose();
                
                // Cleared so it only holds this call's status: the copy note, then the send result
                // or error.
                hata = "";

                try
                {
                    // The copy uses the temp file's GUID name. A missing folder or any other copy
                    // error is ignored, and hata then keeps its empty value instead of the copy
                    // note.
                    File.Copy(tempFileName, ServiceAlteTixLogoObject.dizin + "\\" + Path.GetFileName(tempFileName));
                    hata = "excel dosyası kopyalandı";
                }
                catch (Exception) { }

                MailMessage ePosta = new MailMessage();
                try
                {
                    ePosta.From = new MailAddress(ServiceAlteTixLogoObject.Email, "Sayım");
                    // An empty or malformed address throws here and is handled like a failed send.
                    ePosta.To.Add(fis.Email);
                    ePosta.Attachments.Add(new Attachment(tempFileName));
                    ePosta.Subject = "Sayım Raporu";
                    ePosta.Body = fis.tarih.ToString("dd.MM.yyyy") + " tarihli sayım sonucu";

                    System.Net.Mail.SmtpClient smtp = new SmtpClient();
                    // The SMTP host, port, SSL and account all come from ServiceAlteTixLogoObject
                    // settings. The default-credentials flag is set first and the explicit
                    // credentials are assigned after it.
                    smtp.UseDefaultCredentials = ServiceAlteTixLogoObject.kimlik;
                    smtp.EnableSsl = ServiceAlteTixLogoObject.ssl;
                    smtp.Credentials = new System.Net.NetworkCredential(ServiceAlteTixLogoObject.Email, ServiceAlteTixLogoObject.EPass);
                    smtp.Port = ServiceAlteTixLogoObject.EPort;
                    smtp.Host = ServiceAlteTixLogoObject.EHost;

                    smtp.Send(ePosta);
                    // On success hata is overwritten, so the copy note no longer shows. Proccess
                    // does not send hata on success anyway.
                    hata = "email gönderildi";

                }
                catch (Exception ex)
                {
                    // On failure hata keeps the copy note with the error text added straight after
                    // it, for example "excel dosyası kopyalandı" followed by the SMTP message.
                    ServiceAlteTixLogoObject.LogWrite(ex.Message);
                    hata += ex.Message;
                    sonuc = false;
                }
                finally
                {
                    // The attachment holds the temp file open until it is disposed (under Mono the
                    // message's Dispose leaves it open); the copy beside the exe is the one kept.
                    ePosta.Attachments.Dispose();
                    // File.Delete only works once the attachment has released the file, which is
                    // why the attachments are disposed first.
                    ePosta.Dispose();
                    File.Delete(tempFileName);
                }
                // true when the mail went out. false when sending failed, with hata holding the
                // copy note and error.
                return sonuc;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
            finally
            {
                if (db != null)
                    db.Close();
            }
        }

        /// <summary>
        /// Posts a sales dispatch (TYPE "8") from an online order. Unlike SatisIrsaliyeGonder it
        /// uses fisTarih, takes currency settings and rate from the request, skips lines with no
        /// quantity, and links each line to an order line through ORDER_REFERENCE. Any number of
        /// discounts is allowed, both per line and at the footer.
        /// </summary>
        private bool OnlineSiparisGonder(clsOnlineSiparis sip)
        {
            try
            {
                string pro = "";
                if (sip.projeID > 0)
                    pro = LobjectKoduGetir(sip.projeID, enumLogoTable.proje);

                string pls = "";
                if (sip.plasiyerID > 0)
                    pls = LobjectKoduGetir(sip.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (sip.cariID > 0)
                    cari = LobjectKoduGetir(sip.cariID, enumLogoTable.cari);

                Data doSalesDispatch = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doSalesDispatch);
                doSalesDispatch.New();
                // The TYPE value is sent as the string "8" here, while SatisIrsaliyeGonder sends
                // the int 8.
                doSalesDispatch.DataFields.FieldByName("TYPE").Value = "8";
                doSalesDispatch.DataFields.FieldByName("NUMBER").Value = "~";
                // The slip date and time come from fisTarih. No creation-time fields are written.
                doSalesDispatch.DataFields.FieldByName("DATE").Value = sip.fisTarih.ToString("dd.MM.yyyy");
                doSalesDispatch.DataFields.FieldByName("TIME").Value = sip.fisTarih.Hour * 16777216 + sip.fisTarih.Minute * 65536 + sip.fisTarih.Second * 256;
                if (cari != "")
                    doSalesDispatch.DataFields.FieldByName("ARP_CODE").Value = cari;
                doSalesDispatch.DataFields.FieldByName("DOC_NUMBER").Value = sip.belgeNo;

                doSalesDispatch.DataFields.FieldByName("SOURCE_WH").Value = sip.depoID;
                doSalesDispatch.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);

                doSalesDispatch.DataFields.FieldByName("NOTES1").Value = sip.aciklama1;
                doSalesDispatch.DataFields.FieldByName("NOTES2").Value = sip.aciklama2;
                doSalesDispatch.DataFields.FieldByName("NOTES3").Value = sip.aciklama3;
                doSalesDispatch.DataFields.FieldByName("NOTES4").Value = sip.aciklama4;

                if (pro != "")
                    doSalesDispatch.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doSalesDispatch.DataFields.FieldByName("SALESMANCODE").Value = pls;

                // The currency selection flags, transaction currency and rate all come from the
                // request, where the other builders fix CURRSEL_TOTALS to 1.
                doSalesDispatch.DataFields.FieldByName("CURRSEL_TOTALS").Value = sip.genelPara;
                doSalesDispatch.DataFields.FieldByName("CURRSEL_DETAILS").Value = sip.satirPara;
                doSalesDispatch.DataFields.FieldByName("CURR_TRANSACTION").Value = sip.islemDovizKodu;
                doSalesDispatch.DataFields.FieldByName("TC_RATE").Value = sip.islemDovizKuru;

                Lines slines = doSalesDispatch.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsOnlineSiparis.clsDetay det in sip.detay)
                {
                    // Lines with zero or negative quantity are skipped together with their
                    // discounts, so an order can be partly shipped by sending 0 for some lines.
                    if(det.miktar <= 0)
                        continue;

                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    // The line price converted at the request's rate. For birimFiyat 330 and
                    // islemDovizKuru 33, EDT_PRICE is 10. The rate must not be zero for the result
                    // to be usable.
                    slines[slines.Count - 1].FieldByName("EDT_PRICE").Value = det.birimFiyat / sip.islemDovizKuru;
                    // Links the dispatch line to its order line, so the dispatch can be matched
                    // against what was ordered.
                    slines[slines.Count - 1].FieldByName("ORDER_REFERENCE").Value = det.orderID;

                    // Each discount in det.indirim adds one line after the item. Type 1 sets a
                    // rate, type 2 sets an amount, and any other type adds an empty discount line.
                    foreach (clsOnlineSiparis.clsIndirim ind in det.indirim)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (ind.type == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = ind.yuzde;
                        if (ind.type == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = ind.tutar;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }
                // Footer discounts come after all item lines, each one on DETAIL_LEVEL 1.
                foreach (clsOnlineSiparis.clsIndirim ind in sip.genelIndirim)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (ind.type == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = ind.yuzde;
                    if (ind.type == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = ind.tutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }

                if (doSalesDispatch.Post() == false)
                {
                    ErrorControl(doSalesDispatch);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                // As in AmbarFisiGonder, the innermost frame's source line is added to hata. The
                // line is 0 when no symbols are present.
                System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(ex, true);
                System.Diagnostics.StackFrame frame = trace.GetFrame(0);
                int line = frame.GetFileLineNumber();
                hata += "\nSatır: " + line;
                return false;
            }
        }

        /// <summary>
        /// Posts a purchase dispatch (TYPE "1") from an online order. It follows
        /// OnlineSiparisGonder but fixes CURRSEL_TOTALS to 1, sends no currency fields or
        /// EDT_PRICE, and adds no line number to exception messages.
        /// </summary>
        private bool OnlineAlisSiparisGonder(clsOnlineSiparis sip)
        {
            try
            {
                string pro = "";
                if (sip.projeID > 0)
                    pro = LobjectKoduGetir(sip.projeID, enumLogoTable.proje);

                string pls = "";
                if (sip.plasiyerID > 0)
                    pls = LobjectKoduGetir(sip.plasiyerID, enumLogoTable.plasiyer);

                string cari = "";
                if (sip.cariID > 0)
                    cari = LobjectKoduGetir(sip.cariID, enumLogoTable.cari);

                Data doPurchDispatch = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doPurchDispatch);
                doPurchDispatch.New();
                // Sent as the string "1". AlisIrsaliyeGonder sends the int 1 for the same field.
                doPurchDispatch.DataFields.FieldByName("TYPE").Value = "1";
                doPurchDispatch.DataFields.FieldByName("NUMBER").Value = "~";
                doPurchDispatch.DataFields.FieldByName("DATE").Value = sip.fisTarih.ToString("dd.MM.yyyy");
                doPurchDispatch.DataFields.FieldByName("TIME").Value = sip.fisTarih.Hour * 16777216 + sip.fisTarih.Minute * 65536 + sip.fisTarih.Second * 256;
                if (cari != "")
                    doPurchDispatch.DataFields.FieldByName("ARP_CODE").Value = cari;
                doPurchDispatch.DataFields.FieldByName("DOC_NUMBER").Value = sip.belgeNo;

                doPurchDispatch.DataFields.FieldByName("SOURCE_WH").Value = sip.depoID;
                doPurchDispatch.DataFields.FieldByName("DIVISION").Value = LobjectIsyeriGetir(sip.depoID);

                doPurchDispatch.DataFields.FieldByName("NOTES1").Value = sip.aciklama1;
                doPurchDispatch.DataFields.FieldByName("NOTES2").Value = sip.aciklama2;
                doPurchDispatch.DataFields.FieldByName("NOTES3").Value = sip.aciklama3;
                doPurchDispatch.DataFields.FieldByName("NOTES4").Value = sip.aciklama4;

                if (pro != "")
                    doPurchDispatch.DataFields.FieldByName("PROJECT_CODE").Value = pro;
                if (pls != "")
                    doPurchDispatch.DataFields.FieldByName("SALESMANCODE").Value = pls;

                doPurchDispatch.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;

                Lines slines = doPurchDispatch.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsOnlineSiparis.clsDetay det in sip.detay)
                {
                    // Skips lines with zero or negative quantity, together with their discounts,
                    // as the sales version does.
                    if (det.miktar <= 0)
                        continue;

                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("MASTER_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("VAT_RATE").Value = det.kdv;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    // Links each dispatch line to its order line.
                    slines[slines.Count - 1].FieldByName("ORDER_REFERENCE").Value = det.orderID;
                    foreach (clsOnlineSiparis.clsIndirim ind in det.indirim)
                    {
                        slines.AppendLine();
                        slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                        if (ind.type == 1)
                            slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = ind.yuzde;
                        if (ind.type == 2)
                        {
                            slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                            slines[slines.Count - 1].FieldByName("TOTAL").Value = ind.tutar;
                        }
                        slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                        if (pro != "")
                            slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                        if (pls != "")
                            slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                    }
                }
                // Footer discounts on DETAIL_LEVEL 1, after all lines.
                foreach (clsOnlineSiparis.clsIndirim ind in sip.genelIndirim)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("DETAIL_LEVEL").Value = 1;
                    slines[slines.Count - 1].FieldByName("TYPE").Value = 2;
                    if (ind.type == 1)
                        slines[slines.Count - 1].FieldByName("DISCOUNT_RATE").Value = ind.yuzde;
                    if (ind.type == 2)
                    {
                        slines[slines.Count - 1].FieldByName("CALC_TYPE").Value = 1;
                        slines[slines.Count - 1].FieldByName("TOTAL").Value = ind.tutar;
                    }

                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = sip.depoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                    if (pls != "")
                        slines[slines.Count - 1].FieldByName("SALEMANCODE").Value = pls;
                }

                if (doPurchDispatch.Post() == false)
                {
                    ErrorControl(doPurchDispatch);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts a warehouse transfer slip (GROUP 3, TYPE 25) that fills demand lines. It then
        /// reads back the slip's and each line's INTERNAL_REFERENCE into fis and calls
        /// TalepBaglantisiGonder to peg every line to its demand line. Both steps must succeed for
        /// true.
        /// </summary>
        private bool OnlineTalepFisiGonder(clsOnlineTalepFisi fis)
        {
            try
            {
                string pro = "";
                if (fis.projeID > 0)
                    pro = LobjectKoduGetir(fis.projeID, enumLogoTable.proje);

                Data doMaterialSlip = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doMaterialSlip);
                doMaterialSlip.New();
                doMaterialSlip.DataFields.FieldByName("GROUP").Value = 3;
                doMaterialSlip.DataFields.FieldByName("TYPE").Value = 25;
                doMaterialSlip.DataFields.FieldByName("NUMBER").Value = "~";
                // Logs the date and the packed time about to be sent, so the log shows the values
                // before the slip is posted.
                ServiceAlteTixLogoObject.LogWrite(fis.fisTarih.ToString("dd.MM.yyyy"));
                ServiceAlteTixLogoObject.LogWrite((fis.fisTarih.Hour * 16777216 + fis.fisTarih.Minute * 65536 + fis.fisTarih.Second * 256).ToString());
                doMaterialSlip.DataFields.FieldByName("DATE").Value = fis.fisTarih.ToString("dd.MM.yyyy");
                doMaterialSlip.DataFields.FieldByName("TIME").Value = fis.fisTarih.Hour * 16777216 + fis.fisTarih.Minute * 65536 + fis.fisTarih.Second * 256;
                doMaterialSlip.DataFields.FieldByName("DOC_NUMBER").Value = fis.belgeNo;

                doMaterialSlip.DataFields.FieldByName("SOURCE_WH").Value = fis.cikisDepoID;
                doMaterialSlip.DataFields.FieldByName("SOURCE_DIVISION_NR").Value = LobjectIsyeriGetir(fis.cikisDepoID);

                doMaterialSlip.DataFields.FieldByName("DEST_WH").Value = fis.girisDepoID;
                doMaterialSlip.DataFields.FieldByName("DEST_DIVISION_NR").Value = LobjectIsyeriGetir(fis.girisDepoID);

                if (pro != "")
                    doMaterialSlip.DataFields.FieldByName("PROJECT_CODE").Value = pro;

                doMaterialSlip.DataFields.FieldByName("CURRSEL_TOTALS").Value = 1;
                Lines slines = doMaterialSlip.DataFields.FieldByName("TRANSACTIONS").Lines;
                foreach (clsOnlineTalepFisi.clsDetay det in fis.detay)
                {
                    slines.AppendLine();
                    slines[slines.Count - 1].FieldByName("LINE_TYPE").Value = 0;
                    slines[slines.Count - 1].FieldByName("ITEM_CODE").Value = LobjectKoduGetir(det.stokID, enumLogoTable.stok);
                    slines[slines.Count - 1].FieldByName("QUANTITY").Value = det.miktar;
                    // The pegged amount is set to the full line quantity, which matches MEET_AMNT
                    // in the pegging record made later.
                    slines[slines.Count - 1].FieldByName("DEMPEGGED_AMNT").Value = det.miktar;
                    slines[slines.Count - 1].FieldByName("PRICE").Value = det.birimFiyat;
                    slines[slines.Count - 1].FieldByName("UNIT_CODE").Value = det.birim;
                    slines[slines.Count - 1].FieldByName("SOURCEINDEX").Value = fis.cikisDepoID;
                    slines[slines.Count - 1].FieldByName("DESTINDEX").Value = fis.girisDepoID;
                    if (pro != "")
                        slines[slines.Count - 1].FieldByName("PROJECT_CODE").Value = pro;
                }

                if (doMaterialSlip.Post() == false)
                {
                    ErrorControl(doMaterialSlip);
                    return false;
                }
                // Read only after a successful Post. The casts need the references to come back as
                // int.
                fis.ambarFisiID = (int)doMaterialSlip.DataFields.FieldByName("INTERNAL_REFERENCE").Value;
                // Line x belongs to detail x because each detail added exactly one line, with no
                // discount lines between them. Adding any other line type above would break this
                // matching.
                for (int x = 0; x < fis.detay.Count; x++)
                {
                    fis.detay[x].ambarLineID = (int)slines[x].FieldByName("INTERNAL_REFERENCE").Value;
                }

                // By this point the slip has been posted. A pegging failure returns false with
                // hata from the pegging step, and the slip stays in place.
                if (TalepBaglantisiGonder(fis) == false)
                {
                   
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Posts one demand pegging record per detail, each linking the transfer line (ambarLineID)
        /// to its demand line (talepLineID) for the full quantity. It needs ambarLineID to have
        /// been filled from a posted slip. It stops at the first rejection, and records posted
        /// before that remain.
        /// </summary>
        private bool TalepBaglantisiGonder(clsOnlineTalepFisi fis)
        {
            try
            {
                // A single Data object is reused, and New() clears it for every record.
                Data doDemandPegging = clsUnity.UnityApp.NewDataObject(DataObjectType.doDemandPegging);

                foreach (clsOnlineTalepFisi.clsDetay det in fis.detay)
                {
                    doDemandPegging.New();
                    doDemandPegging.DataFields.FieldByName("CHILD_TYPE").Value = 2;
                    // The child is the transfer line just posted. The demand reference comes from
                    // the request as it is.
                    doDemandPegging.DataFields.FieldByName("CHILD_REFERENCE").Value = det.ambarLineID;

                    doDemandPegging.DataFields.FieldByName("DEMAND_SITEID").Value = 0;
                    doDemandPegging.DataFields.FieldByName("DEMAND_REFERENCE").Value = det.talepLineID;

                    doDemandPegging.DataFields.FieldByName("LINE_TYPE").Value = 0;
                    doDemandPegging.DataFields.FieldByName("DET_LINE").Value = 0;
                    doDemandPegging.DataFields.FieldByName("DEMAND_SITEID").Value = 0;
                    doDemandPegging.DataFields.FieldByName("PARENTTYPE").Value = 0;
                    // The item and unit come from stokKod and birim in the request, not from a
                    // lookup. They must match the transfer line for the pegging to be consistent.
                    doDemandPegging.DataFields.FieldByName("ITEM_CODE").Value = det.stokKod;
                    doDemandPegging.DataFields.FieldByName("MAIN_ITEM_CODE").Value = det.stokKod;
                    doDemandPegging.DataFields.FieldByName("U_EDIT").Value = det.birim;
                    doDemandPegging.DataFields.FieldByName("MAIN_U_EDIT").Value = det.birim;

                    doDemandPegging.DataFields.FieldByName("LINE_PTR").Value = 0;
                    doDemandPegging.DataFields.FieldByName("DET_LIST").Value = 0;
                    doDemandPegging.DataFields.FieldByName("DET_DEL_LIST").Value = 0;
                    // Met amount and main met amount are both the line quantity, so there is no
                    // unit conversion here.
                    doDemandPegging.DataFields.FieldByName("MEET_AMNT").Value = det.miktar;
                    doDemandPegging.DataFields.FieldByName("MAIN_MEET_AMNT").Value = det.miktar;
                    doDemandPegging.DataFields.FieldByName("PRICE").Value = det.birimFiyat;


                    // ErrorControl fills hata. The loop ends at once and the remaining details are
                    // not pegged.
                    if (doDemandPegging.Post() == false)
                    {
                        ErrorControl(doDemandPegging);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Creates an account card with ACCOUNT_TYPE 3 from the request's code, title, address,
        /// contact and tax fields. No ID lookup is needed because the code comes in as text.
        /// Returns false with hata when Post rejects the card or an exception is thrown.
        /// </summary>
        private bool CariKartGonder(clsCariKart fis)
        {
            try
            {
                Data doAccountsRP = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doAccountsRP);
                doAccountsRP.New();

                doAccountsRP.DataFields.FieldByName("ACCOUNT_TYPE").Value = 3;
                // The code comes from the request. Whether a code that already exists is accepted
                // is left to Post.
                doAccountsRP.DataFields.FieldByName("CODE").Value = fis.cariKod;
                doAccountsRP.DataFields.FieldByName("TITLE").Value = fis.cariName;
                doAccountsRP.DataFields.FieldByName("ADDRESS1").Value = fis.adres1;
                doAccountsRP.DataFields.FieldByName("ADDRESS2").Value = fis.adres2;
                doAccountsRP.DataFields.FieldByName("AUTH_CODE").Value = fis.yetkiKodu;
                doAccountsRP.DataFields.FieldByName("CITY").Value = fis.sehir;
                doAccountsRP.DataFields.FieldByName("COUNTRY").Value = fis.ulke;
                doAccountsRP.DataFields.FieldByName("DISTRICT").Value = fis.semt;
                doAccountsRP.DataFields.FieldByName("TELEPHONE1").Value = fis.telefon1;
                doAccountsRP.DataFields.FieldByName("TELEPHONE2").Value = fis.telefon2;
                doAccountsRP.DataFields.FieldByName("FAX").Value = fis.fax;
                doAccountsRP.DataFields.FieldByName("POSTAL_CODE").Value = fis.postaKodu;
                doAccountsRP.DataFields.FieldByName("E_MAIL").Value = fis.email;
                doAccountsRP.DataFields.FieldByName("TAX_ID").Value = fis.vergiNo;
                doAccountsRP.DataFields.FieldByName("TAX_OFFICE").Value = fis.vergiDairesi;
                doAccountsRP.DataFields.FieldByName("CONTACT").Value = fis.ilgili;
                 
                // The creation time is stored as separate date, hour, minute and second fields.
                doAccountsRP.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doAccountsRP.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doAccountsRP.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doAccountsRP.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (doAccountsRP.Post() == false)
                {
                    ErrorControl(doAccountsRP);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Creates a shipping address under the account named by cariCode. The address code,
        /// description, address and tax fields are copied from the request as they are. Returns
        /// false with hata on rejection or exception.
        /// </summary>
        private bool SevkAdresiGonder(clsSevkAdresi fis)
        {
            try
            {
                Data doArpShipLic = clsUnity.UnityApp.NewDataObject(UnityObjects.DataObjectType.doArpShipLic);
                doArpShipLic.New();

                // The owning account is given by its code, not by an ID, so no lookup runs here.
                doArpShipLic.DataFields.FieldByName("ARP_CODE").Value = fis.cariCode;
                doArpShipLic.DataFields.FieldByName("CODE").Value = fis.sevkAdresKod;
                doArpShipLic.DataFields.FieldByName("DESCRIPTION").Value = fis.sevkAdresName;
                doArpShipLic.DataFields.FieldByName("ADDRESS1").Value = fis.adres1;
                doArpShipLic.DataFields.FieldByName("ADDRESS2").Value = fis.adres2;
                doArpShipLic.DataFields.FieldByName("CITY").Value = fis.sehir;
                doArpShipLic.DataFields.FieldByName("COUNTRY").Value = fis.ulke;
                doArpShipLic.DataFields.FieldByName("DISTRICT").Value = fis.semt;
                doArpShipLic.DataFields.FieldByName("TELEPHONE1").Value = fis.telefon1;
                doArpShipLic.DataFields.FieldByName("TELEPHONE2").Value = fis.telefon2;
                doArpShipLic.DataFields.FieldByName("FAX").Value = fis.fax;
                doArpShipLic.DataFields.FieldByName("POSTAL_CODE").Value = fis.postaKodu;
                doArpShipLic.DataFields.FieldByName("TAX_NR").Value = fis.vergiNo;
                doArpShipLic.DataFields.FieldByName("TAX_OFFICE").Value = fis.vergiDairesi;

                doArpShipLic.DataFields.FieldByName("DATE_CREATED").Value = fis.createTarih.ToString("dd.MM.yyyy");
                doArpShipLic.DataFields.FieldByName("HOUR_CREATED").Value = fis.createTarih.Hour;
                doArpShipLic.DataFields.FieldByName("MIN_CREATED").Value = fis.createTarih.Minute;
                doArpShipLic.DataFields.FieldByName("SEC_CREATED").Value = fis.createTarih.Second;

                if (doArpShipLic.Post() == false)
                {
                    ErrorControl(doArpShipLic);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                hata = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns a rejected Data object into hata. A nonzero ErrorCode gives "code : description"
        /// followed by the database error text on a second line. Otherwise every validation error
        /// is listed as "ID : message" under an "XML Errors" heading.
        /// </summary>
        private void ErrorControl(Data doData)
        {
            if (doData.ErrorCode != 0)
            {
                // A nonzero error code takes priority, and the validation list is not read in that
                // case.
                hata = doData.ErrorCode.ToString() + " : " + doData.ErrorDesc.ToString() + "\n" + doData.DBErrorDesc.ToString();
                return;
            }

            // With two validation errors hata becomes three lines: the heading and one line per
            // error. With none it is just the heading.
            string hatalar = "XML Errors \n";

            for (int i = 0; i < doData.ValidateErrors.Count; i++)
                hatalar += doData.ValidateErrors[i].ID.ToString() + " : " + doData.ValidateErrors[i].Error.ToString() + "\n";

            hata = hatalar;
        }

        /// <summary>
        /// Returns the CODE of the row whose LOGICALREF equals ID, in the table that GetTableName
        /// gives for the table number, the current firm and the active period. It returns "" when
        /// the query cannot be opened or finds no row, and callers treat that the same as "not
        /// set".
        /// </summary>
        private string LobjectKoduGetir(int ID, enumLogoTable tablo)
        {
            string sonuc = "";
            string table = clsUnity.UnityApp.GetTableName((int)tablo, clsUnity.UnityApp.CurrentFirm, clsUnity.UnityApp.ActivePeriod);
            // ID is an int, so only digits are added to the statement.
            string sorgu = "SELECT CODE FROM " + table + " WHERE LOGICALREF=" + ID.ToString();

            UnityObjects.Query query = clsUnity.UnityApp.NewQuery();
            query.Statement = sorgu;
            // OpenDirect runs the statement on the open UnityObjects session. A false result
            // leaves sonuc empty.
            if (query.OpenDirect())
            {
                if (query.First())
                    sonuc = query.QueryFields[0].Value.ToString();
            }
            // The query is closed on every normal path before returning. An exception inside
            // reaches the calling builder's catch.
            query.Close();
            return sonuc;
        }

        /// <summary>
        /// Reads the start date of the active period for the current firm from L_CAPIPERIOD and
        /// returns it as text. It returns "" when there is no row or the query fails.
        /// </summary>
        private string LobjectDonemStartGetir()
        {
            string sonuc = "";
            string sorgu = "select BEGDATE from L_CAPIPERIOD  where FIRMNR =" + clsUnity.UnityApp.CurrentFirm.ToString() + " AND NR =" + clsUnity.UnityApp.ActivePeriod.ToString();

            UnityObjects.Query query = clsUnity.UnityApp.NewQuery();
            query.Statement = sorgu;
            if (query.OpenDirect())
            {
                if (query.First())
                    sonuc = query.QueryFields[0].Value.ToString();
            }
            query.Close();
            return sonuc;
        }

        /// <summary>
        /// Looks up the division number of warehouse ambarNo in the current firm from L_CAPIWHOUSE.
        /// It returns 0 when the warehouse has no row or the query cannot be opened.
        /// </summary>
        private int LobjectIsyeriGetir(int ambarNo)
        {
            int sonuc = 0;
            string sorgu = "select DIVISNR from L_CAPIWHOUSE where FIRMNR =" + clsUnity.UnityApp.CurrentFirm.ToString() + " AND NR =" + ambarNo.ToString();

            UnityObjects.Query query = clsUnity.UnityApp.NewQuery();
            query.Statement = sorgu;
            if (query.OpenDirect())
            {
                // The cast needs DIVISNR to come back as an int. A different type throws into the
                // calling builder's catch.
                if (query.First())
                    sonuc = (int)query.QueryFields[0].Value;
            }
            query.Close();
            return sonuc;
        }
    }
}
