/*
 * Models an order whose lines each carry two fixed discount slots, and whose document has one
 * bottom discount described by altIndType, altIndYuzde and altIndTutar. Header setters call
 * OnPropertyChanged, and the total and altIndTutar setters also announce Net and, where it depends
 * on them, GenelIndirim. Discount slots are recomputed only inside TotalCal, so callers set a
 * type, a rate or an amount and then call TotalCal. In TotalCal each line is priced, its two
 * discounts are applied in sequence, and the totals are summed. The bottom discount is then worked
 * out on the discounted total and spread back over the lines by percentage before each line's
 * kdvTutar is computed.
 */
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsSiparis : General.BusinessObjectBase
    {
        private double _toplamMiktar;
        private double _toplamTutar;
        private double _toplamIndirim;
        private double _toplamKdv;

        private double _altIndTutar;
        private string _cariKod;
        private string _cariAdi;
        private double _cariBakiye;
        private string _projeKod;
        private string _projeAdi;
        private string _belgeNo = "";
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        private string _aciklama3 = "";
        private string _aciklama4 = "";
        public DateTime createTarih;
        public int plasiyerID;
        public int siparisID { get; set; }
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
        public double toplamIndirim
        {
            set
            {
                _toplamIndirim = value;
                this.OnPropertyChanged("toplamIndirim");
                this.OnPropertyChanged("GenelIndirim");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamIndirim;
            }
        }
        public double toplamKdv
        {
            set
            {
                _toplamKdv = value;
                this.OnPropertyChanged("toplamKdv");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamKdv;
            }
        }
        /// <summary>
        /// This is the line discounts plus the bottom discount. toplamIndirim alone holds only line
        /// discounts.
        /// </summary>
        public double GenelIndirim
        {
            get
            {
                return _toplamIndirim + altIndTutar;
            }
        }
        /// <summary>
        /// With the TotalCal example figures, 200 - 20 - 9 + 17.1 = 188.1.
        /// </summary>
        public double Net
        {
            get
            {
                return toplamTutar - toplamIndirim - altIndTutar + toplamKdv;
            }
        }
        /// <summary>
        /// 0 means no bottom discount, 1 derives altIndTutar from altIndYuzde, and 2 derives
        /// altIndYuzde from altIndTutar; other values leave both as set.
        /// </summary>
        public int altIndType { get; set; }
        /// <summary>
        /// This setter has no change notification, so a rate derived in TotalCal is not announced
        /// to listeners.
        /// </summary>
        public double altIndYuzde { get; set; }
        public double altIndTutar
        {
            set
            {
                _altIndTutar = value;
                this.OnPropertyChanged("altIndTutar");
                this.OnPropertyChanged("GenelIndirim");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _altIndTutar;
            }
        }
        //***********************************************************************************************
        public int cariID { get; set; }
        public string cariKod
        {
            set
            {
                _cariKod = value;
                this.OnPropertyChanged("cariKod");
            }
            get
            {
                return _cariKod;
            }
        }
        public string cariAdi
        {
            set
            {
                _cariAdi = value;
                this.OnPropertyChanged("cariAdi");
            }
            get
            {
                return _cariAdi;
            }
        }
        public double cariBakiye
        {
            set
            {
                _cariBakiye = value;
                this.OnPropertyChanged("cariBakiye");
            }
            get
            {
                return _cariBakiye;
            }
        }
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
        public string yetkiKodu { get; set; }
        public string sevkAddressCode { get; set; }
        public string sevkCode { get; set; }
        public int odemePlaniID { get; set; }
        public string cargoCode { get; set; }
        public string ticariIslemGrupKodu { get; set; }
        public string tasiyiciKodu { get; set; }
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
        public string aciklama3
        {
            set
            {
                _aciklama3 = value;
                this.OnPropertyChanged("aciklama3");
            }
            get
            {
                return _aciklama3;
            }
        }
        public string aciklama4
        {
            set
            {
                _aciklama4 = value;
                this.OnPropertyChanged("aciklama4");
            }
            get
            {
                return _aciklama4;
            }
        }
        public int depoID { get; set; }
        /// <summary>
        /// Trace: a line with tutar 200 and a 10 percent first discount gives indTutar1 20. A 5
        /// percent bottom discount on 180 gives altIndTutar 9. The line toplam is 200 - 20 - 9 =
        /// 171, and kdv 10 gives kdvTutar 17.1.
        /// </summary>
        public void TotalCal()
        {
            try
            {
                //Toplamlar sıfırlanıyor.
                toplamMiktar = 0;
                // All four totals are reset through their setters so that repeated calls do not
                // add onto old results.
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;
                int i, j;
                //satır indirimleri hesaplanıyor.
                for (i = 0; i < detay.Count; i++)
                {
                    /*satır tutarı*/
                    detay[i].tutar = Math.Round((detay[i].birimFiyat * detay[i].miktar), 2);
                    //IND1 hesap
                    switch (detay[i].indType1)
                    {
                        // Type 0 clears the first discount slot. Types outside 0 to 2 leave
                        // indYuzde1 and indTutar1 exactly as the caller set them.
                        case 0:
                            detay[i].indType1 = 0;
                            detay[i].indYuzde1 = 0;
                            detay[i].indTutar1 = 0;
                            break;
                        // The percentage is applied to the line's full tutar.
                        case 1:
                            detay[i].indTutar1 = Math.Round((detay[i].tutar * detay[i].indYuzde1) / 100, 2);
                            break;
                        // A fixed amount is turned back into a percentage of tutar, and the rate
                        // is 0 when tutar is zero.
                        case 2:
                            detay[i].indYuzde1 = detay[i].tutar != 0 ? (detay[i].indTutar1 * 100) / detay[i].tutar : 0;
                            break;
                    }
                    //IND2 hesap
                    switch (detay[i].indType2)
                    {
                        case 0:
                            detay[i].indType2 = 0;
                            detay[i].indYuzde2 = 0;
                            detay[i].indTutar2 = 0;
                            break;
                        // The second discount compounds on what is left after the first. For
                        // example, 200 minus 20 at 5 percent gives 9.
                        case 1:
                            detay[i].indTutar2 = Math.Round(((detay[i].tutar - detay[i].indTutar1) * detay[i].indYuzde2) / 100, 2);
                            break;
                        // Derives the rate from the fixed amount against the base left after the
                        // first discount, with 0 when that base is zero.
                        case 2:
                            detay[i].indYuzde2 = (detay[i].tutar - detay[i].indTutar1) != 0 ? (detay[i].indTutar2 * 100) / (detay[i].tutar - detay[i].indTutar1) : 0;
                            break;
                    }
                    //Toplamlar hesaplanıyor.
                    toplamMiktar += detay[i].miktar;
                    toplamTutar += detay[i].tutar;
                    // Only line discounts accumulate here. The bottom discount is kept apart in
                    // altIndTutar and is never added to toplamIndirim.
                    toplamIndirim += detay[i].indTutar1 + detay[i].indTutar2;
                }
                //alt iskonto
                switch (altIndType)
                {
                    case 0:
                        altIndYuzde = 0;
                        altIndTutar = 0;
                        break;
                    case 1:
                        // The bottom discount is taken on the document total after line discounts,
                        // so the line loop has to finish before this point.
                        altIndTutar = Math.Round(((toplamTutar - toplamIndirim) * altIndYuzde) / 100, 2);
                        break;
                    // With a fixed bottom amount, the rate is derived from it, and that rate is
                    // what the distribution loop uses.
                    case 2:
                        altIndYuzde = (toplamTutar - toplamIndirim) != 0 ? (altIndTutar * 100) / (toplamTutar - toplamIndirim) : 0;
                        break;
                }
                //Alt iskonto satir iskontolarina dagitiliyor.
                for (j = 0; j < detay.Count; j++)
                {
                    // Every line loses the same altIndYuzde share of its discounted amount,
                    // rounded separately, so the shares may differ from altIndTutar by cents. With
                    // type 0 the rate is 0, and toplam is just the line after its own two
                    // discounts.
                    detay[j].toplam = detay[j].tutar - detay[j].indTutar1 - detay[j].indTutar2 - Math.Round((((detay[j].tutar - detay[j].indTutar1 - detay[j].indTutar2) * altIndYuzde) / 100), 2);
                    // kdv is a percentage of the line's final toplam. Each line's amount is
                    // rounded before it is summed.
                    detay[j].kdvTutar = Math.Round((detay[j].toplam * detay[j].kdv) / 100, 2);
                    toplamKdv += detay[j].kdvTutar;
                }
            }
            catch (Exception)
            {

            }
        }

        // Siparis Detay
        public class clsDetay : General.BusinessObjectBase
        {
            private double _toplam;
            public int stokID { get; set; }
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public double tutar { get; set; }
            /// <summary>
            /// indType1 and indType2 use the same codes as altIndType: 0 clears the slot, 1 derives
            /// the amount from the rate, and 2 derives the rate from the amount.
            /// </summary>
            public int indType1 { get; set; }
            public double indYuzde1 { get; set; }
            public double indTutar1 { get; set; }
            public int indType2 { get; set; }
            public double indYuzde2 { get; set; }
            public double indTutar2 { get; set; }
            public double kdv { get; set; }
            public double kdvTutar { get; set; }
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            /// <summary>
            /// toplam is filled by TotalCal, and it is the only line property here that raises a
            /// change notification.
            /// </summary>
            public double toplam
            {
                set
                {
                    _toplam = value;
                    this.OnPropertyChanged("toplam");
                }
                get
                {
                    return _toplam;
                }
            }
        }
        //***********************************************************************************************
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        public static clsSiparis Load(int ID)
        {
            try
            {
                return new clsSiparis();
            }
            catch (Exception)
            {

                return null;
            }
        }
        
    }
}
