/*
 * Holds an order being turned into a dispatch. It has header data (date, document code, client,
 * project, salesman), running totals and a BindingList of clsDetay lines, each with its own
 * serial/lot list. TotalCal recomputes every line amount, two chained line discounts and a footer
 * discount, which it spreads over the lines before computing VAT. It writes the totals through
 * their setters, whose notifications also refresh the derived GenelIndirim and Net. Load only
 * constructs a fresh object with defaults.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsOrderToDispatch : BaseClass
    {
        /// <summary>
        /// A public field that stays DateTime.MinValue until it is set.
        /// </summary>
        public DateTime createTarih;
        public int SourceIndex { get; set; }
        public bool iade { get; set; }

        public int OrficheRef { get; set; }

        /// <summary>
        /// Defaults to the current date and time when the object is constructed, not to midnight.
        /// </summary>
        private DateTime _tarih = DateTime.Now;
        public DateTime tarih
        {
            get { return _tarih; }
            set
            {
                _tarih = value;
                OnPropertyChanged("tarih");
            }
        }

        private string _DoCode = "";
        public string DoCode
        {
            get { return _DoCode; }
            set
            {
                _DoCode = value;
                OnPropertyChanged("DoCode");
            }
        }



        /// <summary>
        /// A public field, so changing it raises no notification.
        /// </summary>
        public int SalesmanRef = 0;

        public int ClientRef { get; set; }

        private string _ClientCode;
        public string ClientCode
        {
            get { return _ClientCode; }
            set
            {
                _ClientCode = value;
                OnPropertyChanged("ClientCode");
            }
        }

        private string _ClientName;

        public string ClientName
        {
            get { return _ClientName; }
            set
            {
                _ClientName = value;
                OnPropertyChanged("ClientName");
            }
        }

        public int ProjectRef { get; set; }

        private string _ProjectCode;
        public string ProjectCode
        {
            get { return _ProjectCode; }
            set
            {
                _ProjectCode = value;
                OnPropertyChanged("ProjectCode");
            }
        }

        private string _ProjectName;

        public string ProjectName
        {
            get { return _ProjectName; }
            set
            {
                _ProjectName = value;
                OnPropertyChanged("ProjectName");
            }
        }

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
        /// Net reads this value, so the setter also raises "Net".
        /// </summary>
        private double _toplamTutar;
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

        /// <summary>
        /// GenelIndirim and Net both read this value, so both are notified as well.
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
                OnPropertyChanged("Net");
            }
        }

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
        /// Line discounts plus the footer discount. This property has no setter and is refreshed
        /// only through the notifications raised by toplamIndirim and altIndTutar.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim + altIndTutar; }
        }


        public double Net
        {
            get { return toplamTutar - toplamIndirim - altIndTutar + toplamKdv; }
        }

        /// <summary>
        /// TotalCal reads this value. 0 clears the footer discount. 1 treats altIndYuzde as input
        /// and computes altIndTutar. 2 treats altIndTutar as input and derives altIndYuzde. Any
        /// other value leaves both unchanged.
        /// </summary>
        public int altIndType { get; set; }
        public double altIndYuzde { get; set; }

        private double _altIndTutar;
        public double altIndTutar
        {
            get { return _altIndTutar; }
            set
            {
                _altIndTutar = value;
                OnPropertyChanged("altIndTutar");
                OnPropertyChanged("GenelIndirim");
                OnPropertyChanged("Net");
            }
        }

        private double _ClientBalance;
        public double ClientBalance
        {
            get { return _ClientBalance; }
            set
            {
                _ClientBalance = value;
                OnPropertyChanged("ClientBalance");
            }
        }

        /// <summary>
        /// A single detail line. Its fields are auto-properties that raise nothing, except toplam.
        /// </summary>
        public class clsDetay : BusinessObjectBase
        {
            private double _toplam;

            /// <summary>
            /// Raises notifications for the listed display properties in one call, so call it after
            /// changing line values. The discount fields, VatAmnt and VariantCode are not in the
            /// list.
            /// </summary>
            public void PropertyGuncelle()
            {
                OnPropertyChanged("ItemRef"); OnPropertyChanged("LineNo");
                OnPropertyChanged("ItemCode"); OnPropertyChanged("ItemName");
                OnPropertyChanged("Amount"); OnPropertyChanged("UnitCode");
                OnPropertyChanged("Price"); OnPropertyChanged("IncVat");
                OnPropertyChanged("PriceString"); OnPropertyChanged("barkod");
                OnPropertyChanged("tutar"); OnPropertyChanged("Vat");
                OnPropertyChanged("VatString");
            }

            public int ItemRef { get; set; }

            public int LineNo { get; set; }

            public string ItemCode { get; set; }

            public string ItemName { get; set; }

            public int VariantRef { get; set; }

            public string VariantCode { get; set; }

            public string VariantName { get; set; }

            public double Amount { get; set; }

            public string UnitCode { get; set; }

            public double Price { get; set; }

            public short IncVat { get; set; }

            /// <summary>
            /// Returns an empty string when Price is 0. Otherwise it returns the price formatted
            /// with two decimals in the current culture, followed by " Dahil" when IncVat is 1 and
            /// " Hariç" for any other value. For example, 1234.5 with IncVat 1 gives "1,234.50
            /// Dahil" under en-US.
            /// </summary>
            public string PriceString
            {
                get { if (Price == 0) return ""; else return Price.ToString("n2") + (IncVat==1 ? " Dahil" : " Hariç"); }
            }

            public string barkod { get; set; }

            public double tutar { get; set; }
            public int indType1 { get; set; }
            public double indYuzde1 { get; set; }
            public double indTutar1 { get; set; }
            public int indType2 { get; set; }
            public double indYuzde2 { get; set; }
            public double indTutar2 { get; set; }
            public double Vat { get; set; }
            /// <summary>
            /// Blank when Price is 0, whatever Vat holds. Otherwise a Vat of 20 gives "% 20".
            /// </summary>
            public string VatString
            {
                get { if (Price == 0) return ""; else return "% " + Vat.ToString("n0"); }
            }

            public double VatAmnt { get; set; }
            public double Conv1 { get; set; }
            public double Conv2 { get; set; }
            public double Usref { get; set; }
            public double Uomref { get; set; }
            public short DivUnit { get; set; }

            public double toplam
            {
                get { return _toplam; }
                set
                {
                    _toplam = value;
                    OnPropertyChanged("toplam");
                }
            }

            public BindingList<baseSerialLot> SL = new BindingList<baseSerialLot>();

        }

        /// <summary>
        /// TotalCal walks this list by index. Being a BindingList, it lets bound grids see added
        /// and removed lines.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        /// <summary>
        /// Runs in two passes over detay. The first pass sets each line's net amount and discounts
        /// and sums them. The footer discount needs those sums, and the second pass needs the final
        /// footer percentage, which is why the passes are separate. Any exception is swallowed,
        /// which can leave the totals partly updated.
        /// </summary>
        public void TotalCal()
        {
            try
            {
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;

                for (int i = 0; i < detay.Count; i++)
                {
                    // When IncVat is 1, VAT is stripped by multiplying by 100/(100+Vat). For
                    // example, Price 118 × Amount 2 with Vat 18 gives 236 × 100/118 = 200.
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount * (detay[i].IncVat == 1 ? 100 / (100 + detay[i].Vat) : 1), 2);
                    // indType1 0 clears the discount. 1 computes the amount from the percentage. 2
                    // derives the percentage from the amount. Any other value leaves both
                    // unchanged.
                    if (detay[i].indType1 == 0)
                    {
                        detay[i].indType1 = 0;
                        detay[i].indYuzde1 = 0;
                        detay[i].indTutar1 = 0; 
                    }
                    else if (detay[i].indType1 == 1)
                    {
                        // For example, a tutar of 200 with indYuzde1 10 gives 20.
                        detay[i].indTutar1 = Math.Round(detay[i].tutar * detay[i].indYuzde1 / 100, 2);
                    }
                    else if (detay[i].indType1 == 2)
                    {
                        // A zero line total gives a percentage of 0.
                        detay[i].indYuzde1 = detay[i].tutar != 0 ? detay[i].indTutar1 * 100 / detay[i].tutar : 0;
                    }
                    
                    if (detay[i].indType2 == 0)
                    {
                        detay[i].indType2 = 0;
                        detay[i].indYuzde2 = 0;
                        detay[i].indTutar2 = 0; 
                    }
                    else if (detay[i].indType2 == 1)
                    {
                        // The second discount applies to the amount left after the first. For
                        // example, (200 − 20) × 5 / 100 = 9.
                        detay[i].indTutar2 = Math.Round((detay[i].tutar - detay[i].indTutar1) * detay[i].indYuzde2 / 100, 2);
                    }
                    else if (detay[i].indType2 == 2)
                    {
                        // The derived percentage uses the same post-first-discount base and is not
                        // rounded. A zero base gives 0.
                        detay[i].indYuzde2 = (detay[i].tutar - detay[i].indTutar1) != 0 ? detay[i].indTutar2 * 100 / (detay[i].tutar - detay[i].indTutar1) : 0;
                    }
                    toplamMiktar += detay[i].Amount;
                    toplamTutar += detay[i].tutar;
                    toplamIndirim += detay[i].indTutar1 + detay[i].indTutar2;
                }

                // The footer discount is based on the line totals after both line discounts.
                if (altIndType == 0)
                {
                    altIndYuzde = 0;
                    altIndTutar = 0;
                }
                else if (altIndType == 1)
                {
                    // For example, (200 − 29) × 10 / 100 = 17.1.
                    altIndTutar = Math.Round((toplamTutar - toplamIndirim) * altIndYuzde / 100, 2);
                }
                else if (altIndType == 2)
                {
                    altIndYuzde = (toplamTutar - toplamIndirim) != 0 ? (altIndTutar * 100) / (toplamTutar - toplamIndirim) : 0;
                }

                for (int i = 0; i < detay.Count; i++)
                {
                    // Takes the line net after both discounts, then subtracts the footer
                    // percentage of it, rounded to cents. For example, 200 − 20 − 9 = 171, and 171
                    // − 17.1 = 153.9. Because each share is rounded separately, the shares can
                    // differ from altIndTutar by cents.
                    detay[i].toplam = detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2 - Math.Round((detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2) * altIndYuzde / 100, 2);
                    // VAT is charged on the discounted line. For example, 153.9 × 18 / 100 =
                    // 27.702, which rounds to 27.70.
                    detay[i].VatAmnt = Math.Round(detay[i].toplam * detay[i].Vat / 100, 2);
                    // Each addition goes through the setter and raises Net. With the example
                    // values, Net = 200 − 29 − 17.1 + 27.7 = 181.6.
                    toplamKdv += detay[i].VatAmnt;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns a newly constructed object holding only its defaults. If construction throws, it
        /// returns null, so callers must check for null.
        /// </summary>
        public static clsOrderToDispatch Load(int ID)
        {
            try
            {
                return new clsOrderToDispatch();
            }
            catch
            {
                return null;
            }
        }
    }
}
