/*
 * Holds a document header and its lines, together with the discount and totals arithmetic. Most
 * header fields are properties that raise OnPropertyChanged for data binding. Lines (clsDetay)
 * live in detay and document-level discounts in genelIndirim, and each line carries its own
 * indirim list of clsIndirim entries. TotalCal has to be called after prices, amounts or discount
 * amounts change. It recomputes line values, cascades discount bases, spreads the general
 * discounts over the lines and sums VAT, while Net and GenelIndirim are derived on read. Lines
 * also track sipMiktar, karMiktar and kalanMiktar for the two check properties.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml.Serialization;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    #region toplama fisi	


    public class clsToplamaFisi : BaseClass
    {
        public int OrficheRef { get; set; }
        public int toplamaFisiID { get; set; }
        public int toplamaEmriID { get; set; }
        public int SourceIndex { get; set; }
        public int DestIndex { get; set; }
        private string _depoAdi;
        public string depoAdi
        {
            get { return _depoAdi; }
            set
            {
                _depoAdi = value;
                OnPropertyChanged("depoAdi");
            }
        }
        private string _fisNo;

        public string fisNo
        {
            get { return _fisNo; }
            set
            {
                _fisNo = value;
                OnPropertyChanged("fisNo");
            }
        }
        /// <summary>
        /// tarih and fisTarih default to the time the object is constructed.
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
        private DateTime _fisTarih = DateTime.Now;
        public DateTime fisTarih
        {
            get { return _fisTarih; }
            set
            {
                _fisTarih = value;
                OnPropertyChanged("fisTarih");
            }
        }
        /// <summary>
        /// Plain public field that stays DateTime.MinValue until assigned and raises no change
        /// notification.
        /// </summary>
        public DateTime createTarih;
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
        private string _SpeCode;
        public string SpeCode
        {
            get { return _SpeCode; }
            set
            {
                _SpeCode = value;
                OnPropertyChanged("SpeCode");
            }
        }
        /// <summary>
        /// Plain field initialized to 0, with no change notification, unlike the code and name
        /// properties around it.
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
        private string _ShipCode;
        public string ShipCode
        {
            get { return _ShipCode; }
            set
            {
                _ShipCode = value;
                OnPropertyChanged("ShipCode");
            }
        }
        private string _ShipName;
        public string ShipName
        {
            get { return _ShipName; }
            set
            {
                _ShipName = value;
                OnPropertyChanged("ShipName");
            }
        }
        private string _ShipAdrCode;
        public string ShipAdrCode
        {
            get { return _ShipAdrCode; }
            set
            {
                _ShipAdrCode = value;
                OnPropertyChanged("ShipAdrCode");
            }
        }
        private string _ShipAdrName;
        public string ShipAdrName
        {
            get { return _ShipAdrName; }
            set
            {
                _ShipAdrName = value;
                OnPropertyChanged("ShipAdrName");
            }
        }
        private string _TradingGrp;
        public string TradingGrp
        {
            get { return _TradingGrp; }
            set
            {
                _TradingGrp = value;
                OnPropertyChanged("TradingGrp");
            }
        }
        private string _DocTrakingNr;
        public string DocTrakingNr
        {
            get { return _DocTrakingNr; }
            set
            {
                _DocTrakingNr = value;
                OnPropertyChanged("DocTrakingNr");
            }
        }
        private string _ShipmentType;
        public string ShipmentType
        {
            get { return _ShipmentType; }
            set
            {
                _ShipmentType = value;
                OnPropertyChanged("ShipmentType");
            }
        }
        private string _ShippingAgent;
        public string ShippingAgent
        {
            get { return _ShippingAgent; }
            set
            {
                _ShippingAgent = value;
                OnPropertyChanged("ShippingAgent");
            }
        }
        private string _PaymentCode;
        public string PaymentCode
        {
            get { return _PaymentCode; }
            set
            {
                _PaymentCode = value;
                OnPropertyChanged("PaymentCode");
            }
        }
        private string _PaymentName;
        public string PaymentName
        {
            get { return _PaymentName; }
            set
            {
                _PaymentName = value;
                OnPropertyChanged("PaymentName");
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
        private string _plasiyerKod;
        public string plasiyerKod
        {
            get { return _plasiyerKod; }
            set
            {
                _plasiyerKod = value;
                OnPropertyChanged("plasiyerKod");
            }
        }
        private string _plasiyerAdi;
        public string plasiyerAdi
        {
            get { return _plasiyerAdi; }
            set
            {
                _plasiyerAdi = value;
                OnPropertyChanged("plasiyerAdi");
            }
        }
        /// <summary>
        /// Defaults: genelPara starts at 1, while satirPara, islemDovizKodu and islemDovizKuru
        /// start at 0; the setters store any value without checks.
        /// </summary>
        private short _genelPara = 1;
        public short genelPara
        {
            get { return _genelPara; }
            set
            {
                _genelPara = value;
                OnPropertyChanged("genelPara");
            }
        }
        private short _satirPara = 0;
        public short satirPara
        {
            get { return _satirPara; }
            set
            {
                _satirPara = value;
                OnPropertyChanged("satirPara");
            }
        }
        private short _islemDovizKodu = 0;
        public short islemDovizKodu
        {
            get { return _islemDovizKodu; }
            set
            {
                _islemDovizKodu = value;
                OnPropertyChanged("islemDovizKodu");
            }
        }
        private double _islemDovizKuru = 0;
        public double islemDovizKuru
        {
            get { return _islemDovizKuru; }
            set
            {
                _islemDovizKuru = value;
                OnPropertyChanged("islemDovizKuru");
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

        private double _toplamTutar;
        public double toplamTutar
        {
            get { return _toplamTutar; }
            set
            {
                // Also raises Net, because Net is computed from this value on every read.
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
                // Raises GenelIndirim and Net too, since both read this stored value.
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
        /// Returns the same stored value as toplamIndirim, which after TotalCal includes both line
        /// discounts and general discounts.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim; }
        }
        /// <summary>
        /// Computed on each read with no backing field; with toplamTutar 30, toplamIndirim 9.3 and
        /// toplamKdv 3.73 it yields 24.43.
        /// </summary>
        public double Net
        {
            get { return toplamTutar - toplamIndirim + toplamKdv; }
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
        /// Recomputes every total from scratch in three passes: line values with chained line
        /// discounts, then chained general discounts, then each line's share of the general
        /// discount plus its VAT. Example: Price 10 and Amount 3 give tutar 30, and line discounts
        /// of 5 and 2 get bases 30 and 25, so mal is 23. A general discount of 2.3 then gives
        /// orantili 0.1 and toplam 20.7, and at Vat 18 it gives VatAmnt 3.73.
        /// </summary>
        public void TotalCal()
        {
            double matrah = 0;
            // An exception anywhere inside is caught and discarded, so the totals keep whatever
            // had been accumulated before it.
            try
            {
                // Resetting first means repeated calls on unchanged lines give the same totals,
                // and each reset raises its notifications.
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;
                for (int i = 0; i < detay.Count; i++)
                {
                    // The line value is rounded to two decimals before any discount uses it as a
                    // base.
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount, 2);

                    matrah = detay[i].tutar;
                    for (int j = 0; j < detay[i].indirim.Count; j++)
                    {
                        // Each discount's base is what remains after the preceding discounts, and
                        // sira is renumbered from 1 in list order. Reordering therefore changes
                        // the bases but not the summed discount; tutar is used as already set and
                        // yuzde is not read.
                        detay[i].indirim[j].matrah = matrah;
                        detay[i].indirim[j].sira = j + 1;
                        matrah -= detay[i].indirim[j].tutar;
                        toplamIndirim += detay[i].indirim[j].tutar;
                    }
                    toplamMiktar += detay[i].Amount;
                    toplamTutar += detay[i].tutar;
                }
                // mal is the value after line discounts only; it is taken before the general
                // discounts are added into toplamIndirim.
                double mal = toplamTutar - toplamIndirim;
                matrah = mal;
                for (int j = 0; j < genelIndirim.Count; j++)
                {
                    // General discounts cascade the same way, starting from mal: with discounts 2
                    // and 1 on mal 23, their bases are 23 and 21.
                    genelIndirim[j].matrah = matrah;
                    genelIndirim[j].sira = j + 1;
                    matrah -= genelIndirim[j].tutar;
                    toplamIndirim += genelIndirim[j].tutar;
                }
                // Raised by name so bound views refresh this computed property, which has no
                // setter of its own.
                OnPropertyChanged("genelIndirimToplami");
                // Ratio of general discount to discounted value, for example 2.3 / 23 = 0.1; a
                // zero mal yields 0 instead of dividing by zero.
                double orantili = mal != 0 ? genelIndirimToplami / mal : 0;
                for (int i = 0; i < detay.Count; i++)
                {
                    // Each line's share of the general discount is rounded separately, so the
                    // shares can sum to a few cents more or less than genelIndirimToplami.
                    detay[i].toplam = detay[i].tutar - detay[i].indirimToplami - Math.Round((detay[i].tutar - detay[i].indirimToplami) * orantili, 2);
                    // Vat is treated as a percentage of the line's net total, and the result is
                    // rounded per line before being added to toplamKdv.
                    detay[i].VatAmnt = Math.Round(detay[i].toplam * detay[i].Vat / 100, 2);
                    toplamKdv += detay[i].VatAmnt;
                }
            }
            catch { }
        }
        /// <summary>
        /// True as soon as any line has a positive Amount; false for an empty list or when no
        /// amount is above zero.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                {
                    if (detay[i].Amount > 0)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True when any line's kalanMiktar is above zero, meaning sipMiktar is not covered by
        /// karMiktar plus Amount; false for an empty list.
        /// </summary>
        public bool EksikOkutmaVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                {
                    if (detay[i].kalanMiktar > 0)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Sums only the genelIndirim amounts, recomputed on each read, so unlike GenelIndirim it
        /// excludes line discounts.
        /// </summary>
        public double genelIndirimToplami
        {
            get
            {
                double indirimToplam = 0;
                for (int i = 0; i < genelIndirim.Count; i++)
                    indirimToplam += genelIndirim[i].tutar;
                return indirimToplam;
            }
        }

        #region indirim

        /// <summary>
        /// A single discount entry whose setters only store and notify; the values of matrah and
        /// sira are filled in by TotalCal.
        /// </summary>
        public class clsIndirim : AdminLogoObjectService.General.BusinessObjectBase
        {
            private int _sira = 1;
            public int sira
            {
                get { return _sira; }
                set
                {
                    _sira = value;
                    OnPropertyChanged("sira");
                }
            }
            /// <summary>
            /// type and yuzde are stored and notified but not read by TotalCal, which uses only
            /// tutar.
            /// </summary>
            private int _type = 0;
            public int type
            {
                get { return _type; }

                set
                {
                    _type = value; hesapla();

                }

            }
            private double _yuzde = 0;
            public double yuzde
            {
                get { return _yuzde; }

                set
                {
                    _yuzde = value; hesapla();
                }

            }
            private double _tutar = 0;
            public double tutar
            {
                get { return _tutar; }

                set
                {
                    _tutar = value; hesapla();
                }
            }
            private double _matrah = 0;
            public double matrah
            {
                get { return _matrah; }

                set
                {
                    _matrah = value; hesapla();
                }
            }
            /// <summary>
            /// Called by every setter except sira's; it raises matrah, tutar and yuzde together
            /// whichever value changed, and never raises type.
            /// </summary>
            void hesapla()
            {
                OnPropertyChanged("matrah");
                OnPropertyChanged("tutar");
                OnPropertyChanged("yuzde");
            }
        }
        #endregion
        #region toplama detay
        /// <summary>
        /// Line built on baseFicheDetail, adding order and location identifiers, the quantities
        /// behind kalanMiktar and its own discount list.
        /// </summary>
        public class clsDetay : baseFicheDetail, ICloneable
        {
            public int toplamaFisiLineID { get; set; }
            public int toplamaEmriLineID { get; set; }
            public int orderID { get; set; }
            public int locId { get; set; }
            public string locCode { get; set; }
            private double _sipMiktar = 0;
            public double sipMiktar
            {
                get
                {
                    return _sipMiktar;
                }
                set
                {
                    // Notifies only on an actual change, and also raises kalanMiktar because that
                    // value is derived from this one.
                    if (_sipMiktar != value)
                    {
                        _sipMiktar = value;
                        OnPropertyChanged("sipMiktar");
                        OnPropertyChanged("kalanMiktar");
                    }
                }
            }
            private double _karMiktar = 0;
            public double karMiktar
            {
                get
                {
                    return _karMiktar;
                }
                set
                {
                    if (_karMiktar != value)
                    {
                        _karMiktar = value;
                        OnPropertyChanged("karMiktar");
                        OnPropertyChanged("kalanMiktar");
                    }
                }
            }
            /// <summary>
            /// Computed on read: sipMiktar 10, karMiktar 2 and Amount 5 give 3, and the result goes
            /// negative when more than ordered is entered.
            /// </summary>
            public double kalanMiktar
            {
                get { return sipMiktar - karMiktar - Amount; }
            }
            /// <summary>
            /// Per-line discounts; TotalCal overwrites their matrah and sira.
            /// </summary>
            public BindingList<clsToplamaFisi.clsIndirim> indirim = new BindingList<clsToplamaFisi.clsIndirim>();
            public clsDetay()
            {
                // Subscribes to the base class's OnMiktarChange event so kalanMiktar is
                // re-announced, since it depends on Amount.
                OnMiktarChange += new eventVoidHandler(clsDetay_OnMiktarChange);
            }

            void clsDetay_OnMiktarChange()
            {
                OnPropertyChanged("kalanMiktar");
            }
            /// <summary>
            /// Recomputed on each read from the entries' tutar values; amounts of 5 and 2 give 7.
            /// </summary>
            public double indirimToplami
            {
                get
                {
                    double indirimToplam = 0;
                    for (int i = 0; i < indirim.Count; i++)
                        indirimToplam += indirim[i].tutar;
                    return indirimToplam;
                }
            }

            /// <summary>
            /// Explicit interface member that forwards to the typed Clone below.
            /// </summary>
            object ICloneable.Clone()
            {
                return Clone();
            }

            /// <summary>
            /// Shallow copy with its own SL list, so adding or removing serial/lot entries on the
            /// copy leaves the original's list alone. The entries themselves stay shared with the
            /// original; the discounts are copied, and the quantity event refreshes the copy itself.
            /// </summary>
            public clsDetay Clone()
            {
                clsDetay retVal = (clsDetay)this.MemberwiseClone();
                retVal.SL = new BindingList<baseSerialLot>();
                foreach (baseSerialLot sl in SL)
                {
                    retVal.SL.Add(sl);
                }
                retVal.indirim = new BindingList<clsToplamaFisi.clsIndirim>();
                foreach (clsToplamaFisi.clsIndirim ind in indirim)
                {
                    // Each discount becomes a new instance; its setters only store and notify, so
                    // the order of the initializers does not change the copied values.
                    retVal.indirim.Add(new clsToplamaFisi.clsIndirim { sira = ind.sira, type = ind.type, yuzde = ind.yuzde, tutar = ind.tutar, matrah = ind.matrah });
                }
                retVal.OnMiktarChange -= clsDetay_OnMiktarChange;
                retVal.OnMiktarChange += retVal.clsDetay_OnMiktarChange;
                return retVal;
            }
        }
        #endregion
        /// <summary>
        /// Both lists are created for each instance and are read by TotalCal and the check
        /// properties.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        public BindingList<clsIndirim> genelIndirim = new BindingList<clsIndirim>();
    }

    #endregion
}
