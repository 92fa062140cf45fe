/*
 * Model for a document made of header fields and detay lines, each line holding a quantity and a
 * unit price. Header setters raise change notifications through BusinessObjectBase so bound views
 * refresh. TotalCal recomputes each line's tutar as birimFiyat times miktar, rounded to two
 * decimals. It then rebuilds toplamMiktar and toplamTutar from those lines. Nothing in the class
 * reruns it when lines change.
 */
using System.ComponentModel;
using System;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsAmbarFisi : BusinessObjectBase
    {
        /// <summary>
        /// Bound list of lines. Editing a line's fields raises no notification of its own, so the
        /// totals only move when TotalCal runs.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        #region "Public Tanımlamalar"
        private double _toplamMiktar = 0;
        private double _toplamTutar = 0;

        private string _belgeNo = "";
        /// <summary>
        /// New documents default to the current date and time.
        /// </summary>
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        private string _projeKod;
        private string _projeAdi;

        /// <summary>
        /// This is a plain field, so assigning it raises no change notification, unlike tarih.
        /// </summary>
        public DateTime createTarih;
        
        public int ambarFisiID { get; set; }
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
        public int cikisDepoID { get; set; }
        public int girisDepoID { get; set; }
        #endregion "Public Tanımlamalar Sonu"

        #region "Metodlar"

        public void TotalCal()
        {
            // Any exception stops the loop silently, leaving the totals with only the lines
            // processed so far.
            try
            {
                // Both totals are reset before the loop. Each += below goes through the setter, so
                // every line raises notifications for toplamMiktar and toplamTutar.
                toplamMiktar = 0;
                toplamTutar = 0;
                for (int i = 0; i < detay.Count; i++)
                {
                    // Example: birimFiyat 4.99 and miktar 3 give 14.97. The rounded line amount,
                    // not the raw product, is what toplamTutar sums.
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
        /// Line of the document. Its members are plain auto-properties that raise no change
        /// notification, even though the class derives from BusinessObjectBase.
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
        }
    }
}
