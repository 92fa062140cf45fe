/*
 * Starts the Windows service and defines two space-separated text messages. clsIletisim carries
 * firm, period, credentials, a request kind and a payload string. clsRequest carries a reply's
 * success flag, optional id and document number, and a message. Each writer has a static parser
 * that splits the fixed fields on single spaces and takes the rest verbatim, so only the last
 * field may contain spaces. SerializeToString renders any object as XML text.
 */
using System;
using System.IO;
using System.ServiceProcess;
using UnityObjects;
using System.Xml;

namespace AdminLogoObjectService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new ServiceAlteTixLogoObject() 
			};
            // Blocks until the listed services stop, with the service control manager driving
            // their start and stop.
            ServiceBase.Run(ServicesToRun);
        }
    }
    class clsIletisim
    {
        /// <summary>
        /// firma nosu
        /// </summary>
        public int firma { get; set; }
        /// <summary>
        /// donem nosu
        /// </summary>
        public int donem { get; set; }
        /// <summary>
        /// kullanıcı ismi
        /// </summary>
        public string user { get; set; }
        /// <summary>
        /// kullanıcı şifresi
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// data type
        /// </summary>
        public enum enumType
        { 
            /// <summary>
            /// GetData parses these by member name through a case-sensitive Enum.Parse, so the text
            /// format depends on the names; an unknown name makes GetData return null.
            /// </summary>
            TEST,
            siparis,
            nakitTahsilat,
            cekTahsilat,
            senetTahsilat,
            sayim,
            siparisKontrolluSatis,
            ambarFisi,
            sayimEmail,
            sayimFazlaFisi,
            sayimEksikFisi,
            fireFisi,
            sarfFisi,
            devirFisi,
            satisIrsaliye,
            siparisKontrolluAlis,
            alisIrsaliye,
            konsinyeCikisIrsaliye,
            taleptenAmbarFisi,
            perakendeSatisFaturasi,
            krediKartiTahsilat,
            cariKart,
			sevkAdresi
        }
        /// <summary>
        /// class data type
        /// </summary>
        public enumType veriType { get; set; }
        /// <summary>
        /// class types //clsSiparis
        /// </summary>
        public string veriClass { get; set; }
        public clsIletisim(int firma, int donem, string user, string password, enumType veriType, string veri)
        {
            this.firma = firma;
            this.donem = donem;
            this.user = user;
            this.password = password;
            this.veriType = veriType;
            this.veriClass = veri;
        }
        public clsIletisim(){}
        /// <summary>
        /// alici tarafindan cozulmek uzere veriyi yaratir
        /// </summary>
        /// <returns></returns>
        public string SendDataCreate()
        {
            // Fields are joined in the order GetData reads them. Firm 1, period 2, user u,
            // password p, kind siparis and payload <x a='1'/> give "1 2 u p siparis <x a='1'/>".
            return firma.ToString() + " " + donem.ToString() + " " + user + " " + password + " " + veriType.ToString() + " " + veriClass;
        }
        /// <summary>
        /// receiver tan gelen boşlukla ayrılmış veriyi class objesine çevirir.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static clsIletisim GetData(string data)
        {
            try
            {
                string[] dataArray = data.Split(' ');
                // Six tokens are required; "1 2 u p TEST " with one trailing space still passes
                // and yields an empty payload.
                if (dataArray.Length < 6)
                    throw new ApplicationException("hatalı veri");
                clsIletisim request = new clsIletisim();
                request.firma = int.Parse(dataArray[0]);
                request.donem = int.Parse(dataArray[1]);
                request.user = dataArray[2];
                request.password = dataArray[3];
                request.veriType = (enumType)Enum.Parse(typeof(enumType), dataArray[4]);
                // Payload offset is the five token lengths plus five spaces: 1+1+1+1+7+5 = 16 for
                // the example above, so the payload keeps its own spaces.
                int veriBaslangici = dataArray[0].Length + dataArray[1].Length + dataArray[2].Length + dataArray[3].Length + dataArray[4].Length + 5;
                request.veriClass = data.Substring(veriBaslangici);
                return request;
            }
            catch (Exception ex)
            {
                // Any failure, including null input, a non-numeric firm or period, or an unknown
                // kind, is logged and returned as null.
                ServiceAlteTixLogoObject.LogWrite("hata: " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// gelen tüm nesnelerin string olarak serileştirilmesi işlemini yapar
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeToString(object obj)
        {
            // XmlSerializer uses the runtime type, so a derived object serializes with its own
            // public members; a null obj throws before anything is written.
            var serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
            using (var stringWriter = new StringWriter())
            {
                serializer.Serialize(stringWriter, obj);
                return stringWriter.ToString();
            }
        }
    }
    public class clsRequest
    {
        /// <summary>
        /// mesaj
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// sonuç
        /// </summary>
        public bool result { get; set; }
        /// <summary>
        /// evrak numarası
        /// </summary>
        public string no { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// yapıcı
        /// </summary>
        /// <param name="message"></param>
        /// <param name="result"></param>
        public clsRequest(string message, bool result)
        {
            this.message = message;
            this.result = result;
        }
        public clsRequest() { }
        /// <summary>
        /// request class ının data olussturuyor
        /// </summary>
        /// <returns></returns>
        public string SendData()
        {
            // "True saved 3 rows" comes back through GetData as result true and message "saved 3
            // rows".
            return result.ToString() + " " + message;
        }
        public string SendDataEx()
        {
            return result.ToString() + " " + id + " " + no + " " + message;
        }
        /// <summary>
        /// incoming string değerini request a çevirir
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static clsRequest GetData(string data)
        {
            try
            {
                string[] dataArray = data.Split(' ');
                // A lone "True" gives a single token and returns null.
                if (dataArray.Length > 1)
                {
                    return new clsRequest()
                    {
                        result = bool.Parse(dataArray[0]),
                        message = data.Substring(dataArray[0].Length + 1),
                    };
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public static clsRequest GetDataEx(string data)
        {
            try
            {
                string[] dataArray = data.Split(' ');
                // Needs four tokens. The offset skips three fields and their spaces, so "True 5 A1
                // ok" gives id 5, no "A1" and message "ok"; a null no leaves an empty token, read
                // back as "".
                if (dataArray.Length > 3)
                {
                    return new clsRequest()
                    {
                        result = bool.Parse(dataArray[0]),
                        id = int.Parse(dataArray[1]),
                        no = dataArray[2],
                        message = data.Substring(dataArray[0].Length + 1 + dataArray[1].Length + 1 + dataArray[2].Length + 1),
                    };
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
