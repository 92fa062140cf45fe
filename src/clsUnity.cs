/*
 * Keeps static Logo login settings and one shared UnityApplication session for the whole process.
 * It builds table-name prefixes from firma and donem and logs in through Baglan.
 */
using System;
using UnityObjects;
using AdminLogoObjectService.Siniflar;

namespace AdminLogoObjectService
{
    class clsUnity
    {
        public static int firma = 0;
        public static int donem = 0;
        public static string user = "";
        public static string password = "";


        public static UnityApplication UnityApp = new UnityApplication() ;
        public static string hata = "";

        /// <summary>
        /// Example: firma 5 gives "LG_005_". Numbers above 999 keep all their digits.
        /// </summary>
        public static string LogoTamFirma
        {
            get { return "LG_" + firma.ToString("000") + "_"; }
        }
        /// <summary>
        /// Example: firma 5 and donem 1 give "LG_005_01_".
        /// </summary>
        public static string LogoTamDonem
        {
            get { return LogoTamFirma + donem.ToString("00") + "_"; }
        }

        /// <summary>
        /// Points the session at LogoCFG when it is set, then logs in with the static credentials.
        /// On failure the error code and text go into hata, and it returns false instead of
        /// throwing.
        /// </summary>
        public static bool Baglan()
        {
            bool sonuc = true;
            try
            {
                if(ServiceAlteTixLogoObject.LogoCFG != "")
                    UnityApp.LogoDB(ServiceAlteTixLogoObject.LogoCFG);

                if (!UnityApp.Login(user, password, firma, donem))
                    throw new ApplicationException(UnityApp.GetLastError().ToString() + ":" + UnityApp.GetLastErrorString().ToString());
                
            }
            catch (Exception e)
            {
                hata = e.Message;
                sonuc = false;
            }

            return sonuc;
        }
    }
}
