/*
 * Model for a single record tied to cariID, kasaID and plasiyerID, with an amount in tutar and
 * descriptive text. Most setters store the value and raise PropertyChanged under the property's
 * own name so bound controls refresh. The ID properties and createTarih raise nothing. There is no
 * line list or total calculation; tutar is set directly.
 */
using System;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsNakitTahsilat : BusinessObjectBase
    {

        #region Public Tanımlamalar

        private string _cariKod;
        private string _cariAdi;
        private double _cariBakiye = 0;
        /// <summary>
        /// This is a plain field, so setting it raises no change notification.
        /// </summary>
        public DateTime createTarih;
        public Int32 nakitTahsilatID { get; set; }
        public Int32 cariID { get; set; }
        public string cariKod
        {
            get {return _cariKod; }
            set
            {
                _cariKod = value;
                OnPropertyChanged("cariKod");
            }
        }
        public string cariAdi
        {
            get { return _cariAdi; }
            set
            {
                _cariAdi = value;
                OnPropertyChanged("cariAdi");
            }
        }
        public double cariBakiye
        {
            get { return _cariBakiye; }
            set
            {
                _cariBakiye = value;
                OnPropertyChanged("cariBakiye");
            }
        }
        /// <summary>
        /// Defaults to today's date with no time part, unlike the documents that use DateTime.Now.
        /// </summary>
        private DateTime _tarih = DateTime.Today;
        public DateTime tarih
        {
            get { return _tarih; }
            set
            {
                _tarih = value;
                OnPropertyChanged("tarih");
            }
        }
        /// <summary>
        /// The backing field is public, so writing _aciklama directly bypasses the setter and
        /// raises no notification.
        /// </summary>
        public string _aciklama = "";
        public string aciklama
        {
            get { return _aciklama; }
            set
            {
                _aciklama = value;
                OnPropertyChanged("aciklama");
            }
        }
        /// <summary>
        /// The same holds here: direct writes to _genelAciklama skip the genelAciklama
        /// notification.
        /// </summary>
        public string _genelAciklama = "";
        public string genelAciklama
        {
            get { return _genelAciklama; }
            set
            {
                _genelAciklama = value;
                OnPropertyChanged("genelAciklama");
            }
        }
        public Int32 projeID { get; set; }

        private string _projeKod;
        public string projeKod
        {
            get { return _projeKod; }
            set
            {
                _projeKod = value;
                OnPropertyChanged("projeKod");
            }
        }

        private string _projeAdi;
        public string projeAdi
        {
            get { return _projeAdi; }
            set
            {
                _projeAdi = value;
                OnPropertyChanged("projeAdi");
            }
        }

        private double _tutar;
        public double tutar
        {
            get { return _tutar; }
            set
            {
                _tutar = value;
                OnPropertyChanged("tutar");
            }
        }
        /// <summary>
        /// These are plain auto-properties, so changing kasaID or plasiyerID raises no
        /// notification.
        /// </summary>
        public Int32 kasaID { get; set; }
        public Int32 plasiyerID { get; set; }
        #endregion Public Tanımlamalar
    }
}
