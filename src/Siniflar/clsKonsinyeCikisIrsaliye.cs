/*
 * Models a document with customer, project, depot and four descriptions. Its lines in detay carry
 * price, quantity, kdv rate and two cascading discounts, and the header adds its own discount.
 * TotalCal derives all the amounts: line amounts, discount pairs, the header discount, each line's
 * toplam and kdvTutar, and the header totals. The header total setters also announce the computed
 * GenelIndirim and Net. Lines announce only toplam by themselves. PropertyGuncelle re-announces a
 * set of other line fields after they are changed directly.
 */
using System;
using System.ComponentModel;
using AdminLogoObjectService.General;


namespace AdminLogoObjectService.Siniflar
{
    public class clsKonsinyeCikisIrsaliye : BusinessObjectBase
    {
        #region Values
        double _toplamMiktar = 0;
        double _toplamTutar = 0;
        double _toplamIndirim = 0;
        double _toplamKdv = 0;
        double _altIndTutar = 0;
        string _cariKod = "";
        string _cariAdi = "";
        double _cariBakiye = 0;
        string _projeKod = "";
        string _projeAdi = "";
        #endregion

        #region Properties

        public int siparisID { get; set; }
        public double toplamMiktar { get { return _toplamMiktar; } set { _toplamMiktar = value; OnPropertyChanged("toplamMiktar"); } }
        public double toplamTutar { get { return _toplamTutar; } set { _toplamTutar = value; OnPropertyChanged("toplamTutar"); OnPropertyChanged("Net"); } }
        public double toplamIndirim { get { return _toplamIndirim; } set { _toplamIndirim = value; OnPropertyChanged("toplamIndirim"); OnPropertyChanged("GenelIndirim"); OnPropertyChanged("Net"); } }
        public double toplamKdv { get { return _toplamKdv; } set { _toplamKdv = value; OnPropertyChanged("toplamKdv"); OnPropertyChanged("Net"); } }
        /// <summary>
        /// Line discounts plus the header discount. It has no setter and is announced by the
        /// toplamIndirim and altIndTutar setters. For the line traced in TotalCal it is 14.50 +
        /// 8.55 = 23.05.
        /// </summary>
        public double GenelIndirim
        {
            get
            {
                return _toplamIndirim + altIndTutar;
            }
        }
        /// <summary>
        /// Gross line amounts minus both discount levels plus kdv. For the line traced in TotalCal:
        /// 100 − 14.50 − 8.55 + 13.85 = 90.80.
        /// </summary>
        public double Net
        {
            get
            { 
                return toplamTutar - toplamIndirim - altIndTutar + toplamKdv;
            }
        }

        /// <summary>
        /// Header discount mode as read by TotalCal. 0 clears both values, 1 derives altIndTutar
        /// from altIndYuzde, and 2 derives altIndYuzde from altIndTutar. Any other value leaves
        /// both as set. This setter and the one for altIndYuzde raise no notice.
        /// </summary>
        public int altIndType { get; set;}
        public double altIndYuzde { get; set; }
        public double altIndTutar { get { return _altIndTutar; } set { _altIndTutar = value; OnPropertyChanged("altIndTutar"); OnPropertyChanged("GenelIndirim"); OnPropertyChanged("Net"); } }

