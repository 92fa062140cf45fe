/*
 * Model for a document made of header fields and detay lines, each line with a quantity and a unit
 * price. The header setters notify bound views through BusinessObjectBase. TotalCal sets each
 * line's tutar to birimFiyat times miktar rounded to two decimals. It then sums the lines into
 * toplamMiktar and toplamTutar. Line edits do not trigger it, so the totals stay stale until it
 * runs.
 */
using System.ComponentModel;
using System;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsSarfFisi : BusinessObjectBase
    {
        /// <summary>
        /// Lines whose own fields raise no notifications, so views showing totals only refresh once
        /// TotalCal has run.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        #region "Public Tanımlamalar"
        private double _toplamMiktar = 0;
        private double _toplamTutar = 0;

        private string _belgeNo = "";
        /// <summary>
        /// Defaults to the date and time at construction.
        /// </summary>
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        private string _projeKod;
        private string _projeAdi;

        /// <summary>
        /// This is a plain public field; setting it does not raise PropertyChanged.
        /// </summary>
        public DateTime createTarih;

        public int fireFisiID { get; set; }
        public double toplamMiktar
        {
            get { return _toplamMiktar; }
            set
            {
                _toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
        }
        public double toplamTutar
        {
            get { return _toplamTutar; }
            set
            {
                _toplamTutar = value;
                OnPropertyChanged("toplamTutar");
                OnPropertyChanged("Net");
            }
        }
        public int projeID { get; set; }
        public string projeKod 
        { 
            get {return _projeKod;}
            set
            {
                _projeKod = value;
                OnPropertyChanged("projeKod");
            }
        }
        public string projeAdi 
        {
            get {return _projeAdi;}
            set
            {
                _projeAdi = value;
                OnPropertyChanged("projeAdi");
            }
        }
        public string belgeNo
        {
            get { return _belgeNo; }
            set
	        {
                _belgeNo = value;
                OnPropertyChanged("belgeNo");	 
	        }
        }
        public DateTime tarih {
            get {return _tarih;}
            set 
	        {
                _tarih = value;
                OnPropertyChanged("tarih");
	        }
        }
        public string aciklama1
        {
            get { return _aciklama1; }
            set
            {
                _aciklama1 = value;
                OnPropertyChanged("aciklama1");
            }
        }
        public string aciklama2
        {
            get { return _aciklama2; }
            set
            {
                _aciklama2 = value;
                OnPropertyChanged("aciklama2");
            }
        }
        public int depoID { get; set; }
        #endregion "Public Tanımlamalar Sonu"

        #region "Metodlar"

        public void TotalCal()
        {
            // An exception inside the loop is swallowed, leaving the totals covering only the
            // earlier lines.
            try
            {
                // The totals restart at zero. Each += below goes through the setters, so every
                // line raises notifications for toplamMiktar and toplamTutar.
                toplamMiktar = 0;
                toplamTutar = 0;
                for (int i = 0; i < detay.Count; i++)
                {
                    // Rounding keeps binary fractions out of the sums. For example, 0.1 times 3
                    // yields 0.30000000000000004 as a double and is stored as 0.3.
                    detay[i].tutar = Math.Round(detay[i].birimFiyat * detay[i].miktar, 2);
                    toplamMiktar += detay[i].miktar;
                    toplamTutar += detay[i].tutar;
                }
            }
            catch (Exception)
            {
            }
        }

        public static clsAmbarFisi Load(int ID)
        {
            try
            {
                return new clsAmbarFisi();
            }
            catch (Exception )
            {
                return null;
            }
        }

        #endregion "Metodlar Sonu"
        /// <summary>
        /// Line of the document. All its members are auto-properties without change notification,
        /// despite the BusinessObjectBase base class.
        /// </summary>
        public class clsDetay : BusinessObjectBase
        {
            public int stokID { get; set; }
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
            public Int16 DIVUNIT { get; set; }
        }
    }
}
