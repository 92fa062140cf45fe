/*
 * Holds a document header with customer, project, notes, warehouse and a footer discount, plus its
 * line rows in detay. TotalCal derives every amount in order: row amount without VAT, two
 * compounding row discounts, a footer discount on the discounted total, then each row's share of
 * that footer discount and its VAT. Header setters raise change notifications for themselves and
 * for the computed Net and GenelIndirim, so data-bound views track each step of a recalculation.
 */
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    /// <summary>
    /// Every notifying setter passes its property name to BusinessObjectBase.OnPropertyChanged as a
    /// literal string, which must match the property name.
    /// </summary>
    public class clsSatisIrsaliye : AdminLogoObjectService.General.BusinessObjectBase
    {
        /// <summary>
        /// sipariş ID bilgisi
        /// </summary>
        public int siparisID { get; set; }
        /// <summary>
        /// toplam miktar
        /// </summary>
        private double _toplamMiktar;
        public double toplamMiktar
        {
            get { return _toplamMiktar; }
            set
            {
                _toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
        }
        /// <summary>
        /// toplam mal oatsı
        /// </summary>
        private double _toplamTutar;
        public double toplamTutar
        {
            get { return _toplamTutar; }
            set
            {
                _toplamTutar = value;
                OnPropertyChanged("toplamTutar");
                // Raised here because Net is computed from this total and has no setter of its own
                // to notify.
                OnPropertyChanged("Net");
            }
        }
        /// <summary>
        /// toplam İskonto
        /// </summary>
        private double _toplamIndirim;
        public double toplamIndirim
        {
            get { return _toplamIndirim; }
            set
            {
                _toplamIndirim = value;
                OnPropertyChanged("toplamIndirim");
                OnPropertyChanged("GenelIndirim");
                // GenelIndirim and Net both depend on toplamIndirim, so both are refreshed.
                OnPropertyChanged("Net");
            }
        }
        /// <summary>
        /// toplam kdv
        /// </summary>
        private double _toplamKdv;
        public double toplamKdv
        {
            get { return _toplamKdv; }
            set
            {
                _toplamKdv = value;
                OnPropertyChanged("toplamKdv");
                OnPropertyChanged("Net");
            }
        }
        /// <summary>
        /// Genel indirim. (toplamindirim+altindirim)
        /// </summary>
        public double GenelIndirim
        {
            get
            {
                // Recomputed on each read; row discounts of 29 plus a footer discount of 17.1 give
                // 46.1.
                return this.toplamIndirim + this.altIndTutar;
            }
        }
        /// <summary>
        /// genel toplam
        /// </summary>
        public double Net
        {
            get 
            {
                // With toplamTutar 200, toplamIndirim 29, altIndTutar 17.1 and toplamKdv 27.70
                // this yields 181.6, the sum of the row toplam values plus their VAT in the
                // single-row case.
                return this.toplamTutar - this.toplamIndirim - this.altIndTutar + this.toplamKdv;
            }
        }
        /// <summary>
        /// alt iskonto
        /// </summary>
        public int altIndType { get; set; }
        /// <summary>
        /// TotalCal reads altIndType as a mode. 0 clears the footer discount, 1 uses altIndYuzde to
        /// derive altIndTutar, 2 uses altIndTutar to derive altIndYuzde, and other values change
        /// nothing. altIndType and altIndYuzde raise no notification when set.
        /// </summary>
        public double altIndYuzde { get; set; }
        private double _altIndTutar;
        public double altIndTutar 
        {
            get { return _altIndTutar; } 
            set 
            { 
                _altIndTutar=value;
                this.OnPropertyChanged("altIndTutar");
                this.OnPropertyChanged("GenelIndirim");
                // Net and GenelIndirim both subtract or add this amount, hence the extra
                // notifications.
                this.OnPropertyChanged("Net");
            }
        }
        /// <summary>
        /// Cari Bilgisi
        /// </summary>
        public int cariID { get; set; }
        private string _cariKod;
        public string cariKod
        {
            get { return _cariKod; }
            set { _cariKod = value; OnPropertyChanged("cariKod"); }
        }
        private string _cariAdi;
        public string cariAdi
        {
            get { return _cariAdi; }
            set { _cariAdi = value; OnPropertyChanged("cariAdi"); }
        }
        private double _cariBakiye;
        public double cariBakiye
        {
            get { return _cariBakiye; }
            set { _cariBakiye = value; OnPropertyChanged("cariBakiye"); }
        }
        /// <summary>
        /// Proje Bilgisi
        /// </summary>
        public int projeID { get; set; }
        private string _projeKod;
        public string projeKod
        {
            get { return _projeKod; }
            set { _projeKod = value; OnPropertyChanged("projeKod"); }
        }
        private string _projeAdi;
        public string projeAdi
        {
            get { return _projeAdi; }
            set { _projeAdi = value; OnPropertyChanged("projeAdi"); }
        }
        /// <summary>
        /// satırlar
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        /// <summary>
        /// Ekstra bilgiler
        /// </summary>
        private string _belgeNo = "";
        public string belgeNo
        {
            get { return _belgeNo; }
            set { _belgeNo = value; OnPropertyChanged("belgeNo"); }
        }
        /// <summary>
        /// Starts at the local time of construction.
        /// </summary>
        private DateTime _tarih = DateTime.Now;
        public DateTime tarih
        {
            get { return _tarih; }
            set { _tarih = value; OnPropertyChanged("tarih"); }
        }
        private string _aciklama1 = "";
        public string aciklama1
        {
            get { return _aciklama1; }
            set { _aciklama1 = value; OnPropertyChanged("aciklama1"); }
        }
        private string _aciklama2 = "";
        public string aciklama2
        {
            get { return _aciklama2; }
            set { _aciklama2 = value; OnPropertyChanged("aciklama2"); }
        }
        private string _aciklama3 = "";
        public string aciklama3
        {
            get { return _aciklama3; }
            set { _aciklama3 = value; OnPropertyChanged("aciklama3"); }
        }
        private string _aciklama4 = "";
        public string aciklama4
        {
            get { return _aciklama4; }
            set { _aciklama4 = value; OnPropertyChanged("aciklama4"); }
        }
        /// <summary>
        /// Stok Giriş Depo belirteci
        /// </summary>
        public int depoID { get; set; }
        /// <summary>
        /// ek bilgiler
        /// </summary>
        public DateTime createTarih;
        /// <summary>
        /// Public fields, so assigning createTarih or plasiyerID notifies no one.
        /// </summary>
        public int plasiyerID;
        /// <summary>
        /// Detay satırları
        /// </summary>
        public class clsDetay : AdminLogoObjectService.General.BusinessObjectBase
        {
            /// <summary>
            /// proporty lerini günceller
            /// </summary>
            public void PropertyGuncelle()
            {
                // Row setters do not notify, so this raises change events for the listed values at
                // once, including the tutar that TotalCal overwrites. Discount fields and kdvTutar
                // are not raised here; toplam notifies through its own setter.
                this.OnPropertyChanged("stokID");
                this.OnPropertyChanged("satirNo");
                this.OnPropertyChanged("stokKod");
                this.OnPropertyChanged("stokAdi");
                this.OnPropertyChanged("miktar");
                this.OnPropertyChanged("birim");
                this.OnPropertyChanged("birimFiyat");
                this.OnPropertyChanged("incvat");
                this.OnPropertyChanged("fiyatString");
                this.OnPropertyChanged("barkod");
                this.OnPropertyChanged("tutar");
                this.OnPropertyChanged("kdv");
                this.OnPropertyChanged("kdvString");

            }
            /// <summary>
            /// Stok bilgileri
            /// </summary>
            public int stokID { get; set; }
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public short incvat { get; set; }
            public string fiyatString
            {
                get
                {
                    // An unpriced row shows an empty price. Otherwise two culture-formatted
                    // decimals are followed by " Dahil" when incvat is 1 and " Hariç" for any
                    // other value.
                    if (this.birimFiyat == 0)
                        return "";
                    return this.birimFiyat.ToString("n2") + (this.incvat == 1 ? " Dahil" : " Hariç");
                }
            }
            public string barkod { get; set; }
            public double tutar { get; set; }
            /// <summary>
            /// iskonto bilgileri
            /// </summary>
            public int indType1 { get; set; }
            public double indYuzde1 { get; set; }
            public double indTutar1 { get; set; }
            public int indType2 { get; set; }
            public double indYuzde2 { get; set; }
            public double indTutar2 { get; set; }
            /// <summary>
            /// kdv bilgileri
            /// </summary>
            public double kdv { get; set; }
            public string kdvString
            {
                get 
                {
                    // Blank when birimFiyat is zero, even if kdv is set; otherwise a rate of 8
                    // reads "% 8".
                    if (this.birimFiyat == 0)
                        return "";
                    return "% " + this.kdv.ToString("n0").ToString(); 
                }
            }
            public double kdvTutar { get; set; }
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            public short DIVUNIT { get; set; }
            private double _toplam;
            /// <summary>
            /// The net row amount before VAT, filled only by the second pass of TotalCal.
            /// </summary>
            public double toplam 
            {
                get { return _toplam; }
                set { _toplam = value; this.OnPropertyChanged("toplam"); }
            }
        }
        /// <summary>
        /// diğer toplamları ve tüm yapıyı hesaplar
        /// </summary>
        public void TotalCal()
        {
            // Totals are zeroed first because both loops accumulate into them. An exception
            // anywhere is swallowed, and the object keeps the partly updated values.
            try
            {
                //toplamları sıfırla
                this.toplamMiktar = 0;
                this.toplamTutar = 0;
                this.toplamIndirim = 0;
                this.toplamKdv = 0;

                // When incvat is 1, the price includes VAT and is scaled by 100/(100+kdv), so
                // tutar is always the VAT-free amount rounded to two decimals. For example, 59 × 4
                // with kdv 18 gives 236 × 100/118 = 200.00.
                for (int i = 0; i < this.detay.Count; i++)
                {
                    //satır hesabı
                    this.detay[i].tutar = Math.Round(this.detay[i].birimFiyat * this.detay[i].miktar * (this.detay[i].incvat == 1 ? 100 / (100 + this.detay[i].kdv) : 1), 2);
                    // 0 clears the first discount and 1 derives the amount from indYuzde1. 2 keeps
                    // indTutar1 and recomputes indYuzde1 without rounding. Other values leave both
                    // fields alone.
                    switch (this.detay[i].indType1)
                    {
                        case 0:
                            this.detay[i].indType1 = 0;
                            this.detay[i].indYuzde1 = 0;
                            this.detay[i].indTutar1 = 0;
                            break;
                        case 1:
                            // Example: 10 % of 200 gives indTutar1 20.00.
                            this.detay[i].indTutar1 = Math.Round(this.detay[i].tutar * this.detay[i].indYuzde1 / 100, 2);
                            break;
                        case 2:
                            // Falls back to 0 when tutar is zero to avoid dividing by zero.
                            this.detay[i].indYuzde1 = this.detay[i].tutar != 0 ? this.detay[i].indTutar1 * 100 / this.detay[i].tutar : 0;
                            break;

                    }
                    // Works like the first discount but on tutar − indTutar1, so the discounts
                    // compound: 5 % of 180 is 9.00.
                    switch (this.detay[i].indType2)
                    {
                        case 0:
                            this.detay[i].indType2 = 0;
                            this.detay[i].indYuzde2 = 0;
                            this.detay[i].indTutar2 = 0;
                            break;
                        case 1:
                            this.detay[i].indTutar2 = Math.Round((this.detay[i].tutar - this.detay[i].indTutar1) * this.detay[i].indYuzde2 / 100, 2);
                            break;
                        case 2:
                            // Zero when nothing remains after the first discount.
                            this.detay[i].indYuzde2 = (this.detay[i].tutar - this.detay[i].indTutar1) != 0 ? this.detay[i].indTutar2 * 100 / (this.detay[i].tutar - this.detay[i].indTutar1) : 0;
                            break;
                    }
                    //toplamlara ekleme
                    this.toplamMiktar += this.detay[i].miktar;
                    this.toplamTutar += this.detay[i].tutar;
                    // Only row discounts accumulate here; the footer discount is held in
                    // altIndTutar.
                    this.toplamIndirim += this.detay[i].indTutar1 + this.detay[i].indTutar2;

                }
                //alt iskonto
                switch (this.altIndType)
                {
                    // The footer base is toplamTutar − toplamIndirim, which exists only after
                    // every row has been summed.
                    case 0:
                        this.altIndYuzde = 0;
                        this.altIndTutar = 0;
                        break;
                    case 1:
                        // Example: (200 − 29) × 10 / 100 = 17.10.
                        this.altIndTutar = Math.Round((this.toplamTutar - this.toplamIndirim) * this.altIndYuzde / 100, 2);
                        break;
                    case 2:
                        // Keeps the entered amount and derives the percentage, which the second
                        // pass then applies to each row.
                        this.altIndYuzde = (this.toplamTutar - this.toplamIndirim) != 0 ? this.altIndTutar * 100 / (this.toplamTutar - this.toplamIndirim) : 0;
                        break;

                }
                //kdv hesabı için tekrar gidiyoruz
                for (int i = 0; i < this.detay.Count; i++)
                {
                    //ara toplam hesabı
                    this.detay[i].toplam =
                        this.detay[i].tutar
                        - this.detay[i].indTutar1
                        - this.detay[i].indTutar2
                        - Math.Round((this.detay[i].tutar - this.detay[i].indTutar1 - this.detay[i].indTutar2) * this.altIndYuzde / 100, 2);
                    //kdv hesabı
                    this.detay[i].kdvTutar = Math.Round(this.detay[i].toplam * this.detay[i].kdv / 100, 2);
                    // Each row's toplam subtracts both row discounts and its own rounded share of
                    // altIndYuzde, and VAT is taken on that amount: 200 − 20 − 9 − 17.10 = 153.90,
                    // so VAT at 18 % is 27.70. Rounding per row can make the shares differ
                    // slightly from altIndTutar when there are several rows.
                    this.toplamKdv += this.detay[i].kdvTutar;
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// boş bir sipariş nesnesi döndürür.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static clsSiparis Load(int ID)
        {
            try
            {
                // Null is returned only when this construction throws.
                return new clsSiparis();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
