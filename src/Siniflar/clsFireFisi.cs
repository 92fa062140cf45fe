/*
 * Holds a document header (project, document number, date, two descriptions, depot) with its lines
 * in detay, and totals those lines in TotalCal. Header properties with backing fields call
 * OnPropertyChanged on every set. The ID properties, createTarih and all line properties raise
 * nothing. The file also declares two plain record classes, clsSevkAdresi and clsCariKart, which
 * have no behavior.
 */
using System;
using System.ComponentModel;
using AdminLogoObjectService.General;


namespace AdminLogoObjectService.Siniflar
{
    public class clsFireFisi : BusinessObjectBase
    {
        #region Values
        double _toplamMiktar = 0;
        double _toplamTutar = 0;
        string _projeKod = "";
        string _projeAdi = "";
        #endregion

        #region Properties

        public int fireFisiID { get; set; }
        public double toplamMiktar { get { return _toplamMiktar; } set { _toplamMiktar = value; OnPropertyChanged("toplamMiktar"); } }


        public double toplamTutar { get { return _toplamTutar; } set { _toplamTutar = value; OnPropertyChanged("toplamTutar"); OnPropertyChanged("Net"); } }

        public int projeID { get; set; }

        public string projeKod
        {
            get { return _projeKod; }
            set { _projeKod = value; OnPropertyChanged("projeKod"); }
        }
        public string projeAdi
        {
            get { return _projeAdi; }
            set { _projeAdi = value; OnPropertyChanged("projeAdi"); }
        }
        public string belgeNo { get { return _belgeNo; } set { _belgeNo = value; OnPropertyChanged("belgeNo"); } }
        public DateTime tarih { get { return _tarih; } set { _tarih = value; OnPropertyChanged("tarih"); } }
        /// <summary>
        /// A public field, so assigning it raises no change notice.
        /// </summary>
        public DateTime createTarih;
        public string aciklama1 { get { return _aciklama1; } set { _aciklama1 = value; OnPropertyChanged("aciklama1"); } }
        public string aciklama2 { get { return _aciklama2; } set { _aciklama2 = value; OnPropertyChanged("aciklama2"); } }
        public int depoID { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Lines of the document. TotalCal reads and overwrites them in list order.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        string _belgeNo = "";
        DateTime _tarih = DateTime.Now;
        string _aciklama1 = "";
        string _aciklama2 = "";

        /// <summary>
        /// Recomputes each line amount from price and quantity and rebuilds both totals from zero,
        /// so it can be called again after any edit without double counting. Example: birimFiyat
        /// 0.333 and miktar 3 give tutar 1.00 after rounding to two decimals, which is added to
        /// toplamTutar. The totals are assigned once per line, so listeners get a change notice for
        /// the reset and for each line.
        /// </summary>
        public void TotalCal()
        {
            // Any exception ends the pass silently, leaving totals that cover only the lines
            // handled so far.
            try
            {
                toplamMiktar = 0;
                toplamTutar = 0;

                for (int i = 0; i < detay.Count; i++)
                {
                    // This overwrites any tutar set directly on the line.
                    detay[i].tutar = Math.Round(detay[i].birimFiyat * detay[i].miktar, 2);

                    toplamMiktar = toplamMiktar + detay[i].miktar;
                    // The header total is the sum of already rounded line amounts, not a rounding
                    // of the raw products.
                    toplamTutar = toplamTutar + detay[i].tutar;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Returns a newly constructed clsAmbarFisi, or null if construction throws.
        /// </summary>
        public static clsAmbarFisi Load(int ID)
        {
            try
            {
                return new clsAmbarFisi();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// One document line. Its auto-properties raise no change notice when set.
        /// </summary>
        public class clsDetay : BusinessObjectBase
        {
            #region Values

            #endregion

            #region Properties
            public int stokID { get; set;}
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public double tutar { get; set; }

            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            public short DIVUNIT { get; set; }

            #endregion

        }
    }

    /// <summary>
    /// A plain record of auto-properties with no defaults or validation. Every string starts as
    /// null and createTarih as DateTime.MinValue.
    /// </summary>
    public class clsSevkAdresi
    {
        public string cariCode { get; set; }
        public string sevkAdresKod { get; set; }
        public string sevkAdresName { get; set; }
        public string adres1 { get; set; }
        public string adres2 { get; set; }
        public string semt { get; set; }
        public string sehir { get; set; }
        public string ulke { get; set; }
        public string postaKodu { get; set; }
        public string telefon1 { get; set; }
        public string telefon2 { get; set; }
        public string fax { get; set; }
        public string vergiNo { get; set; }
        public string vergiDairesi { get; set; }
        public string ilgili { get; set; }
        public string email { get; set; }
        public DateTime createTarih { get; set; }
    }

    /// <summary>
    /// Same plain shape as clsSevkAdresi, with yetkiKodu and cariName in place of the
    /// delivery-address code and name. Its strings also start as null.
    /// </summary>
    public class clsCariKart
    {
        public string cariKod { get; set; }
        public string yetkiKodu { get; set; }
        public string cariName { get; set; }
        public string adres1 { get; set; }
        public string adres2 { get; set; }
        public string semt { get; set; }
        public string sehir { get; set; }
        public string ulke { get; set; }
        public string postaKodu { get; set; }
        public string telefon1 { get; set; }
        public string telefon2 { get; set; }
        public string fax { get; set; }
        public string vergiNo { get; set; }
        public string vergiDairesi { get; set; }
        public string ilgili { get; set; }
        public string email { get; set; }
        public DateTime createTarih { get; set; }
    }
}
