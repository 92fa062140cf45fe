/*
 * Holds one collection entry with no calculation: customer ID, code, name and balance, date, two
 * descriptions, project, amount and plasiyerID. Properties backed by fields call OnPropertyChanged
 * on each set. The ID properties and createTarih do not.
 */
using System;
using AdminLogoObjectService.General;


namespace AdminLogoObjectService.Siniflar
{
    public class clsKrediKartiTahsilat : BusinessObjectBase
    {
        #region Values
        string _cariKod = "";
        string _cariAdi = "";
        double _cariBakiye = 0;
        string _projeKod = "";
        string _projeAdi = "";
        double _tutar = 0;
        #endregion

        #region Properties
        public int krediKartiTahsilatID { get; set; }
        public int cariID { get; set; }
        public string cariKod
        {
            get { return _cariKod; }
            set { _cariKod = value; OnPropertyChanged("cariKod"); }
        }
        public string cariAdi
        {
            get { return _cariAdi; }
            set { _cariAdi = value; OnPropertyChanged("cariAdi"); }
        }
        public double cariBakiye
        {
            get { return _cariBakiye; }
            set { _cariBakiye = value; OnPropertyChanged("cariBakiye"); }
        }
        /// <summary>
        /// Defaults to DateTime.Today, so a new entry carries midnight of the current day rather
        /// than the current time.
        /// </summary>
        DateTime _tarih = DateTime.Today;
        public DateTime tarih { get { return _tarih; } set { _tarih = value; OnPropertyChanged("tarih"); } }
        public DateTime createTarih;
        /// <summary>
        /// The backing fields are public. Writing _aciklama or _genelAciklama directly skips the
        /// change notice that the properties raise.
        /// </summary>
        public string _aciklama = "";
        public string aciklama
        {
            get { return _aciklama; }
            set { _aciklama = value; OnPropertyChanged("aciklama"); }
        }
        public string _genelAciklama = "";
        public string genelAciklama
        {
            get { return _genelAciklama; }
            set { _genelAciklama = value; OnPropertyChanged("genelAciklama"); }
        }

        public int projeID { get; set; }
        public string projeKod
        {
            get { return _projeKod; }
            set { _projeKod = value; OnPropertyChanged("projeKod"); }
        }
        public string projeAdi
        {
            get { return _projeAdi; }
            set { _projeAdi = value; OnPropertyChanged("projeAdi"); }
        }
        public double tutar
        {
            get { return _tutar; }
            set { _tutar = value; OnPropertyChanged("tutar"); }
        }

        public int plasiyerID { get; set; }

        #endregion
    }
}
