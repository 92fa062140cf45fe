/*
 * Holds a document header with project, document and slip numbers, ozelKod, two depots (cikis and
 * giris) and two dates, plus its lines in detay. TotalCal fills line amounts and header totals.
 * GirelenBilgiVarmi and EksikOkutmaVarmi scan the lines for any entered quantity and for any
 * positive remainder. Field-backed properties announce changes. Net is derived from toplamTutar
 * and announced by its setter.
 */
using System;
using System.ComponentModel;
using AdminLogoObjectService.General;


namespace AdminLogoObjectService.Siniflar
{
    public class clsOnlineTalepFisi : BusinessObjectBase
    {
        #region Values
        double _toplamMiktar = 0;
        double _toplamTutar = 0;
        string _projeKod = "";
        string _projeAdi = "";
        #endregion

        #region Properties
        public int talepFisiID { get; set; }
        public int ambarFisiID { get; set; }
        public double toplamMiktar { get { return _toplamMiktar; } set { _toplamMiktar = value; OnPropertyChanged("toplamMiktar"); } }
        public double toplamTutar { get { return _toplamTutar; } set { _toplamTutar = value; OnPropertyChanged("toplamTutar"); OnPropertyChanged("Net"); } }

        /// <summary>
        /// Equals toplamTutar. This document applies no discount or tax.
        /// </summary>
        public double Net
        {
            get
            {
                return toplamTutar;
            }
        }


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
        public DateTime createTarih;
        #endregion


        /// <summary>
        /// Resets both totals and rebuilds them from each line's rounded birimFiyat × miktar.
        /// Example: 2.5 × 4 gives 10.00. Header fields and line toplam are not touched. Any
        /// exception is swallowed, leaving totals for the lines handled so far.
        /// </summary>
        public void TotalCal()
        {
            try
            {
                toplamMiktar = 0;
                toplamTutar = 0;

                for (int i = 0; i < detay.Count; i++)
                {
                    detay[i].tutar = Math.Round(detay[i].birimFiyat * detay[i].miktar, 2);

                    toplamMiktar = toplamMiktar + detay[i].miktar;
                    toplamTutar = toplamTutar + detay[i].tutar;
                }
            }
            catch (Exception)
            {
            }

        }

        #region Methods

        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        string _belgeNo = "";
        DateTime _tarih = DateTime.Now;
        string _fisNo = "";

        public string fisNo
        {
            get { return _fisNo; }
            set { _fisNo = value; OnPropertyChanged("fisNo"); }
        }

        string _ozelKod = "";

        public string ozelKod
        {
            get { return _ozelKod; }
            set { _ozelKod = value; OnPropertyChanged("ozelKod"); }
        }

        public int cikisDepoID { get; set; }
        string _cikisDepoAdi = "";

        public string cikisDepoAdi
        {
            get { return _cikisDepoAdi; }
            set { _cikisDepoAdi = value; OnPropertyChanged("cikisDepoAdi"); }
        }

        public int girisDepoID { get; set; }
        string _girisDepoAdi = "";

        public string girisDepoAdi
        {
            get { return _girisDepoAdi; }
            set { _girisDepoAdi = value; OnPropertyChanged("girisDepoAdi"); }
        }
        DateTime _fisTarih = DateTime.Now;

        public DateTime fisTarih
        {
            get { return _fisTarih; }
            set { _fisTarih = value; OnPropertyChanged("fisTarih"); }
        }

        /// <summary>
        /// True at the first line with miktar above zero. False for an empty list or when every
        /// line is zero or negative.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                    if (detay[i].miktar > 0)
                        return true;

                return false;
            }
        }
        /// <summary>
        /// True at the first line whose kalanMiktar is above zero. Example: sipMiktar 10, karMiktar
        /// 4, miktar 5 leave 1, so it is true. With miktar 6 that line leaves 0. An empty list
        /// gives false.
        /// </summary>
        public bool EksikOkutmaVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                    if (detay[i].kalanMiktar > 0)
                        return true;

                return false;
            }
        }
        #endregion

        public class clsDetay : BusinessObjectBase
        {
            #region Values
            double _toplam = 0;

            #endregion

            #region Properties

            public int talepLineID { get; set;}
            public int ambarLineID { get; set; }
            public int stokID { get; set;}
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public double sipMiktar { get; set; }
            public double karMiktar { get; set; }
            /// <summary>
            /// Computed on each read and never announced. It goes negative when miktar and
            /// karMiktar together exceed sipMiktar.
            /// </summary>
            public double kalanMiktar { get { return sipMiktar - karMiktar - miktar; } }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public double tutar { get; set; }

            
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            public short DIVUNIT { get; set; }


            /// <summary>
            /// The only line property that announces its change. TotalCal in this class does not
            /// set it.
            /// </summary>
            public double toplam { get { return _toplam; } set { _toplam = value; OnPropertyChanged("toplam"); } }
            #endregion

        }
    }
}
