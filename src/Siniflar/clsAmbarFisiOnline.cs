/*
 * Holds a document header made of source and destination indexes, dates, codes, project and
 * currency settings, and its lines in the detay list of clsDetay rows. Header setters store
 * unconditionally and call OnPropertyChanged every time, even for an unchanged value. TotalCal
 * walks the lines to refresh each line's tutar and the header totals. GirelenBilgiVarmi reports
 * whether any line has a positive quantity.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AdminLogoObjectService.Siniflar
{
    public class clsAmbarFisiOnline : BaseClass
    {
        #region Degiskenler
        private string _depoAdi;
        private string _fisNo;
        /// <summary>
        /// createTarih is a plain public field with no notification and no initializer, so it stays
        /// DateTime.MinValue until assigned. tarih and fisTarih instead start at the moment the
        /// object is built.
        /// </summary>
        public DateTime createTarih;
        private DateTime _tarih = DateTime.Now;
        private DateTime _fisTarih = DateTime.Now;
        private string _DoCode = "";
        private string _SpeCode;
        private string _ProjectCode;
        private string _ProjectName;
        private short _genelPara = 1;
        private short _satirPara = 0;
        private short _islemDovizKodu = 0;
        private double _islemDovizKuru = 0;
        private double _toplamMiktar;
        private double _toplamTutar;
        #endregion

        #region Properties

        /// <summary>
        /// SourceIndex, DestIndex and ProjectRef are auto-properties, so setting them raises no
        /// property change.
        /// </summary>
        public int SourceIndex { get; set; }
        public int DestIndex { get; set; }

        public string depoAdi
        {
            get { return this._depoAdi; }
            set
            {
                this._depoAdi = value;
                OnPropertyChanged("depoAdi");
            }
        }

        public string fisNo
        {
            get { return this._fisNo; }
            set
            {
                this._fisNo = value;
                OnPropertyChanged("fisNo");
            }
        }
        public DateTime tarih
        {
            get { return this._tarih; }
            set
            {
                this._tarih = value;
                OnPropertyChanged("tarih");
            }
        }
        public DateTime fisTarih
        {
            get { return this._fisTarih; }
            set
            {
                this._fisTarih = value;
                OnPropertyChanged("fisTarih");
            }
        }
        public string DoCode
        {
            get { return this._DoCode; }
            set
            {
                this._DoCode = value;
                OnPropertyChanged("DoCode");
            }
        }
        public string SpeCode
        {
            get { return this._SpeCode; }
            set
            {
                this._SpeCode = value;
                OnPropertyChanged("SpeCode");
            }
        }
        public int ProjectRef { get; set; }
        public string ProjectCode
        {
            get { return this._ProjectCode; }
            set
            {
                this._ProjectCode = value;
                OnPropertyChanged("ProjectCode");
            }
        }
        public string ProjectName
        {
            get { return this._ProjectName; }
            set
            {
                this._ProjectName = value;
                OnPropertyChanged("ProjectName");
            }
        }
        public short genelPara
        {
            get { return this._genelPara; }
            set
            {
                this._genelPara = value;
                OnPropertyChanged("genelPara");
            }
        }
        public short satirPara
        {
            get { return this._satirPara; }
            set
            {
                this._satirPara = value;
                OnPropertyChanged("satirPara");
            }
        }
        public short islemDovizKodu
        {
            get { return this._islemDovizKodu; }
            set
            {
                this._islemDovizKodu = value;
                OnPropertyChanged("islemDovizKodu");
            }
        }
        public double islemDovizKuru
        {
            get { return this._islemDovizKuru; }
            set
            {
                this._islemDovizKuru = value;
                OnPropertyChanged("islemDovizKuru");
            }
        }
        public double toplamMiktar
        {
            get { return this._toplamMiktar; }
            set
            {
                this._toplamMiktar = value;
                OnPropertyChanged("toplamMiktar");
            }
        }
        /// <summary>
        /// Net is read from toplamTutar, so this setter also announces Net. If Net ever depends on
        /// other values, their setters need the same second call.
        /// </summary>
        public double toplamTutar
        {
            get { return this._toplamTutar; }
            set
            {
                this._toplamTutar = value;
                OnPropertyChanged("toplamTutar");
                OnPropertyChanged("Net");
            }
        }
        public double Net
        {
            get { return this.toplamTutar; }
        }

        /// <summary>
        /// Recomputes the totals from scratch: both are zeroed, then each line gets tutar =
        /// Math.Round(Price * Amount, 2) and is added into the header. Example: lines (Price 2.5,
        /// Amount 3) and (Price 1.999, Amount 2) give tutar 7.5 and 4, toplamMiktar 5 and
        /// toplamTutar 11.5. Each += goes through a setter, so notifications fire once per line.
        /// </summary>
        public void TotalCal()
        {
            // Any exception stops the loop and is discarded, leaving the totals at whatever had
            // been added before the failing line.
            try
            {
                this.toplamMiktar = 0;
                this.toplamTutar = 0;
                for (int i = 0; i < this.detay.Count; i++)
                {
                    // Math.Round without a mode rounds midpoints to even. The header adds the
                    // already rounded line values, so its total can differ from rounding the raw
                    // sum once.
                    this.detay[i].tutar = Math.Round(this.detay[i].Price * this.detay[i].Amount, 2);
                    this.toplamMiktar += this.detay[i].Amount;
                    this.toplamTutar += this.detay[i].tutar;
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Returns true as soon as one line has an Amount above zero. An empty list, or lines with
        /// only zero or negative amounts, give false.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                    if (detay[i].Amount > 0)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// A public field, so replacing the list raises no notification. TotalCal and
        /// GirelenBilgiVarmi read it afresh on every call.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();

        /// <summary>
        /// The line type of this header: a baseFicheDetail plus a location id and code, both plain
        /// auto-properties that raise no property change.
        /// </summary>
        public class clsDetay : baseFicheDetail
        {
            public int locId { get; set; }
            public string locCode { get; set; }
        }



    }
}
