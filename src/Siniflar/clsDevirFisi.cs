/*
 * Holds a record made of header fields plus a detay BindingList of clsDetay lines, where the
 * header setters call OnPropertyChanged with their own property name. TotalCal is the only code
 * that fills toplamMiktar and toplamTutar: it reprices every line from birimFiyat and miktar and
 * sums the results. The totals are not kept up to date on their own, so TotalCal has to run again
 * after lines are added, removed or edited.
 */
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsDevirFisi : General.BusinessObjectBase
    {
        private double _toplamMiktar;
        private double _toplamTutar;
        private string _projeKod;
        private string _projeAdi;
        /// <summary>
        /// belgeNo and the aciklama fields start as empty strings, while projeKod and projeAdi stay
        /// null until they are set.
        /// </summary>
        private string _belgeNo = "";
        /// <summary>
        /// _tarih is stamped when the object is built, so a new record has a date even if tarih is
        /// never assigned.
        /// </summary>
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        public DateTime createTarih;
        public int fireFisiID { get; set; }
        public double toplamMiktar
        {
            set
            {
                _toplamMiktar = value;
                this.OnPropertyChanged("toplamMiktar");
            }
            get
            {
                return _toplamMiktar;
            }
        }
        public double toplamTutar
        {
            set
            {
                _toplamTutar = value;
                this.OnPropertyChanged("toplamTutar");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamTutar;
            }
        }
        //***********************************************************************************************
        public int projeID { get; set; }
        public string projeKod
        {
            set
            {
                _projeKod = value;
                this.OnPropertyChanged("projeKod");
            }
            get
            {
                return _projeKod;
            }
        }
        public string projeAdi
        {
            set
            {
                _projeAdi = value;
                this.OnPropertyChanged("projeAdi");
            }
            get
            {
                return _projeAdi;
            }
        }
        public string belgeNo
        {
            set
            {
                _belgeNo = value;
                this.OnPropertyChanged("belgeNo");
            }
            get
            {
                return _belgeNo;
            }
        }
        public DateTime tarih
        {
            set
            {
                _tarih = value;
                this.OnPropertyChanged("tarih");
            }
            get
            {
                return _tarih;
            }
        }
        public string aciklama1
        {
            set
            {
                _aciklama1 = value;
                this.OnPropertyChanged("aciklama1");
            }
            get
            {
                return _aciklama1;
            }
        }
        public string aciklama2
        {
            set
            {
                _aciklama2 = value;
                this.OnPropertyChanged("aciklama2");
            }
            get
            {
                return _aciklama2;
            }
        }
        public int depoID { get; set; }
        /// <summary>
        /// Rebuilds both totals from scratch. Example: a line with birimFiyat 2.5 and miktar 4 gets
        /// tutar 10, and a line with 1.333 and 3 gets 3.999, rounded to 4.00, which gives
        /// toplamMiktar 7 and toplamTutar 14.
        /// </summary>
        public void TotalCal()
        {
            try
            {
                //Toplamlar sıfırlanıyor.
                toplamMiktar = 0;
                toplamTutar = 0;

                for (int j = 0; j < detay.Count; j++)
                {
                    /*satır tutarı*/
                    detay[j].tutar = Math.Round((detay[j].birimFiyat * detay[j].miktar), 2);
                    toplamMiktar += detay[j].miktar;
                    toplamTutar += detay[j].tutar;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A line has plain auto-properties with no change notification, so editing a line does not
        /// move the header totals until TotalCal runs.
        /// </summary>
        public class clsDetay : General.BusinessObjectBase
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
            public short DIVUNIT { get; set; }
        }

        //***********************************************************************************************
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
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

    }
}
