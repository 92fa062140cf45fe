/*
 * Holds one document line and the serial or lot entries attached to it as bindable data that
 * computes nothing itself. baseFicheDetail carries item, variant, quantity, unit, price, tax,
 * currency and two groups of numbered values, and keeps its serial/lot entries in the SL list of
 * baseSerialLot objects. Most setters compare the new value with the stored one and, only when
 * they differ, store it and call the inherited OnPropertyChanged with the property's name. Amount
 * also fires OnMiktarChange. XmlIgnore marks the display and unit-conversion members that XML
 * serialization leaves out.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AdminLogoObjectService.Siniflar
{
    /// <summary>
    /// Its public properties and the public SL field form the line's XML shape, while the lookup
    /// texts and unit-conversion values marked XmlIgnore live only in memory. Every field starts at
    /// zero, null or an empty string.
    /// </summary>
    public class baseFicheDetail : BaseClass
    {
        #region Degiskenler
        private int _LineNo = 0;
        private int _LineType = 0;

        private int _ItemRef = 0;
        /// <summary>
        /// Code and Name start as null while the variant texts start as empty strings, so code
        /// reading these texts must handle both null and empty.
        /// </summary>
        private string _Code = null;
        private string _Name = null;

        private int _VariantRef = 0;
        private string _VariantCode = "";
        private string _VariantName = "";

        private int _TrackType = 0;
        private int _LocTracking = 0;
        private double _Amount = 0.0;
        private string _UnitCode = null;
        private double _Price = 0.0;
        private double _tutar = 0.0;
        private double _Vat = 0.0;
        private double _VatAmnt = 0.0;
        private double _ReportRate = 0.0;
        private int _TrCurr = 0;
        private double _TrRate = 0.0;
        private int _PrCurr = 0;
        private double _PrRate = 0.0;
        private double _PrPrice = 0.0;

        private double _toplam = 0.0;
        private double _Conv1 = 0.0;
        private double _Conv2 = 0.0;
        private int _Usref = 0;

        private int _Uomref = 0;
        private short _DivUnit = 0;

        /// <summary>
        /// SL is a public field rather than a property, so replacing the whole list raises no
        /// notification. XmlSerializer still writes it, because it serializes public fields. Each
        /// line starts with its own empty list.
        /// </summary>
        public BindingList<baseSerialLot> SL = new BindingList<baseSerialLot>();
        private int _indType1 = 0;
        private double _indYuzde1 = 0.0;
        private double _indTutar1 = 0.0;
        private int _indType2 = 0;
        private double _indYuzde2 = 0.0;
        private double _indTutar2 = 0.0;
        #endregion

        #region Event

        /// <summary>
        /// The Amount setter raises this event after OnPropertyChanged, and only when the amount
        /// actually changes. Handlers receive no arguments, so they must read the line themselves
        /// to learn the new quantity.
        /// </summary>
        public event eventVoidHandler OnMiktarChange;

        #endregion


        #region Properties
        /// <summary>
        /// Setters use exact != comparison, so assigning the value already held raises nothing. For
        /// doubles, a tiny rounding difference still counts as a change: 0.1 + 0.2 is not equal to
        /// 0.3 and would raise a notification.
        /// </summary>
        public int LineNo
        {
            get { return this._LineNo; }
            set { if (this._LineNo != value) { this._LineNo = value; OnPropertyChanged("LineNo"); } }
        }
        public int LineType
        {
            get { return this._LineType; }
            set { if (this._LineType != value) { this._LineType = value; OnPropertyChanged("LineType"); } }
        }

        public int ItemRef
        {
            get { return this._ItemRef; }
            set { if (this._ItemRef != value) { this._ItemRef = value; OnPropertyChanged("ItemRef"); } }
        }
        /// <summary>
        /// XmlIgnore keeps Code and Name out of the XML. After deserialization they stay null and
        /// only ItemRef identifies the item.
        /// </summary>
        [XmlIgnore]
        public string Code
        {
            get { return this._Code; }
            set { if (this._Code != value) { this._Code = value; OnPropertyChanged("Code"); } }
        }
        [XmlIgnore]
        public string Name
        {
            get { return this._Name; }
            set { if (this._Name != value) { this._Name = value; OnPropertyChanged("Name"); } }
        }
        public int VariantRef
        {
            get { return this._VariantRef; }
            set { if (this._VariantRef != value) { this._VariantRef = value; OnPropertyChanged("VariantRef"); } }
        }
        /// <summary>
        /// Variant code and name are excluded from XML as well. After deserialization they keep
        /// their empty-string defaults and VariantRef alone carries the variant.
        /// </summary>
        [XmlIgnore]
        public string VariantCode
        {
            get { return this._VariantCode; }
            set { if (this._VariantCode != value) { this._VariantCode = value; OnPropertyChanged("VariantCode"); } }
        }
        [XmlIgnore]
        public string VariantName
        {
            get { return this._VariantName; }
            set { if (this._VariantName != value) { this._VariantName = value; OnPropertyChanged("VariantName"); } }
        }

        public int TrackType
        {
            get { return this._TrackType; }
            set { if (this._TrackType != value) { this._TrackType = value; OnPropertyChanged("TrackType"); } }
        }
        public int LocTracking
        {
            get { return this._LocTracking; }
            set { if (this._LocTracking != value) { this._LocTracking = value; OnPropertyChanged("LocTracking"); } }
        }
        /// <summary>
        /// Amount notifies in two steps: OnPropertyChanged("Amount") returns first, then
        /// OnMiktarChange runs. The null check skips the event when nothing is subscribed.
        /// </summary>
        public double Amount
        {
            get { return this._Amount; }
            set { if (this._Amount != value) { this._Amount = value; OnPropertyChanged("Amount"); if (OnMiktarChange != null) OnMiktarChange(); } }
        }
        public string UnitCode
        {
            get { return this._UnitCode; }
            set { if (this._UnitCode != value) { this._UnitCode = value; OnPropertyChanged("UnitCode"); } }
        }
        public double Price
        {
            get { return this._Price; }
            set { if (this._Price != value) { this._Price = value; OnPropertyChanged("Price"); } }
        }
        /// <summary>
        /// Nothing here computes tutar. clsAmbarFisiOnline.TotalCal overwrites it with Price times
        /// Amount rounded to two decimals, so a value set directly lasts only until the next
        /// TotalCal.
        /// </summary>
        public double tutar
        {
            get { return this._tutar; }
            set { if (this._tutar != value) { this._tutar = value; OnPropertyChanged("tutar"); } }
        }
        public double Vat
        {
            get { return this._Vat; }
            set { if (this._Vat != value) { this._Vat = value; OnPropertyChanged("Vat"); } }
        }
        public double VatAmnt
        {
            get { return this._VatAmnt; }
            set { if (this._VatAmnt != value) { this._VatAmnt = value; OnPropertyChanged("VatAmnt"); } }
        }
        public double ReportRate
        {
            get { return this._ReportRate; }
            set { if (this._ReportRate != value) { this._ReportRate = value; OnPropertyChanged("ReportRate"); } }
        }
        public int TrCurr
        {
            get { return this._TrCurr; }
            set { if (this._TrCurr != value) { this._TrCurr = value; OnPropertyChanged("TrCurr"); } }
        }
        public double TrRate
        {
            get { return this._TrRate; }
            set { if (this._TrRate != value) { this._TrRate = value; OnPropertyChanged("TrRate"); } }
        }
        public int PrCurr
        {
            get { return this._PrCurr; }
            set { if (this._PrCurr != value) { this._PrCurr = value; OnPropertyChanged("PrCurr"); } }
        }
        public double PrRate
        {
            get { return this._PrRate; }
            set { if (this._PrRate != value) { this._PrRate = value; OnPropertyChanged("PrRate"); } }
        }
        public double PrPrice
        {
            get { return this._PrPrice; }
            set { if (this._PrPrice != value) { this._PrPrice = value; OnPropertyChanged("PrPrice"); } }
        }
        /// <summary>
        /// toplam and the conversion and unit-reference members below are XmlIgnore. After a round
        /// trip through XML they come back as zero and must be filled in again.
        /// </summary>
        [XmlIgnore]
        public double toplam
        {
            get { return this._toplam; }
            set { if (this._toplam != value) { this._toplam = value; OnPropertyChanged("toplam"); } }
        }
        [XmlIgnore]
        public double Conv1
        {
            get { return this._Conv1; }
            set { if (this._Conv1 != value) { this._Conv1 = value; OnPropertyChanged("Conv1"); } }
        }
        [XmlIgnore]
        public double Conv2
        {
            get { return this._Conv2; }
            set { if (this._Conv2 != value) { this._Conv2 = value; OnPropertyChanged("Conv2"); } }
        }
        [XmlIgnore]
        public int Usref
        {
            get { return this._Usref; }
            set { if (this._Usref != value) { this._Usref = value; OnPropertyChanged("Usref"); } }
        }
        [XmlIgnore]
        public int Uomref
        {
            get { return this._Uomref; }
            set { if (this._Uomref != value) { this._Uomref = value; OnPropertyChanged("Uomref"); } }
        }
        [XmlIgnore]
        public short DivUnit
        {
            get { return this._DivUnit; }
            set { if (this._DivUnit != value) { this._DivUnit = value; OnPropertyChanged("DivUnit"); } }
        }

        /// <summary>
        /// The two groups ending in 1 and 2 are stored independently, and no setter derives one
        /// value of a group from another, so callers must keep a group consistent themselves.
        /// </summary>
        public int indType1
        {
            get { return this._indType1; }
            set { if (this._indType1 != value) { this._indType1 = value; OnPropertyChanged("indType1"); } }
        }
        public double indYuzde1
        {
            get { return this._indYuzde1; }
            set { if (this._indYuzde1 != value) { this._indYuzde1 = value; OnPropertyChanged("indYuzde1"); } }
        }
        public double indTutar1
        {
            get { return this._indTutar1; }
            set { if (this._indTutar1 != value) { this._indTutar1 = value; OnPropertyChanged("indTutar1"); } }
        }
        public int indType2
        {
            get { return this._indType2; }
            set { if (this._indType2 != value) { this._indType2 = value; OnPropertyChanged("indType2"); } }
        }
        public double indYuzde2
        {
            get { return this._indYuzde2; }
            set { if (this._indYuzde2 != value) { this._indYuzde2 = value; OnPropertyChanged("indYuzde2"); } }
        }
        public double indTutar2
        {
            get { return this._indTutar2; }
            set { if (this._indTutar2 != value) { this._indTutar2 = value; OnPropertyChanged("indTutar2"); } }
        }
        #endregion

        #region Event Declerations
        /// <summary>
        /// A parameterless delegate nested in baseFicheDetail; outside code names it
        /// baseFicheDetail.eventVoidHandler.
        /// </summary>
        public delegate void eventVoidHandler();
        #endregion

        #region Constructor

        /// <summary>
        /// Does nothing, because every default comes from the field initializers, including a fresh
        /// empty SL list. XmlSerializer needs this public parameterless constructor to create lines
        /// when reading XML.
        /// </summary>
        public baseFicheDetail()
        {

        }
        #endregion
    }

    /// <summary>
    /// One serial or lot entry, with the same guarded setters as baseFicheDetail, plus a shallow
    /// copy through Clone.
    /// </summary>
    public class baseSerialLot : BaseClass, ICloneable
    {
        #region Degiskenler
        private int _sourceLineRef = 0;
        private int _sourceSLRef = 0;
        private int _SeriLotType = 0;
        private string _SeriLotNo = "";
        private string _stokYeri = "";
        private string _destStokYeri = "";
        private double _Amount = 0.0;
        /// <summary>
        /// Nullable dates compare with the lifted !=, so null to null raises nothing, while null to
        /// a date, or one date to a different date, does.
        /// </summary>
        private DateTime? _expDate = null;
        private DateTime? _readDate = null;
        #endregion

        #region Properties
        public int sourceLineRef
        {
            get { return this._sourceLineRef; }
            set { if (this._sourceLineRef != value) { this._sourceLineRef = value; OnPropertyChanged("sourceLineRef"); } }
        }
        public int sourceSLRef
        {
            get { return this._sourceSLRef; }
            set { if (this._sourceSLRef != value) { this._sourceSLRef = value; OnPropertyChanged("sourceSLRef"); } }
        }
        public int SeriLotType
        {
            get { return this._SeriLotType; }
            set { if (this._SeriLotType != value) { this._SeriLotType = value; OnPropertyChanged("SeriLotType"); } }
        }
        public string SeriLotNo
        {
            get { return this._SeriLotNo; }
            set { if (this._SeriLotNo != value) { this._SeriLotNo = value; OnPropertyChanged("SeriLotNo"); } }
        }
        public string stokYeri
        {
            get { return this._stokYeri; }
            set { if (this._stokYeri != value) { this._stokYeri = value; OnPropertyChanged("stokYeri"); } }
        }
        public string destStokYeri
        {
            get { return this._destStokYeri; }
            set { if (this._destStokYeri != value) { this._destStokYeri = value; OnPropertyChanged("destStokYeri"); } }
        }
        public double Amount
        {
            get { return this._Amount; }
            set { if (this._Amount != value) { this._Amount = value; OnPropertyChanged("Amount"); } }
        }
        public DateTime? expDate
        {
            get { return this._expDate; }
            set { if (this._expDate != value) { this._expDate = value; OnPropertyChanged("expDate"); } }
        }
        public DateTime? readDate
        {
            get { return this._readDate; }
            set { if (this._readDate != value) { this._readDate = value; OnPropertyChanged("readDate"); } }
        }

        /// <summary>
        /// tempMasterFisLineId and hareketLogoID store ids without calling OnPropertyChanged, so no
        /// property-change call happens when they change. hareketLogoID does not even compare
        /// before storing.
        /// </summary>
        private int _tempMasterFisLineId = 0;
        public int tempMasterFisLineId
        {
            get { return this._tempMasterFisLineId; }
            set { if (this._tempMasterFisLineId != value) { this._tempMasterFisLineId = value; } }
        }
        #endregion


        /// <summary>
        /// An explicit ICloneable member that forwards to the typed Clone, so callers holding a
        /// baseSerialLot get a typed copy without a cast.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone copies every field, including those declared in BaseClass, in one step
        /// without running any setter, so the copy raises no notification. The strings and nullable
        /// dates here are immutable or value types, so editing the copy's properties leaves the
        /// source entry unchanged.
        /// </summary>
        public baseSerialLot Clone()
        {
            return (baseSerialLot)this.MemberwiseClone();
        }

        int _hareketLogoID;
        public int hareketLogoID
        {
            get
            {
                return _hareketLogoID;
            }

            set
            {
                _hareketLogoID = value;
            }
        }
    }



}