        public int cariID { get; set; }
        public string cariKod
        {
            get { return _cariKod; }
            set { _cariKod = value; OnPropertyChanged("cariKod"); }
        }
        public string cariAdi
        {
            get { return _cariAdi; }
            set { _cariAdi = value; OnPropertyChanged("cariAdi"); }
        }
        public double cariBakiye
        {
            get { return _cariBakiye; }
            set { _cariBakiye = value; OnPropertyChanged("cariBakiye"); }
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
        /// <summary>
        /// A public field, so assigning it raises no change notice.
        /// </summary>
        public DateTime createTarih;
        public string aciklama1 { get { return _aciklama1; } set { _aciklama1 = value; OnPropertyChanged("aciklama1"); } }
        public string aciklama2 { get { return _aciklama2; } set { _aciklama2 = value; OnPropertyChanged("aciklama2"); } }
        public string aciklama3 { get { return _aciklama3; } set { _aciklama3 = value; OnPropertyChanged("aciklama3"); } }
        public string aciklama4 { get { return _aciklama4; } set { _aciklama4 = value; OnPropertyChanged("aciklama4"); } }
        public int depoID { get; set; }

        #endregion


        #region Methods

        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        string _belgeNo = "";
        DateTime _tarih = DateTime.Now;
        string _aciklama1 = "";
        string _aciklama2 = "";
        string _aciklama3 = "";
        string _aciklama4 = "";
        public int plasiyerID;
        /// <summary>
        /// The steps run in a fixed order: line amounts, first discount, second discount, header
        /// discount on what remains, then a second pass that spreads the header discount and
        /// computes kdv. Each step uses results of the one before, so the order cannot change.
        /// Totals restart from zero, so a repeated call on unchanged input gives the same result.
        /// </summary>
        public void TotalCal()
        {
            // Any exception ends the pass silently, leaving a mix of updated and old values.
            try
            {
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;

                int i, l;

                for (i = 0; i < detay.Count; i++)
                {
                    // When incvat is 1 the price includes kdv, and the factor strips it out. Since
                    // kdv is a double, 100 / (100 + kdv) is not integer division. Example:
                    // birimFiyat 118, miktar 1, kdv 18 gives 118 × 100 / 118 = 100.00. Any other
                    // incvat uses price × quantity.
                    detay[i].tutar = Math.Round(detay[i].birimFiyat * detay[i].miktar * (detay[i].incvat == 1 ? 100 / (100 + detay[i].kdv) : 1), 2);
                    // Mode 1 takes a percentage: 10 % of 100.00 gives indTutar1 10.00. Mode 2
                    // takes an amount and derives an unrounded percentage, or 0 when tutar is 0.
                    // Any other mode leaves both fields as they were.
                    switch (detay[i].indType1)
                    {
                        case 0:
                            detay[i].indType1 = 0;
                            detay[i].indYuzde1 = 0;
                            detay[i].indTutar1 = 0;
                            break;
                        case 1:
                            detay[i].indTutar1 = Math.Round((detay[i].tutar) * detay[i].indYuzde1 / 100, 2);
                            break;
                        case 2:
                            detay[i].indYuzde1 = detay[i].tutar != 0 ? detay[i].indTutar1 * 100 / (detay[i].tutar) : 0;
                            break;
                    }
                    // The second discount applies to the amount left after the first. Example: 5 %
                    // of 100.00 − 10.00 = 90.00 gives indTutar2 4.50.
                    switch (detay[i].indType2)
                    {
                        case 0:
                            detay[i].indType2 = 0;
                            detay[i].indYuzde2 = 0;
                            detay[i].indTutar2 = 0;
                            break;
                        case 1:
                            detay[i].indTutar2 = Math.Round((detay[i].tutar - detay[i].indTutar1) * detay[i].indYuzde2 / 100, 2);
                            break;
                        case 2:
                            detay[i].indYuzde2 = (detay[i].tutar - detay[i].indTutar1) != 0 ? detay[i].indTutar2 * 100 / (detay[i].tutar - detay[i].indTutar1) : 0;
                            break;
                    }
                    toplamMiktar = toplamMiktar + detay[i].miktar;
                    toplamTutar = toplamTutar + detay[i].tutar;
                    toplamIndirim = toplamIndirim + detay[i].indTutar1 + detay[i].indTutar2;
                }
                // The header discount is based on gross minus line discounts. Example: 100.00 −
                // 14.50 = 85.50, and at 10 % altIndTutar is 8.55. Mode 2 guards against a zero
                // base by setting the percentage to 0.
                switch (altIndType)
                {
                    case 0:
                        altIndYuzde = 0;
                        altIndTutar = 0;
                        break;
                    case 1:
                        altIndTutar = Math.Round((toplamTutar - toplamIndirim) * altIndYuzde / 100, 2);
                        break;
                    case 2:
                        altIndYuzde = (toplamTutar - toplamIndirim) != 0 ? altIndTutar * 100 / (toplamTutar - toplamIndirim) : 0;
                        break;
                }

                // This needs a second pass, because each line's share depends on the final
                // altIndYuzde, which is known only after all lines are summed.
                for (l = 0; l < detay.Count; l++)
                {

                    // Line net after both discounts, minus its rounded share of the header
                    // discount. Example: 85.50 − round(85.50 × 10 / 100, 2) = 85.50 − 8.55 =
                    // 76.95.
                    detay[l].toplam = detay[l].tutar - detay[l].indTutar1 - detay[l].indTutar2
                        - Math.Round((detay[l].tutar - detay[l].indTutar1 - detay[l].indTutar2) * altIndYuzde / 100, 2);
                    // kdv is taken on the fully discounted line amount. Example: 76.95 × 18 / 100
                    // = 13.851, rounded to 13.85. toplamKdv sums these rounded line values.
                    detay[l].kdvTutar = Math.Round((detay[l].toplam) * (detay[l].kdv / 100), 2);

                    toplamKdv = toplamKdv + detay[l].kdvTutar;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Returns a newly constructed clsSiparis, or null if construction throws.
        /// </summary>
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
        #endregion

        /// <summary>
        /// One line of the document. All fields except toplam are auto-properties and raise nothing
        /// when set.
        /// </summary>
        public class clsDetay : BusinessObjectBase
        {
            #region Values
            double _toplam = 0;

            #endregion

            #region Properties
            /// <summary>
            /// Announces the listed fields so bound views refresh after direct edits. The discount
            /// fields, kdvTutar and the unit-conversion fields are not announced here.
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
                OnPropertyChanged("kdv");
                OnPropertyChanged("kdvString");

            }
            public int stokID { get; set; }
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public short incvat { get; set; }
            /// <summary>
            /// Empty when the price is zero. Otherwise the price is formatted with two decimals in
            /// the current culture, followed by " Dahil" when incvat is 1 and " Hariç" otherwise.
            /// Example: 118 with incvat 1 gives "118.00 Dahil" under a culture that uses a dot as
            /// decimal separator.
            /// </summary>
            public string fiyatString
            {
                get
                {
                    if (birimFiyat == 0)
                        return "";

                    return birimFiyat.ToString("n2") + (incvat == 1 ? " Dahil" : " Hariç");
                }
            }
            public string barkod { get; set; }
            public double tutar { get; set; }
            public int indType1 { get; set; }
            public double indYuzde1 { get; set; }
            public double indTutar1 { get; set; }
            public int indType2 { get; set; }
            public double indYuzde2 { get; set; }
            public double indTutar2 { get; set; }
            public double kdv { get; set; }
            /// <summary>
            /// Also empty when the price is zero, even if a kdv rate is set. Otherwise it gives a
            /// rate such as 18 as "% 18".
            /// </summary>
            public string kdvString 
            { 
                get
                {
                    if (birimFiyat == 0)
                        return "";
                        
                    return "% " + kdv.ToString("n0").ToString();
                }
            }
            public double kdvTutar { get; set; }
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            public short DIVUNIT { get; set; }


            /// <summary>
            /// The only line property that announces its own change. TotalCal sets it in the second
            /// pass.
            /// </summary>
            public double toplam { get { return _toplam; } set { _toplam = value; OnPropertyChanged("toplam"); } }
            #endregion

        }
    }
}
