/*
 * Holds a document made of notifying header fields and a BindingList of detail lines, each with an
 * ordered quantity, a second quantity and the entered Amount. The header has no price, deduction
 * or tax totals, and toplamMiktar is only stored here and never computed. The two boolean
 * properties scan the lines to tell whether anything has been entered and whether any line still
 * has a positive remainder.
 */
using AdminLogoObjectService.General;
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsUrerimMalzemeToplamaFisi : BaseClass
    {
        /// <summary>
        /// Detail line whose remainder is derived from three quantities; unlike the
        /// clsToplamaKontrolFisi detail line, it has no deduction list and no Clone.
        /// </summary>
        public class clsDetay : baseFicheDetail
        {
            public clsDetay()
            {
                OnMiktarChange += new eventVoidHandler(clsDetay_OnMiktarChange);
            }

            /// <summary>
            /// Attached in the constructor, so each instance forwards the base's OnMiktarChange as
            /// a kalanMiktar change notice for bound views.
            /// </summary>
            void clsDetay_OnMiktarChange()
            {
                OnPropertyChanged("kalanMiktar");
            }

            public int uretimID { get; set; }
            private double _sipMiktar = 0;
            /// <summary>
            /// Notifies only on an actual change (exact double comparison) and also announces
            /// kalanMiktar, which depends on this value.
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
            /// Computed on every read, e.g. sipMiktar 8, karMiktar 1, Amount 4 gives 3; the result
            /// is negative when Amount exceeds what is left.
            /// </summary>
            public double kalanMiktar
            {
                get { return sipMiktar - karMiktar-this.Amount; }
            }
        }

        public int uretimID { get; set; }
        public int Rid { get; set; }
        public int SourceIndex { get; set; }

        public DateTime createTarih;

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

        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        public int DestIndex { get; set; }

        /// <summary>
        /// Stops at the first line with a positive Amount; an empty detail list returns false.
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
        /// Only a strictly positive remainder counts, so lines that are fully or over-entered make
        /// no difference.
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
