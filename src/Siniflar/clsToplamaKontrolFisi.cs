/*
 * Holds a document with notifying header fields, a BindingList of detail lines and a list of
 * document-level deductions, and computes the document's totals from them. Each detail line tracks
 * an ordered quantity, a second quantity and the entered Amount, and exposes what is still left.
 * TotalCal is the one place where line amounts, chained deductions, the prorated document
 * deduction and VAT are worked out. It must run again after any Price, Amount, Vat or deduction
 * change, because the totals are stored rather than derived. Setters raise OnPropertyChanged,
 * including for dependent names such as Net and kalanMiktar, so bound views refresh.
 */
using AdminLogoObjectService.General;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsToplamaKontrolFisi : BaseClass
    {
        /// <summary>
        /// Detail line with its own ordered list of line deductions; Clone gives each copy a
        /// separate SL list.
        /// </summary>
        public class clsDetay : baseFicheDetail, ICloneable
        {
            /// <summary>
            /// The handler is attached once per instance; whenever the base raises OnMiktarChange,
            /// views bound to kalanMiktar are told to re-read it.
            /// </summary>
            public clsDetay()
            {
                OnMiktarChange += new eventVoidHandler(clsDetay_OnMiktarChange);
            }

            void clsDetay_OnMiktarChange()
            {
                OnPropertyChanged("kalanMiktar");
            }

            public int locId { get; set; }
            public string locCode { get; set; }
            public int toplamaKontrolLineID { get; set; }
            public int toplamaFisiLineID { get; set; }
            public int orderID { get; set; }

            #region Değişken Alanlar

            /// <summary>
            /// Line-level deductions, applied in list order by TotalCal; each entry's matrah
            /// becomes the amount left after the earlier entries.
            /// </summary>
            public BindingList<clsToplamaKontrolFisi.clsIndirim> indirim = new BindingList<clsIndirim>();


            private double _sipMiktar = 0;
            /// <summary>
            /// The notification fires only when the value actually differs (exact double
            /// comparison), and it also announces kalanMiktar because that value is derived from
            /// this one.
            /// </summary>
            public double sipMiktar
            {
                set
                {
                    if (_sipMiktar != value)
                    {
                        _sipMiktar = value;
                        OnPropertyChanged("sipMiktar");
                        OnPropertyChanged("kalanMiktar");
                    }
                }
                get { return _sipMiktar; }
            }


            private double _karMiktar = 0;
            /// <summary>
            /// Like sipMiktar, it raises its own name and kalanMiktar only on a real change.
            /// </summary>
            public double karMiktar
            {
                set
                {
                    if (_karMiktar != value)
                    {
                        _karMiktar = value;
                        OnPropertyChanged("karMiktar");
                        OnPropertyChanged("kalanMiktar");
                    }
                }
                get { return _karMiktar; }
            }

            /// <summary>
            /// Derived on every read and never stored, e.g. sipMiktar 10, karMiktar 2, Amount 5
            /// gives 3; it goes negative when more than the remainder is entered.
            /// </summary>
            public double kalanMiktar
            {
                get { return sipMiktar - karMiktar - this.Amount; }
            }
            #endregion

            /// <summary>
            /// Sums the tutar of every line deduction; it is 0 for an empty list, and TotalCal
            /// relies on it when prorating the document deduction.
            /// </summary>
            public double indirimToplami
            {
                get
                {
                    double toplam = 0;
                    for (int i = 0; i < indirim.Count; i++) toplam += indirim[i].tutar;
                    return toplam;
                }
            }

            #region ICloneable Members

            object ICloneable.Clone()
            {
                return Clone();
            }

            /// <summary>
            /// MemberwiseClone copies every field shallowly, so reference fields such as indirim
            /// still point to the same objects as the original's.
            /// </summary>
            public clsDetay Clone()
            {
                clsDetay yeni = (clsDetay)this.MemberwiseClone();

                // SL is replaced with a new list holding the same item objects, so adding to or
                // removing from the copy's SL leaves the original's list unchanged, while the
                // items themselves are shared.
                yeni.SL = new BindingList<baseSerialLot>();

                foreach (baseSerialLot item in SL)
                {
                    yeni.SL.Add(item);
                }
                return yeni;
            }
            #endregion

        }

        public int OrficheRef { get; set; }
        public int toplamaKontrolFisiID { get; set; }
        public int toplamaFisiID { get; set; }
        public int isDoShip { get; set; }

        public DateTime createTarih;

        private string _fisNo;
        public string fisNo
        {
            set
            {
                _fisNo = value;
                OnPropertyChanged("fisNo");
            }
            get
            {
                return _fisNo;
            }
        }

        public int SourceIndex { get; set; }


        private string _depoAdi;
        public string depoAdi
        {
            set
            {
                _depoAdi = value;
                OnPropertyChanged("depoAdi");
            }
            get
            {
                return _depoAdi;
            }
        }

        /// <summary>
        /// Both date fields start at the moment the object is constructed, not at save time.
        /// </summary>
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


        public int ClientRef { get; set; }

        private string _ClientCode;
        public string ClientCode
        {
            set
            {
                _ClientCode = value;
                OnPropertyChanged("ClientCode");
            }
            get
            {
                return _ClientCode;
            }
        }
        private string _ClientName;
        public string ClientName
        {
            set
            {
                _ClientName = value;
                OnPropertyChanged("ClientName");
            }
            get
            {
                return _ClientName;
            }
        }

        /// <summary>
        /// Starts as an empty string, unlike the other string fields, which start as null.
        /// </summary>
        private string _DoCode = "";
        public string DoCode
        {
            set
            {
                _DoCode = value;
                OnPropertyChanged("DoCode");
            }
            get
            {
                return _DoCode;
            }
        }
        private string _CyphCode;
        public string CyphCode
        {
            set
            {
                _CyphCode = value;
                OnPropertyChanged("CyphCode");
            }
            get
            {
                return _CyphCode;
            }
        }
        private string _SpeCode;
        public string SpeCode
        {
            set
            {
                _SpeCode = value;
                OnPropertyChanged("SpeCode");
            }
            get
            {
                return _SpeCode;
            }
        }
        public int SalesmanRef = 0;

        public int ProjectRef { get; set; }

        private string _ProjectCode;
        public string ProjectCode
        {
            set
            {
                _ProjectCode = value;
                OnPropertyChanged("ProjectCode");
            }
            get
            {
                return _ProjectCode;
            }
        }
        private string _ProjectName;
        public string ProjectName
        {
            set
            {
                _ProjectName = value;
                OnPropertyChanged("ProjectName");
            }
            get
            {
                return _ProjectName;
            }
        }
        private string _ShipCode;
        public string ShipCode
        {
            set
            {
                _ShipCode = value;
                OnPropertyChanged("ShipCode");
            }
            get
            {
                return _ShipCode;
            }
        }
        private string _ShipName;
        public string ShipName
        {
            set
            {
                _ShipName = value;
                OnPropertyChanged("ShipName");
            }
            get
            {
                return _ShipName;
            }
        }
        private string _ShipAdrCode;
        public string ShipAdrCode
        {
            set
            {
                _ShipAdrCode = value;
                OnPropertyChanged("ShipAdrCode");
            }
            get
            {
                return _ShipAdrCode;
            }
        }
        private string _ShipAdrName;
        public string ShipAdrName
        {
            set
            {
                _ShipAdrName = value;
                OnPropertyChanged("ShipAdrName");
            }
            get
            {
                return _ShipAdrName;
            }
        }
        private string _TradingGrp;
        public string TradingGrp
        {
            set
            {
                _TradingGrp = value;
                OnPropertyChanged("TradingGrp");
            }
            get
            {
                return _TradingGrp;
            }
        }
        private string _DocTrakingNr;
        public string DocTrakingNr
        {
            set
            {
                _DocTrakingNr = value;
                OnPropertyChanged("DocTrakingNr");
            }
            get
            {
                return _DocTrakingNr;
            }
        }
        private string _ShipmentType;
        public string ShipmentType
        {
            set
            {
                _ShipmentType = value;
                OnPropertyChanged("ShipmentType");
            }
            get
            {
                return _ShipmentType;
            }
        }
        private string _ShippingAgent;
        public string ShippingAgent
        {
            set
            {
                _ShippingAgent = value;
                OnPropertyChanged("ShippingAgent");
            }
            get
            {
                return _ShippingAgent;
            }
        }
        private string _PaymentCode;
        public string PaymentCode
        {
            set
            {
                _PaymentCode = value;
                OnPropertyChanged("PaymentCode");
            }
            get
            {
                return _PaymentCode;
            }
        }
        private string _PaymentName;
        public string PaymentName
        {
            set
            {
                _PaymentName = value;
                OnPropertyChanged("PaymentName");
            }
            get
            {
                return _PaymentName;
            }
        }
        private string _plasiyerKod;
        public string plasiyerKod
        {
            set
            {
                _plasiyerKod = value;
                OnPropertyChanged("plasiyerKod");
            }
            get
            {
                return _plasiyerKod;
            }
        }
        private string _plasiyerAdi;
        public string plasiyerAdi
        {
            set
            {
                _plasiyerAdi = value;
                OnPropertyChanged("plasiyerAdi");
            }
            get
            {
                return _plasiyerAdi;
            }
        }
        /// <summary>
        /// Set only by TotalCal, as the sum of every line's Amount.
        /// </summary>
        private double _toplamMiktar;
        public double toplamMiktar
        {
            set
            {
                _toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
            get
            {
                return _toplamMiktar;
            }
        }

        private double _toplamTutar;
        /// <summary>
        /// Also raises Net, since Net is computed from this value.
        /// </summary>
        public double toplamTutar
        {
            set
            {
                _toplamTutar = value;
                OnPropertyChanged("toplamTutar");
                OnPropertyChanged("Net");
            }
            get
            {
                return _toplamTutar;
            }
        }

        private double _toplamIndirim;
        /// <summary>
        /// Holds line deductions plus document deductions after TotalCal, and raises GenelIndirim
        /// and Net because both read it.
        /// </summary>
        public double toplamIndirim
        {
            set
            {
                _toplamIndirim = value;
                OnPropertyChanged("toplamIndirim");
                OnPropertyChanged("GenelIndirim");
                OnPropertyChanged("Net");
            }
            get
            {
                return _toplamIndirim;
            }
        }

        private double _toplamKdv;
        /// <summary>
        /// Accumulated line by line in TotalCal from each line's rounded VatAmnt, and announced
        /// together with Net.
        /// </summary>
        public double toplamKdv
        {
            set
            {
                _toplamKdv = value;
                OnPropertyChanged("toplamKdv");
                OnPropertyChanged("Net");
            }
            get
            {
                return _toplamKdv;
            }
        }

        /// <summary>
        /// Returns the same stored total as toplamIndirim, which includes line deductions too;
        /// genelIndirimToplami gives the document-level part alone.
        /// </summary>
        public double GenelIndirim
        {
            get
            {
                return _toplamIndirim;
            }
        }
        /// <summary>
        /// Computed from the stored totals, e.g. 50 - 14 + 6.48 = 42.48, so it is only current
        /// after TotalCal.
        /// </summary>
        public double Net
        {
            get
            {
                return toplamTutar - toplamIndirim + toplamKdv;
            }
        }

        /// <summary>
        /// Sums only the document-level deductions; TotalCal raises its change notice explicitly
        /// because nothing else does.
        /// </summary>
        public double genelIndirimToplami
        {
            get
            {
                double toplam = 0;
                for (int i = 0; i < genelIndirim.Count; i++) toplam += genelIndirim[i].tutar;
                return toplam;
            }
        }

        private double _ClientBalance;
        public double ClientBalance
        {
            set
            {
                _ClientBalance = value;
                OnPropertyChanged("ClientBalance");
            }
            get
            {
                return _ClientBalance;
            }
        }


        /// <summary>
        /// Detail lines and document-level deductions; TotalCal walks both in index order, so the
        /// list order sets the deduction chain.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        public BindingList<clsIndirim> genelIndirim = new BindingList<clsIndirim>();

        /// <summary>
        /// One deduction entry: tutar is the amount taken off and matrah is the base it applies to,
        /// filled in by TotalCal.
        /// </summary>
        public class clsIndirim : BusinessObjectBase
        {
            public int sira
            {
                set
                {
                    _sira = value;
                    OnPropertyChanged("sira");
                }
                get
                {
                    return _sira;
                }
            }
            /// <summary>
            /// The default of 1 is overwritten by TotalCal with the 1-based position in its list.
            /// </summary>
            private int _sira = 1;

            public int ItemRef
            {
                set
                {
                    _ItemRef = value;
                }
                get
                {
                    return _ItemRef;
                }
            }
            private int _ItemRef = 0;

            /// <summary>
            /// Each setter calls hesapla, so matrah, tutar and yuzde notifications fire together no
            /// matter which one changed.
            /// </summary>
            public int type
            {
                set
                {
                    _type = value;
                    hesapla();
                }
                get
                {
                    return _type;
                }
            }
            private int _type = 0;

            public double yuzde
            {
                set
                {
                    _yuzde = value;
                    hesapla();
                }
                get
                {
                    return _yuzde;
                }
            }
            private double _yuzde = 0;

            public double tutar
            {
                set
                {
                    _tutar = value;
                    hesapla();
                }
                get
                {
                    return _tutar;
                }
            }
            private double _tutar = 0;

            public double matrah
            {
                set
                {
                    _matrah = value;
                    hesapla();
                }
                get
                {
                    return _matrah;
                }
            }
            private double _matrah = 0;

            /// <summary>
            /// Raises change notices only and calculates nothing; the amounts are computed in
            /// TotalCal.
            /// </summary>
            void hesapla()
            {
                OnPropertyChanged("matrah");
                OnPropertyChanged("tutar");
                OnPropertyChanged("yuzde");
            }
        }

        /// <summary>
        /// Recomputes every total from scratch. Worked case: line A Price 10 × Amount 3 = 30 with a
        /// line deduction of 5, and line B 20 × 1 = 20, give toplamTutar 50, a line deduction total
        /// of 5 and mal 45. A document deduction of 9 makes toplamIndirim 14 and orantili 0.2. Line
        /// A's toplam is 25 - 5 = 20 and line B's is 20 - 4 = 16, and these add up to 36 = 45 - 9.
        /// </summary>
        public void TotalCal()
        {
            double matrah = 0;
            try
            {
                // Totals are reset first because the loops below add to them with +=; each
                // assignment raises its notifications.
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;
                int i = 0;
                while (i < detay.Count)
                {
                    // The line amount is always rebuilt from Price and Amount, so any value set
                    // directly on tutar is overwritten. Math.Round to two decimals uses banker's
                    // rounding by default, so 0.125 becomes 0.12.
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount, 2);
                    matrah = detay[i].tutar;
                    int j = 0;
                    while (j < detay[i].indirim.Count)
                    {
                        // Each deduction's base is what is left after the earlier ones, e.g. 30
                        // then 25 after a deduction of 5; the deduction amounts are inputs and are
                        // not derived from yuzde here.
                        detay[i].indirim[j].matrah = matrah;
                        detay[i].indirim[j].sira = j + 1;
                        matrah = matrah - detay[i].indirim[j].tutar;
                        toplamIndirim += detay[i].indirim[j].tutar;
                        j++;
                    }
                    this.toplamMiktar += detay[i].Amount;
                    this.toplamTutar += detay[i].tutar;
                    i++;
                }
                // Goods value after line deductions only; it is the base for the document-level
                // chain and for the prorating ratio.
                double mal = this.toplamTutar - this.toplamIndirim;

                matrah = mal;
                int k = 0;
                while (k < genelIndirim.Count)
                {
                    // Same chaining as for line deductions, starting from mal, and adding to the
                    // toplamIndirim built by the line loop.
                    genelIndirim[k].matrah = matrah;
                    genelIndirim[k].sira = k + 1;
                    matrah -= genelIndirim[k].tutar;
                    toplamIndirim += genelIndirim[k].tutar;
                    k++;
                }
                OnPropertyChanged("genelIndirimToplami");
                // The ratio of document deductions to the post-line-deduction value; a zero mal
                // yields 0, which avoids a division by zero.
                double orantili = mal != 0 ? genelIndirimToplami / mal : 0;
                i = 0;
                while (i < detay.Count)
                {

                    // The line's net after its own deductions, minus its rounded share of the
                    // document deduction, e.g. 25 - round(25 × 0.2, 2) = 20. Because each share is
                    // rounded separately, the shares can differ from genelIndirimToplami by a few
                    // cents.
                    detay[i].toplam = detay[i].tutar - detay[i].indirimToplami - Math.Round((detay[i].tutar - detay[i].indirimToplami) * orantili, 2);
                    // VAT is a percentage of the prorated net, e.g. 20 × 18 / 100 = 3.6, rounded
                    // to two decimals before it is summed into toplamKdv.
                    detay[i].VatAmnt = Math.Round((detay[i].toplam * detay[i].Vat) / 100, 2);
                    toplamKdv += detay[i].VatAmnt;
                    i++;
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Starts at 1, while satirPara and islemDovizKodu start at 0.
        /// </summary>
        private short _genelPara = 1;
        public short genelPara
        {
            set
            {
                _genelPara = value;
                OnPropertyChanged("genelPara");
            }
            get
            {
                return _genelPara;
            }
        }

        private short _satirPara = 0;
        public short satirPara
        {
            set
            {
                _satirPara = value;
                OnPropertyChanged("satirPara");
            }
            get
            {
                return _satirPara;
            }
        }

        private short _islemDovizKodu = 0;
        public short islemDovizKodu
        {
            set
            {
                _islemDovizKodu = value;
                OnPropertyChanged("islemDovizKodu");
            }
            get
            {
                return _islemDovizKodu;
            }
        }


        private double _islemDovizKuru = 0;
        public double islemDovizKuru
        {
            set
            {
                _islemDovizKuru = value;
                OnPropertyChanged("islemDovizKuru");
            }
            get
            {
                return _islemDovizKuru;
            }
        }



        private double _ReportRate = 0;
        public double ReportRate
        {
            set
            {
                _ReportRate = value;
                OnPropertyChanged("ReportRate");
            }
            get
            {
                return _ReportRate;
            }
        }

        /// <summary>
        /// True as soon as any line has a positive Amount; false for an empty list or when all
        /// amounts are zero or negative.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++) if (detay[i].Amount > 0) return true;
                return false;
            }
        }

        /// <summary>
        /// True if any line's derived remainder is above zero; lines that are over-entered, with a
        /// negative remainder, do not count.
        /// </summary>
        public bool EksikOkutmaVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++) if (detay[i].kalanMiktar > 0) return true;
                return false;
            }
        }
    }
}
