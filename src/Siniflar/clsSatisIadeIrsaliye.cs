/*
 * Models a return delivery whose lines each carry two chained discounts plus one document-level
 * discount. Each discount works by its type code: 0 clears it, 1 derives the amount from the
 * percentage, and 2 derives the percentage from the amount. TotalCal applies the second line
 * discount to what is left after the first. It applies the document discount to the total after
 * line discounts, spreads it over the lines by percentage, then computes VAT per line. Net and
 * GenelIndirim read the stored totals, so TotalCal must run after any edit.
 */
using System;
using System.ComponentModel;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsSatisIadeIrsaliye : BaseClass
    {
        public int SourceIndex { get; set; }
        public bool iade { get; set; }
        public int OrficheRef { get; set; }

        double _toplamMiktar;
        public double toplamMiktar
        {
            get { return _toplamMiktar; }
            set
            {
                _toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
        }
        double _toplamTutar;
        public double toplamTutar
        {
            get { return _toplamTutar; }
            set { _toplamTutar = value; OnPropertyChanged("toplamTutar"); OnPropertyChanged("Net"); }
        }

        double _toplamIndirim;
        public double toplamIndirim
        {
            get { return _toplamIndirim; }
            set { _toplamIndirim = value; OnPropertyChanged("toplamIndirim"); OnPropertyChanged("GenelIndirim"); OnPropertyChanged("Net"); }
        }
        double _toplamKdv;
        public double toplamKdv
        {
            get { return _toplamKdv; }
            set { _toplamKdv = value; OnPropertyChanged("toplamKdv"); OnPropertyChanged("Net"); }
        }
        /// <summary>
        /// Adds the document discount to the line discounts, while toplamIndirim holds line
        /// discounts only.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim + altIndTutar; }
        }
        /// <summary>
        /// Worked example: a line of 1000 at 10% then 5% loses 100 and 45, and a 10% document
        /// discount takes 85.50 of the remaining 855. The line total is 769.50, and at 18% VAT that
        /// adds 138.51, so Net = 1000 - 145 - 85.50 + 138.51 = 908.01.
        /// </summary>
        public double Net
        {
            get { return (toplamTutar - toplamIndirim - altIndTutar + toplamKdv); }
        }

        public int SalesmanRef = 0;

        /// <summary>
        /// TotalCal reads 0 as no discount, 1 as percentage-driven and 2 as amount-driven; any
        /// other value leaves altIndYuzde and altIndTutar as they were set.
        /// </summary>
        public int altIndType { get; set; }
        public double altIndYuzde { get; set; }

        double _altIndTutar;
        public double altIndTutar
        {
            get { return _altIndTutar; }
            // Also raises GenelIndirim and Net, which both read this value.
            set { _altIndTutar = value; OnPropertyChanged("altIndTutar"); OnPropertyChanged("GenelIndirim"); OnPropertyChanged("Net"); }
        }
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        public int ClientRef { get; set; }
        string _ClientCode;
        public string ClientCode
        {
            get { return _ClientCode; }
            set { _ClientCode = value; OnPropertyChanged("ClientCode"); }
        }
        string _ClientName;
        public string ClientName
        {
            get { return _ClientName; }
            set { _ClientName = value; OnPropertyChanged("ClientName"); }
        }
        double _ClientBalance;
        public double ClientBalance
        {
            get { return _ClientBalance; }
            set { _ClientBalance = value; OnPropertyChanged("ClientBalance"); }
        }

        public int ProjectRef { get; set; }
        string _ProjectCode;
        public string ProjectCode
        {
            get { return _ProjectCode; }
            set { _ProjectCode = value; OnPropertyChanged("ProjectCode"); }
        }
        string _ProjectName;
        public string ProjectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; OnPropertyChanged("ProjectName"); }
        }

        string _DoCode = "";
        public string DoCode
        {
            get { return _DoCode; }
            set { _DoCode = value; OnPropertyChanged("DoCode"); }
        }

        DateTime _tarih = DateTime.Now;
        public DateTime tarih
        {
            get { return _tarih; }
            set { _tarih = value; OnPropertyChanged("tarih"); }
        }
        public DateTime createTarih;
        /// <summary>
        /// Recomputes everything from the lines; the document discount step needs the finished line
        /// sums. Any exception is caught and ignored, leaving the totals partly updated.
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
                    // Rounded to 2 decimals before any discount is taken from it.
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount, 2);

                    // Type 0 clears both percentage and amount; a value other than 0, 1 or 2
                    // matches no case and leaves both as they were set.
                    switch (detay[i].indType1)
                    {
                        case 0:
                            detay[i].indType1 = 0;
                            detay[i].indYuzde1 = 0;
                            detay[i].indTutar1 = 0;
                            break;
                        // For example, 10% of 1000 gives an indTutar1 of 100.00.
                        case 1: detay[i].indTutar1 = Math.Round(detay[i].tutar * detay[i].indYuzde1 / 100, 2);
                            break;
                        // A zero line amount gives a percentage of 0.
                        case 2: detay[i].indYuzde1 = detay[i].tutar != 0 ? detay[i].indTutar1 * 100 / detay[i].tutar : 0;
                            break;
                    }
                    // The second discount's base is the amount left after the first, so 5% after
                    // the 100 above is taken from 900 and gives 45.
                    switch (detay[i].indType2)
                    {
                        case 0:
                            detay[i].indType2 = 0;
                            detay[i].indYuzde2 = 0;
                            detay[i].indTutar2 = 0;
                            break;
                        case 1: detay[i].indTutar2 = Math.Round((detay[i].tutar - detay[i].indTutar1) * detay[i].indYuzde2 / 100, 2);
                            break;
                        // The percentage is recovered from the amount over the remaining base; a
                        // zero base gives 0.
                        case 2: detay[i].indYuzde2 = (detay[i].tutar - detay[i].indTutar1) != 0 ? detay[i].indTutar2 * 100 / (detay[i].tutar - detay[i].indTutar1) : 0;
                            break;
                    }

                    toplamMiktar += detay[i].Amount;
                    toplamTutar += detay[i].tutar;
                    // Only line discounts are summed here; the document discount stays in
                    // altIndTutar.
                    toplamIndirim += detay[i].indTutar1 + detay[i].indTutar2;
                }

                // The document discount's base is the total after both line discounts.
                switch (altIndType)
                {
                    case 0:
                        altIndYuzde = 0;
                        altIndTutar = 0;
                        break;
                    case 1: altIndTutar = Math.Round((toplamTutar - toplamIndirim) * altIndYuzde / 100, 2);
                        break;
                    // The derived percentage is not rounded, and the spread below uses this
                    // percentage, so the amount entered drives each line's share.
                    case 2: altIndYuzde = (toplamTutar - toplamIndirim) != 0 ? altIndTutar * 100 / (toplamTutar - toplamIndirim) : 0;
                        break;
                }

                for (int i = 0; i < detay.Count; i++)
                {
                    // The line's net after its two discounts, less its document discount share,
                    // rounded per line; because of that rounding, the shares can differ from
                    // altIndTutar by cents.
                    detay[i].toplam = detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2 - Math.Round((detay[i].tutar - detay[i].indTutar1 - detay[i].indTutar2) * altIndYuzde / 100, 2);
                    // VAT is taken on the discounted line total, rounded to 2 decimals, and summed
                    // into toplamKdv.
                    detay[i].VatAmnt = Math.Round(detay[i].toplam * detay[i].Vat / 100, 2);
                    toplamKdv += detay[i].VatAmnt;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// A detail line that adds only copy support to baseFicheDetail.
        /// </summary>
        public class clsDetay : baseFicheDetail, ICloneable
        {
            public void PropertyGuncelle()
            {
            }


            object ICloneable.Clone()
            {
                return this.Clone();
            }

            /// <summary>
            /// Builds a new SL list holding the same serial/lot objects as the source. Every other
            /// member is a memberwise copy.
            /// </summary>
            public clsDetay Clone()
            {
                //shallow copy
                clsDetay TheClone = (clsDetay)this.MemberwiseClone();

                //deep copy list obj
                TheClone.SL = new BindingList<baseSerialLot>();
                foreach (baseSerialLot SLitem in this.SL)
                {
                    TheClone.SL.Add(SLitem);
                }

                return TheClone;
            }

        }
    }
}
