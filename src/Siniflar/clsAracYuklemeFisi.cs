/*
 * Models a loading document: header fields that raise change notifications, detail lines that each
 * carry their own chained discounts, and a list of document-level discounts. TotalCal is the one
 * step that ties these together. It reprices every line, sets each discount's base and order,
 * spreads the document discounts over the lines in proportion, and then computes VAT per line.
 * Net, GenelIndirim and the two check properties only read what TotalCal and the lines last left,
 * so TotalCal has to run again after any line, quantity, price or discount edit. clsDetay.Clone
 * copies a line with its own discount list and rewires its quantity event to the copy.
 */
using AdminLogoObjectService.General;
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsAracYuklemeFisi : BaseClass
    {
        public int OrficheRef { get; set; }
        public int yuklemeFisiID { get; set; }
        public int toplamaKontrolFisiID { get; set; }

        string _fisNo;
        public string fisNo
        {
            get { return _fisNo; }
            set { _fisNo = value; OnPropertyChanged("fisNo"); }
        }
        
        public int aracId { get; set; }

        public int SourceIndex { get; set; }
        string _depoAdi;
        public string depoAdi
        {
            get { return _depoAdi; }
            set { _depoAdi = value; OnPropertyChanged("depoAdi"); }
        }
        
        public int DestIndex { get; set; }
        /// <summary>
        /// Defaults to the clock time at construction, as does _fisTarih.
        /// </summary>
        DateTime _tarih = DateTime.Now;
        public DateTime tarih
        {
            get { return _tarih; }
            set { _tarih = value; OnPropertyChanged("tarih"); }
        }
        /// <summary>
        /// A plain field, not a property, so changing it raises no change notification.
        /// </summary>
        public DateTime createTarih;
        DateTime _fisTarih = DateTime.Now;
        public DateTime fisTarih
        {
            get { return _fisTarih; }
            set { _fisTarih = value; OnPropertyChanged("fisTarih"); }
        }
        /// <summary>
        /// Starts as an empty string, while the other string backing fields start as null.
        /// </summary>
        string _DoCode = "";
        public string DoCode
        {
            get { return _DoCode; }
            set { _DoCode = value; OnPropertyChanged("DoCode"); }
        }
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
        string _SpeCode;
        public string SpeCode
        {
            get { return _SpeCode; }
            set { _SpeCode = value; OnPropertyChanged("SpeCode"); }
        }
        /// <summary>
        /// A public field with no notification, unlike most header values.
        /// </summary>
        public int SalesmanRef = 0;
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
        string _ShipCode;
        public string ShipCode
        {
            get { return _ShipCode; }
            set { _ShipCode = value; OnPropertyChanged("ShipCode"); }
        }
        string _ShipName;
        public string ShipName
        {
            get { return _ShipName; }
            set { _ShipName = value; OnPropertyChanged("ShipName"); }
        }
        string _ShipAdrCode;
        public string ShipAdrCode
        {
            get { return _ShipAdrCode; }
            set { _ShipAdrCode = value; OnPropertyChanged("ShipAdrCode"); }
        }
        string _ShipAdrName;
        public string ShipAdrName
        {
            get { return _ShipAdrName; }
            set { _ShipAdrName = value; OnPropertyChanged("ShipAdrName"); }
        }
        string _TradingGrp;
        public string TradingGrp
        {
            get { return _TradingGrp; }
            set { _TradingGrp = value; OnPropertyChanged("TradingGrp"); }
        }
        string _DocTrakingNr;
        public string DocTrakingNr
        {
            get { return _DocTrakingNr; }
            set { _DocTrakingNr = value; OnPropertyChanged("DocTrakingNr"); }
        }
        string _ShipmentType;
        public string ShipmentType
        {
            get { return _ShipmentType; }
            set { _ShipmentType = value; OnPropertyChanged("ShipmentType"); }
        }
        string _ShippingAgent;
        public string ShippingAgent
        {
            get { return _ShippingAgent; }
            set { _ShippingAgent = value; OnPropertyChanged("ShippingAgent"); }
        }

        string _PaymentCode;
        public string PaymentCode
        {
            get { return _PaymentCode; }
            set { _PaymentCode = value; OnPropertyChanged("PaymentCode"); }
        }
        string _PaymentName;
        public string PaymentName
        {
            get { return _PaymentName; }
            set { _PaymentName = value; OnPropertyChanged("PaymentName"); }
        }

        string _plasiyerKod;
        public string plasiyerKod
        {
            get { return _plasiyerKod; }
            set { _plasiyerKod = value; OnPropertyChanged("plasiyerKod"); }
        }
        string _plasiyerAdi;
        public string plasiyerAdi
        {
            get { return _plasiyerAdi; }
            set { _plasiyerAdi = value; OnPropertyChanged("plasiyerAdi"); }
        }

        /// <summary>
        /// Defaults to 1, while satirPara, islemDovizKodu and the two rates default to 0.
        /// </summary>
        short _genelPara = 1;
        public short genelPara
        {
            get { return _genelPara; }
            set { _genelPara = value; OnPropertyChanged("genelPara"); }
        }

        short _satirPara = 0;
        public short satirPara
        {
            get { return _satirPara; }
            set { _satirPara = value; OnPropertyChanged("satirPara"); }
        }

        short _islemDovizKodu = 0;
        public short islemDovizKodu
        {
            get { return _islemDovizKodu; }
            set { _islemDovizKodu = value; OnPropertyChanged("islemDovizKodu"); }
        }

        double _islemDovizKuru = 0;
        public double islemDovizKuru
        {
            get { return _islemDovizKuru; }
            set { _islemDovizKuru = value; OnPropertyChanged("islemDovizKuru"); }
        }

        double _ReportRate = 0;
        public double ReportRate
        {
            get { return _ReportRate; }
            set { _ReportRate = value; OnPropertyChanged("ReportRate"); }
        }
        
        /// <summary>
        /// TotalCal walks both lists: detay for line amounts and line discounts, genelIndirim for
        /// the document discounts applied after them.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        public BindingList<clsIndirim> genelIndirim = new BindingList<clsIndirim>();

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
            // Also raises Net, because Net is computed from this total and has no setter of its
            // own.
            set { _toplamTutar = value; OnPropertyChanged("toplamTutar"); OnPropertyChanged("Net"); }
        }

        double _toplamIndirim;
        public double toplamIndirim
        {
            get { return _toplamIndirim; }
            // Also raises GenelIndirim and Net, since both read this backing field.
            set { _toplamIndirim = value; OnPropertyChanged("toplamIndirim"); OnPropertyChanged("GenelIndirim"); OnPropertyChanged("Net"); }
        }
        double _toplamKdv;
        public double toplamKdv
        {
            get { return _toplamKdv; }
            set { _toplamKdv = value; OnPropertyChanged("toplamKdv"); OnPropertyChanged("Net"); }
        }
        /// <summary>
        /// Returns the same backing field as toplamIndirim, so after TotalCal it holds line
        /// discounts plus document discounts.
        /// </summary>
        public double GenelIndirim
        {
            get { return _toplamIndirim; }
        }
        /// <summary>
        /// Worked example: one line of 1000 with a line discount of 50 and a document discount of
        /// 85 gives toplamIndirim 135; at 20% VAT on the 865 net line, toplamKdv is 173, so Net =
        /// 1000 - 135 + 173 = 1038.
        /// </summary>
        public double Net
        {
            get { return (toplamTutar - toplamIndirim + toplamKdv); }
        }

        double _ClientBalance;
        public double ClientBalance
        {
            get { return _ClientBalance; }
            set { _ClientBalance = value; OnPropertyChanged("ClientBalance"); }
        }

        

        /// <summary>
        /// Recomputes all totals from the lines. The steps must stay in this order: line amounts
        /// and line discounts, then the document discounts on what remains, then the spread and
        /// VAT, which need both earlier sums.
        /// </summary>
        public void TotalCal()
        {
            // Any exception is caught and ignored, so the totals stay at whatever values they had
            // reached when it was thrown.
            try
            {
                double kalanTutar;
                // Each reset goes through its setter, so listeners see zeros before the new sums
                // arrive.
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;

                for (int i = 0; i < detay.Count; i++)
                {
                    // Rounded to 2 decimals, so a Price of 3.333 with an Amount of 3 gives 10.00,
                    // not 9.999.
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount, 2);
                    kalanTutar = detay[i].tutar;
                    // The discounts chain: each one's matrah is what is left after the earlier
                    // ones, and sira is renumbered 1, 2, 3 in list order. Each discount's tutar is
                    // used as it stands; it is not recomputed from yuzde here.
                    for (int j = 0; j < detay[i].indirim.Count; j++)
                    {
                        detay[i].indirim[j].matrah = (kalanTutar);
                        detay[i].indirim[j].sira = (j + 1);
                        kalanTutar = kalanTutar - detay[i].indirim[j].tutar;
                        toplamIndirim += detay[i].indirim[j].tutar;
                    }      
                    toplamMiktar += detay[i].Amount;
                    toplamTutar += detay[i].tutar;
                }

                // mal is the gross amount less line discounts only; the document discounts are
                // added to toplamIndirim only after this point.
                double mal = toplamTutar - toplamIndirim;
                kalanTutar = mal;
                // Document discounts chain the same way, starting from mal. For example, with mal
                // 950 and discounts of 50 and 35, the bases are 950 and 900.
                for (int i = 0; i < genelIndirim.Count; i++)
                {
                    genelIndirim[i].matrah = (kalanTutar);
                    genelIndirim[i].sira = (i + 1);
                    kalanTutar = kalanTutar - genelIndirim[i].tutar;
                    toplamIndirim += genelIndirim[i].tutar;
                }

                // genelIndirimToplami has no setter, so its change is announced here once the
                // document discounts are final.
                OnPropertyChanged("genelIndirimToplami");
                // Only the document discounts are spread over the lines. The line discounts are
                // already counted in each line's own amount.
                // If the total after line discounts is zero, the ratio is 0. Example: 100 / 1000 =
                // 0.1.
                double orantili = mal != 0 ? genelIndirimToplami / mal : 0;
                for (int i = 0; i < detay.Count; i++)
                {
                    // The line's net after its own discounts, less its share of the document
                    // discounts, rounded per line. Because of that rounding, the shares can miss
                    // the document total by cents: three lines of 100 with a document discount of
                    // 100 each lose 33.33, which adds up to 99.99.
                    detay[i].toplam = detay[i].tutar - detay[i].indirimToplami - Math.Round((detay[i].tutar - detay[i].indirimToplami) * orantili, 2);
                    // VAT is a percentage of the discounted line total, rounded to 2 decimals, and
                    // then summed into toplamKdv.
                    detay[i].VatAmnt = Math.Round(detay[i].toplam * detay[i].Vat / 100, 2);
                    toplamKdv += detay[i].VatAmnt;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// True as soon as any line has a positive Amount; an empty list or all-zero amounts give
        /// false.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            
            get
            {
                bool sonuc = false;
                
                for (int i = 0; i < detay.Count; i++)
                {
                    if (detay[i].Amount > 0)
                    {
                        sonuc = true;
                        break;
                    }
                }
                return sonuc;
            }
        }
        /// <summary>
        /// True if any line still has a positive kalanMiktar. For example, sipMiktar 10, karMiktar
        /// 2 and Amount 5 leave 3, so the result is true.
        /// </summary>
        public bool EksikOkutmaVarmi
        {
            get
            {
                bool sonuc = false;

                for (int i = 0; i < detay.Count; i++)
                {
                    if (detay[i].kalanMiktar > 0)
                    {
                        sonuc = true;
                        break;
                    }
                }
                return sonuc;
            }
        }

        /// <summary>
        /// Summed afresh on each read from the document discounts' tutar values; an empty list
        /// gives 0.
        /// </summary>
        public double genelIndirimToplami
        {
            get
            {
                double indirimToplami = 0;

                for (int i = 0; i < genelIndirim.Count; i++)
                {
                    indirimToplami += genelIndirim[i].tutar;
                }

                return indirimToplami;
            }
        }

        /// <summary>
        /// A detail line that adds order quantities, location data and its own discount list to
        /// baseFicheDetail.
        /// </summary>
        public class clsDetay : baseFicheDetail, ICloneable
        {
            public int locId { get; set; }
            public string locCode { get; set; }
            public int yuklemeLineID { get; set; }
            public int toplamaKontrolLineID { get; set; }
            public int ambarFisLogoID { get; set; }
            public bool dataProcess { get; set; }
            public int orderID { get; set; }

            double _sipMiktar = 0;

            public double sipMiktar
            {
                get { return _sipMiktar; }
                set
                {
                    // Raises only on a real change, and also raises kalanMiktar, which is derived
                    // from this value.
                    if (_sipMiktar != value)
                    {
                        _sipMiktar = value;
                        OnPropertyChanged("sipMiktar");
                        OnPropertyChanged("kalanMiktar");
                    }
                }
            }



            double _karMiktar = 0;

            public double karMiktar
            {
                get { return _karMiktar; }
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
            /// Has no floor: an Amount above sipMiktar - karMiktar makes it negative, which
            /// EksikOkutmaVarmi treats as nothing missing.
            /// </summary>
            public double kalanMiktar
            {
                get { return sipMiktar - karMiktar - Amount; }
            }
            /// <summary>
            /// Sums this line's discount amounts on each read; TotalCal subtracts it before
            /// applying the document discount ratio.
            /// </summary>
            public double indirimToplami
            {
                get
                {
                    double indirimToplami = 0;
                    
                    for (int i = 0; i < indirim.Count; i++)
                    {
                        indirimToplami += indirim[i].tutar;
                    }
                    
                    return indirimToplami;
                    
                }
            }
            public BindingList<clsIndirim> indirim = new BindingList<clsIndirim>();

            /// <summary>
            /// Hooks the base's OnMiktarChange so a quantity change also announces kalanMiktar,
            /// which has no setter.
            /// </summary>
            public clsDetay() :base()
            {
                OnMiktarChange += clsDetay_OnMiktarChange;
            }

            void clsDetay_OnMiktarChange()
            {
                OnPropertyChanged("kalanMiktar");
            }

            /// <summary>
            /// The explicit interface member returns the typed Clone, so both paths give the same
            /// copy.
            /// </summary>
            object ICloneable.Clone()
            {
                return this.Clone();
            }

            /// <summary>
            /// The SL list is a new list, but it holds the same serial/lot objects. Editing one
            /// item shows in both copies. The discounts are copied, and the quantity event refreshes
            /// the copy itself.
            /// </summary>
            public clsDetay Clone()
            {
                //shallow copy
                clsDetay TheClone = (clsDetay)this.MemberwiseClone();

                //deep copy list obj
                TheClone.SL = new BindingList<baseSerialLot>();
                foreach (baseSerialLot SLitem in this.SL)
                {
                    // Adds the same serial/lot objects to the new list rather than copies of them.
                    TheClone.SL.Add(SLitem);
                }
                TheClone.indirim = new BindingList<clsIndirim>();
                foreach (clsIndirim ind in this.indirim)
                {
                    // Each discount is rebuilt as a new object. The initializer runs the setters,
                    // so hesapla raises its notifications on the new object.
                    TheClone.indirim.Add(new clsIndirim { sira = ind.sira, ItemRef = ind.ItemRef, type = ind.type, yuzde = ind.yuzde, tutar = ind.tutar, matrah = ind.matrah });
                }
                // The handler bound to the source line is removed from the copy and the copy's own
                // handler is added.
                TheClone.OnMiktarChange -= clsDetay_OnMiktarChange;
                TheClone.OnMiktarChange += TheClone.clsDetay_OnMiktarChange;

                return TheClone;
            }
        }
        /// <summary>
        /// One discount entry. Setting type, yuzde, tutar or matrah raises notifications for
        /// matrah, tutar and yuzde together; ItemRef raises none.
        /// </summary>
        public class clsIndirim : BusinessObjectBase
        {
            /// <summary>
            /// Starts at 1; TotalCal overwrites it with the entry's position in its list.
            /// </summary>
            int _sira = 1;
            public int sira
            {
                get { return _sira; }
                set { _sira = value; OnPropertyChanged("sira"); }
            }
            int _ItemRef = 0;
            public int ItemRef
            {
                get { return _ItemRef; }
                set { _ItemRef = value; }
            }

            int _type = 0;
            public int type
            {
                get { return _type; }
                set { _type = value; hesapla(); }
            }

            double _yuzde = 0;
            public double yuzde
            {
                get { return _yuzde; }
                set { _yuzde = value; hesapla(); }
            }

            double _tutar = 0;
            public double tutar
            {
                get { return _tutar; }
                set { _tutar = value; hesapla(); }
            }
            double _matrah = 0;
            public double matrah
            {
                get { return _matrah; }
                set { _matrah = value; hesapla(); }
            }


            /// <summary>
            /// Only raises notifications and computes nothing. tutar and yuzde stay as they were
            /// set, and TotalCal uses tutar directly.
            /// </summary>
            void hesapla()
            {
                OnPropertyChanged("matrah");
                OnPropertyChanged("tutar");
                OnPropertyChanged("yuzde");
            }
        }
    }

}
