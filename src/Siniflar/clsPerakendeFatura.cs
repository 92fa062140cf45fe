/*
 * Model for a document whose detay lines carry a price, a quantity, a VAT rate and two stacked
 * discounts, plus a discount at document level. TotalCal does all the calculation in one pass. It
 * derives each line's tutar net of VAT and resolves each discount from either its percentage or
 * its amount. It then sums the header totals, applies the document discount, and finally computes
 * each line's toplam and VAT and sums them into toplamKdv. Header setters also notify the derived
 * GenelIndirim and Net values they feed.
 */
using System.ComponentModel;
using System;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsPerakendeFatura : BusinessObjectBase
    {
        /// <summary>
        /// Lines that the totals are built from; edits to them take effect only after TotalCal
        /// runs.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        #region "Public Tanımlamalar"
        private double _toplamMiktar = 0;
        private double _toplamTutar = 0;
        private double _toplamIndirim = 0;
        private double _toplamKdv = 0;
        private double _altIndTutar = 0;

        private string _belgeNo = "";
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        private string _aciklama3 = "";
        private string _aciklama4 = "";
        
        private string _cariKod;
        private string _cariAdi;
        private double _cariBakiye = 0;
        private string _projeKod;
        private string _projeAdi;

        public DateTime createTarih;
        public int plasiyerID;

        public int siparisID { get; set; }
        public double toplamMiktar
        {
            get { return _toplamMiktar; }
            set { 
                _toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
        }
        public double toplamTutar
        {
            get { return _toplamTutar; }
            set { 
                _toplamTutar = value;
                OnPropertyChanged("toplamTutar");
                // Net reads toplamTutar, so its dependents are notified here too.
                OnPropertyChanged("Net");
            }
        }
        public double toplamIndirim
        {
            get { return _toplamIndirim; }
            set { 
                _toplamIndirim = value;
                OnPropertyChanged("toplamIndirim");
                OnPropertyChanged("GenelIndirim");
                OnPropertyChanged("Net");
            }
        }
        public double toplamKdv
        {
            get { return _toplamKdv; }
            set { 
                _toplamKdv = value;
                OnPropertyChanged("toplamKdv");
                OnPropertyChanged("Net");
            }
        }
        /// <summary>
        /// Example: line discounts of 14.50 plus a document discount of 8.55 give 23.05.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim + altIndTutar; }
        }
        /// <summary>
        /// Example: toplamTutar 100, toplamIndirim 14.50, altIndTutar 8.55 and toplamKdv 13.85 give
        /// 90.80.
        /// </summary>
        public double Net
        {
            get { return toplamTutar - toplamIndirim - altIndTutar + toplamKdv; }
        }
        /// <summary>
        /// In TotalCal, 0 clears the document discount, 1 derives altIndTutar from altIndYuzde, and
        /// 2 derives altIndYuzde from altIndTutar. Any other value leaves both as set.
        /// </summary>
        public int altIndType { get; set; }
        /// <summary>
        /// Plain auto-property: changes here raise no notification of their own.
        /// </summary>
        public double altIndYuzde { get; set; }
        public double altIndTutar
        {
            get { return _altIndTutar; }
            set { _altIndTutar = value;
            OnPropertyChanged("altIndTutar");
            OnPropertyChanged("GenelIndirim");
            OnPropertyChanged("Net");
            }
        }
        
        public string fisNo { get; set; }
        public int cariID { get; set; }
        public string cariKod
        {
            get {return _cariKod;}
            set
            {
                _cariKod = value;
                OnPropertyChanged("cariKod");
            }
        }
        public string cariAdi 
        {
            get {return _cariAdi;}
            set
            {
                _cariAdi = value;
                OnPropertyChanged("cariAdi");
            }
        }
        public double cariBakiye 
        {
            get {return _cariBakiye;}
            set
            {
                _cariBakiye = value;
                OnPropertyChanged("cariBakiye");
            }
        }
        public int projeID { get; set; }
        public string documentIzleme { get; set; }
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
        public string aciklama3
        {
            get { return _aciklama3; }
            set
            {
                _aciklama3 = value;
                OnPropertyChanged("aciklama3");
            }
        }
        public string aciklama4
        {
            get { return _aciklama4; }
            set
            {
                _aciklama4 = value;
                OnPropertyChanged("aciklama4");
            }
        }
        public int depoID { get; set; }
        #endregion "Public Tanımlamalar Sonu"

        #region "Metodlar"

        public void TotalCal()
        {
            // An exception anywhere ends the pass silently and leaves the totals partly updated.
            try
            {
                // Header totals are zeroed first because both loops below accumulate into them
                // through the setters.
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;

                // The first pass handles each line on its own: base amount, then the two
                // discounts, then the header sums. The 100 / (100 + kdv) factor divides as double
                // because kdv is double.
                for (int i = 0; i < detay.Count; i++)
                {
                    // A VAT-inclusive price (incvat 1) is taken net of VAT: 118 at 18% gives 100.
                    detay[i].tutar = Math.Round(detay[i].birimFiyat * detay[i].miktar * (detay[i].incvat == 1 ? 100 / (100 + detay[i].kdv) : 1), 2);
                    // indType1 chooses how the first discount is resolved. 0 clears it, 1 computes
                    // indTutar1 from indYuzde1 on tutar, and 2 back-computes indYuzde1 from
                    // indTutar1. Any other value leaves both untouched.
                    switch (detay[i].indType1)
                    {
                        case 0:
                            detay[i].indType1 = 0;
                            detay[i].indYuzde1 = 0;
                            detay[i].indTutar1 = 0;
                            break;
                        case 1:
                            // Example: tutar 100 with indYuzde1 10 gives indTutar1 10.00.
                            detay[i].indTutar1 = Math.Round((detay[i].tutar * detay[i].indYuzde1) / 100, 2);
                            break;
                        case 2:
                            // When tutar is 0 the percentage is 0.
                            detay[i].indYuzde1 = detay[i].tutar != 0 ? (detay[i].indTutar1 * 100) / detay[i].tutar : 0;
                            break;
                        default:
                            break;
                    }

                    // The second discount applies to what remains after the first, so the two
                    // compound rather than add.
                    switch (detay[i].indType2)
                    {
                        case 0:
                            detay[i].indType2 = 0;
                            detay[i].indYuzde2 = 0;
                            detay[i].indTutar2 = 0;
                            break;
                        case 1:
                            // Example: tutar 100, indTutar1 10 and indYuzde2 5 give 4.50, a
                            // combined 14.5 percent rather than 15.
                            detay[i].indTutar2 = Math.Round(((detay[i].tutar - detay[i].indTutar1) * detay[i].indYuzde2) / 100, 2);
                            break;
                        case 2:
                            // Likewise 0 when the first discount takes up the whole line amount.
                            detay[i].indYuzde2 = (detay[i].tutar - detay[i].indTutar1) != 0 ? (detay[i].indTutar2 * 100) / (detay[i].tutar - detay[i].indTutar1) : 0;
                            break;
                        default:
                            break;
                    }
                    // toplamIndirim collects both line discounts but not the document discount,
                    // which is held separately in altIndTutar.
                    toplamMiktar += detay[i].miktar;
                    toplamTutar += detay[i].tutar;
                    toplamIndirim += detay[i].indTutar1 + detay[i].indTutar2;
                }

                // The document discount is resolved after the loop because its base, toplamTutar
                // less toplamIndirim, needs every line.
                switch (altIndType)
                {
                    case 0:
                        altIndYuzde = 0;
                        altIndTutar = 0;
                        break;
                    case 1:
                        // Example: a base of 85.50 with altIndYuzde 10 gives altIndTutar 8.55.
                        altIndTutar = Math.Round((toplamTutar - toplamIndirim) * altIndYuzde / 100, 2);
                        break;
                    case 2:
                        // The percentage is measured against the discounted subtotal; a zero
                        // subtotal gives 0 instead of a division by zero.
                        altIndYuzde = (toplamTutar - toplamIndirim) != 0 ? (altIndTutar * 100) / (toplamTutar - toplamIndirim) : 0;
                        break;
                    default:
                        break;
                }

                // The second pass spreads the document discount over the lines by altIndYuzde, so
                // each line's VAT is charged on its amount after all three discounts.
                for (int i = 0; i < detay.Count; i++)
                {
                    // Example with altIndYuzde 10: a line at 85.50 after its own discounts gets
                    // toplam 76.95 and kdvTutar 13.85 at 18%. Each line's share is rounded on its
                    // own, so the shares can differ from altIndTutar by a cent.
                    detay[i].toplam = detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2 -
                        Math.Round((detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2) * altIndYuzde / 100, 2);
                    // VAT is charged on the net line after all discounts: 85.50 at 18% gives
                    // 15.39.
                    detay[i].kdvTutar = Math.Round((detay[i].toplam) * detay[i].kdv / 100, 2);
                    // toplamKdv starts from the reset above and grows through its setter, which
                    // raises Net each time.
                    toplamKdv += detay[i].kdvTutar;
                }
            }
            catch (Exception)
            {
            }
        }

        public static clsSiparis Load(int ID)
        {
            try
            {
                return new clsSiparis();
            }
            catch (Exception )
            {
                return null;
            }
        }

        #endregion "Metodlar Sonu"
        /// <summary>
        /// Line of the document. Apart from toplam, its properties raise nothing when set;
        /// PropertyGuncelle raises notifications for them in a single call.
        /// </summary>
        public class clsDetay : BusinessObjectBase
        {
            /// <summary>
            /// Names are plain strings, so a renamed property must be renamed here as well. toplam,
            /// CON1, CON2, USREF, UOMREF and DIVUNIT are not announced.
            /// </summary>
            public void PropertyGuncelle()
            {
                OnPropertyChanged("stokID");
                OnPropertyChanged("satirNo");
                OnPropertyChanged("stokKod");
                OnPropertyChanged("stokAdi");
                OnPropertyChanged("miktar");
                OnPropertyChanged("birim");
                OnPropertyChanged("birimFiyat");
                OnPropertyChanged("incvat");
                OnPropertyChanged("fiyatString");
                OnPropertyChanged("barkod");
                OnPropertyChanged("tutar");
                OnPropertyChanged("indType1");
                OnPropertyChanged("indYuzde1");
                OnPropertyChanged("indTutar1");
                OnPropertyChanged("indType2");
                OnPropertyChanged("indYuzde2");
                OnPropertyChanged("indTutar2");
                OnPropertyChanged("kdv");
                OnPropertyChanged("kdvString");
                OnPropertyChanged("kdvTutar");
            }
            public int stokID { get; set; }
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            /// <summary>
            /// TotalCal and fiyatString treat 1 as a price that includes VAT and any other value as
            /// a price that excludes it.
            /// </summary>
            public Int16 incvat { get; set; }
            /// <summary>
            /// Empty for a zero price. Otherwise it gives the price to two decimals in the current
            /// culture, followed by a suffix chosen by incvat.
            /// </summary>
            public string fiyatString 
            {
                get
                {
                    if (birimFiyat == 0)
                        return "";
                    else
                        return birimFiyat.ToString("n2") + (incvat == 1 ? " Dahil" : " Hariç") ;
                }
            }
            public string barkod { get; set; }
            public double tutar { get; set; }
            /// <summary>
            /// Read by TotalCal as 0, 1 or 2; indType2 works the same way for the second discount.
            /// </summary>
            public int indType1 { get; set; }
            public double indYuzde1 { get; set; }
            public double indTutar1 { get; set; }
            public int indType2 { get; set; }
            public double indYuzde2 { get; set; }
            public double indTutar2 { get; set; }
            /// <summary>
            /// Rate in percent, e.g. 18 for 18%.
            /// </summary>
            public double kdv { get; set; }
            /// <summary>
            /// The check is on birimFiyat, not kdv, so a zero price shows no rate.
            /// </summary>
            public string kdvString
            {
                get
                {
                    if (birimFiyat == 0)
                        return "";
                    else
                        return "% " + kdv.ToString("n0");
                }
            }
            public double kdvTutar { get; set; }
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            public Int16 DIVUNIT { get; set; }
            private double _toplam;
            public double toplam
            {
                get { return _toplam; }
                set
                {
                    _toplam = value;
                    OnPropertyChanged("toplam");
                }
            }
        }
    }
}
