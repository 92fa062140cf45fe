/*
 * Holds a purchase order built from a demand: header fields, the lines in detay, and totals that
 * TotalCal works out from those lines. Most header setters raise a change notice through
 * OnPropertyChanged. The total setters also raise notices for GenelIndirim and Net, which are
 * computed on each read and not stored. TotalCal works in two passes: the first rebuilds each
 * line's amount and its two chained discounts and sums the header totals, and the second spreads
 * the document discount over the lines and adds up VAT. After lines, discount types or rates
 * change, TotalCal must be called again for the totals to match.
 */
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsDemandToPurchaseOrder : BaseClass
    {
        public DateTime createTarih;

        /// <summary>
        /// Every new instance, including the one Load returns, starts with fisNo set to "~" until a
        /// caller replaces it.
        /// </summary>
        public clsDemandToPurchaseOrder()
            : base()
        {
            this.fisNo = "~";
        }

        /// <summary>
        /// Defaults to the moment the instance is built, not to a date supplied by a caller.
        /// </summary>
        private DateTime _tarih = DateTime.Now;

        public string LogoTamFirma { get; set; }

        public string LogoTamDonem { get; set; }

        public int DemandRef { get; set; }

        public int OrficheRef { get; set; }

        public int SourceIndex { get; set; }

        public string fisNo { get; set; }
        public DateTime tarih
        {
            get { return _tarih; }
            set { _tarih = value; OnPropertyChanged("tarih"); }
        }

        private string _DoCode = "";
        public string DoCode
        {
            get { return _DoCode; }
            set { _DoCode = value; OnPropertyChanged("DoCode"); }
        }

        private string _SpeCode = "";
        public string SpeCode
        {
            get { return _SpeCode; }
            set { _SpeCode = value; OnPropertyChanged("SpeCode"); }
        }

        public int ClientRef { get; set; }

        private string _ClientCode;
        public string ClientCode
        {
            get { return _ClientCode; }
            set { _ClientCode = value; OnPropertyChanged("ClientCode"); }
        }

        private string _ClientName;
        public string ClientName
        {
            get { return _ClientName; }
            set { _ClientName = value; OnPropertyChanged("ClientName"); }
        }

        public int ProjectRef { get; set; }

        private string _ProjectCode;
        public string ProjectCode
        {
            get { return _ProjectCode; }
            set { _ProjectCode = value; OnPropertyChanged("ProjectCode"); }
        }

        private string _ProjectName;
        public string ProjectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; OnPropertyChanged("ProjectName"); }
        }

        /// <summary>
        /// A public field, unlike the neighbouring properties, so assigning it raises no change
        /// notice.
        /// </summary>
        public int SalesmanRef = 0;

        public string CyphCode { get; set; }

        public string sevkAddressCode { get; set; }

        public string sevkCode { get; set; }

        public int PayPlanRef { get; set; }

        public String cargoCode { get; set; }

        public string ticariIslemGrupKodu { get; set; }

        public string tasiyiciKodu { get; set; }


        private String _geolocation = "";
        public String geolocation
        {
            get { return _geolocation; }
            set { _geolocation = value; OnPropertyChanged("geolocation"); }
        }

        private int _connectionId = 0;
        public int connectionId
        {
            get { return _connectionId; }
            set { _connectionId = value; OnPropertyChanged("connectionId"); }
        }

        private bool _LocationEnabled = false;
        public bool LocationEnabled
        {
            get { return _LocationEnabled; }
            set { _LocationEnabled = value; OnPropertyChanged("LocationEnabled"); }
        }

        private double _ClientBalance;
        public double ClientBalance
        {
            get { return _ClientBalance; }
            set { _ClientBalance = value; OnPropertyChanged("ClientBalance"); }
        }

        public int altIndType { get; set; }

        public double altIndYuzde { get; set; }

        /// <summary>
        /// Also notifies GenelIndirim and Net, because both are computed from this value on every
        /// read.
        /// </summary>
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

        /// <summary>
        /// Raises only its own notice, since neither Net nor GenelIndirim uses the quantity.
        /// </summary>
        private double _toplamMiktar;
        public double toplamMiktar
        {
            get { return _toplamMiktar; }
            set { _toplamMiktar = value; OnPropertyChanged("toplamMiktar"); }
        }

        /// <summary>
        /// Notifies Net but not GenelIndirim, which does not depend on the gross amount.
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
        /// Line discounts plus the document discount; for example, 145 from the lines plus 85.5 at
        /// document level gives 230.5.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim + altIndTutar; }
        }

        /// <summary>
        /// Gross minus line discounts minus document discount plus VAT; with 1000, 145, 85.5 and
        /// 138.51 this gives 908.01.
        /// </summary>
        public double Net
        {
            get { return this.toplamTutar - this.toplamIndirim - this.altIndTutar + this.toplamKdv; }
        }

        public string ekAciklama1 { get; set; }

        public string ekAciklama2 { get; set; }

        public string ekAciklama3 { get; set; }

        public string ekAciklama4 { get; set; }

        public string ekAciklama5 { get; set; }

        public string ekAciklama6 { get; set; }

        public string ekAciklama7 { get; set; }

        public string ekAciklama8 { get; set; }

        public string ekAciklama9 { get; set; }

        public string ekAciklama10 { get; set; }

        /// <summary>
        /// TotalCal reads and overwrites the amount, discount, toplam and kdvTutar values of these
        /// lines in place.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        /// <summary>
        /// The ID is not used; the call returns a new, empty order with the constructor's defaults.
        /// </summary>
        public static clsDemandToPurchaseOrder Load(int ID)
        {
            try
            {
                return new clsDemandToPurchaseOrder();
            }
            catch
            {
                return null;
            }
        }

        public void TotalCal()
        {
            try
            {
                // The totals are reset first because both loops add to them with +=, and each
                // assignment raises change notices.
                this.toplamMiktar = 0;
                this.toplamTutar = 0;
                this.toplamIndirim = 0;
                this.toplamKdv = 0;

                // Each line's tutar is rebuilt from Price × Amount, net of VAT when IncVat is 1,
                // and rounded to 2 decimals before its discounts are applied.
                for (int i = 0; i < this.detay.Count; i++)
                {
                    // With Price 118, Amount 10, IncVat 1 and Vat 18, this is 1180 × 100/118 =
                    // 1000.00; with IncVat 0 it would stay 1180.00.
                    this.detay[i].tutar = Math.Round(this.detay[i].Price * this.detay[i].Amount * (this.detay[i].IncVat == 1 ? 100 / (100 + this.detay[i].Vat) : 1), 2);

                    // A type value with no matching case leaves indYuzde1 and indTutar1 as they
                    // are, and indTutar1 is still added to toplamIndirim below.
                    switch (this.detay[i].indType1)
                    {
                        case 0:
                            this.detay[i].indType1 = 0;
                            this.detay[i].indYuzde1 = 0;
                            this.detay[i].indTutar1 = 0;
                            break;
                        case 1:
                            this.detay[i].indTutar1 = Math.Round(this.detay[i].tutar * this.detay[i].indYuzde1 / 100, 2);
                            break;
                        case 2:
                            // A zero tutar gives a percent of 0.
                            this.detay[i].indYuzde1 = this.detay[i].tutar != 0 ? this.detay[i].indTutar1 * 100 / this.detay[i].tutar : 0;
                            break;
                    }

                    switch (this.detay[i].indType2)
                    {
                        case 0:
                            this.detay[i].indType2 = 0;
                            this.detay[i].indYuzde2 = 0;
                            this.detay[i].indTutar2 = 0;
                            break;
                        // The second discount applies to what is left after the first; 5% of 1000
                        // − 100 gives 45.
                        case 1:
                            this.detay[i].indTutar2 = Math.Round((this.detay[i].tutar - this.detay[i].indTutar1) * this.detay[i].indYuzde2 / 100, 2);
                            break;
                        case 2:
                            // Likewise 0 when the first discount uses up the whole line.
                            this.detay[i].indYuzde2 = (this.detay[i].tutar - this.detay[i].indTutar1) != 0 ? this.detay[i].indTutar2 * 100 / (this.detay[i].tutar - this.detay[i].indTutar1) : 0;
                            break;
                    }

                    this.toplamMiktar += this.detay[i].Amount;
                    this.toplamTutar += this.detay[i].tutar;
                    this.toplamIndirim += this.detay[i].indTutar1 + this.detay[i].indTutar2;
                }

                // The document discount is worked out on the summed lines after their own
                // discounts, so it must come after the first loop. With 1000 − 145 = 855 and 10%,
                // altIndTutar is 85.5.
                switch (this.altIndType)
                {
                    case 0:
                        this.altIndYuzde = 0;
                        this.altIndTutar = 0;
                        break;
                    case 1:
                        this.altIndTutar = Math.Round((this.toplamTutar - this.toplamIndirim) * this.altIndYuzde / 100, 2);
                        break;
                    // A given altIndTutar of 85.5 on 855 gives altIndYuzde 10, which the second
                    // loop then uses to split it across the lines.
                    case 2:
                        this.altIndYuzde = (this.toplamTutar - this.toplamIndirim) != 0 ? this.altIndTutar * 100 / (this.toplamTutar - this.toplamIndirim) : 0;
                        break;
                }

                // This pass needs the final altIndYuzde, so it cannot be merged into the first
                // loop.
                for (int i = 0; i < this.detay.Count; i++)
                {
                    // Each line's share of the document discount is rounded on its own, so the
                    // shares need not add up exactly to altIndTutar. For the example line: 1000 −
                    // 100 − 45 − 85.5 = 769.5.
                    this.detay[i].toplam = this.detay[i].tutar - this.detay[i].indTutar1 - this.detay[i].indTutar2 - Math.Round((this.detay[i].tutar - this.detay[i].indTutar1 - this.detay[i].indTutar2) * this.altIndYuzde / 100, 2);
                    // VAT is taken on the fully discounted line amount; 769.5 × 18% = 138.51.
                    this.detay[i].kdvTutar = Math.Round(this.detay[i].toplam * this.detay[i].Vat / 100, 2);
                    this.toplamKdv += this.detay[i].kdvTutar;
                }
            }
            catch { }
        }

        /// <summary>
        /// One order line. Only toplam raises a change notice, so the other values TotalCal writes
        /// here do not notify bound views.
        /// </summary>
        public class clsDetay : AdminLogoObjectService.General.BusinessObjectBase
        {

            /// <summary>
            /// Backing field for IncVat. At 0 the Price is taken as excluding VAT; only the value 1
            /// makes TotalCal strip VAT from it.
            /// </summary>
            short _IncVat = 0;
            public short LineType { get; set; }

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

            public double PrPrice { get; set; }

            public string PrCurr { get; set; }

            public int PrCurrType { get; set; }

            public string PrSymbol { get; set; }

            public double PrRate { get; set; }

            public string TrCurr { get; set; }

            public int TrCurrType { get; set; }

            public string TrSymbol { get; set; }

            public double TrRate { get; set; }

            public int PriceRef { get; set; }

            /// <summary>
            /// Recomputed by TotalCal from Price, Amount, IncVat and Vat, so a value set directly
            /// lasts only until the next call.
            /// </summary>
            public double tutar { get; set; }

            /// <summary>
            /// 0 clears the discount, 1 takes indYuzde1 as given and computes indTutar1, and 2
            /// takes indTutar1 as given and computes indYuzde1. indType2 and altIndType follow the
            /// same scheme.
            /// </summary>
            public int indType1 { get; set; }

            public double indYuzde1 { get; set; }

            public double indTutar1 { get; set; }

            public int indType2 { get; set; }

            public double indYuzde2 { get; set; }

            public double indTutar2 { get; set; }

            /// <summary>
            /// A percentage such as 18. It is used both to strip VAT from inclusive prices and to
            /// compute kdvTutar.
            /// </summary>
            public double Vat { get; set; }

            public double kdvTutar { get; set; }

            private double _toplam;
            /// <summary>
            /// The line amount after both line discounts and its share of the document discount,
            /// before VAT.
            /// </summary>
            public double toplam
            {
                get { return _toplam; }
                set { _toplam = value; OnPropertyChanged("toplam"); }
            }
            
            public short IncVat { get { return _IncVat; } set { _IncVat = value; } }
            
            public double Conv1 { get; set; }

            public double Conv2 { get; set; }

            public double Usref { get; set; }

            public double Uomref { get; set; }

            public short DivUnit { get; set; }

            public short DoReserve { get; set; }

            public double ReserveAmount { get; set; }

            /// <summary>
            /// Nullable, so a line can carry no reservation date.
            /// </summary>
            public DateTime? ReserveDate { get; set; }

            public int OrfLineRef { get; set; }

            public int DemandLineRef { get; set; }

            public double DemandPeggedAmount { get; set; }

            /// <summary>
            /// Nullable, so a line can be left without a due date.
            /// </summary>
            public DateTime? DueDate { get; set; }
        }
    }
}
