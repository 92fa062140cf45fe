/*
 * Models a production document that holds input lines in detay and one separate baseFicheDetail,
 * uretilecekMalzeme. TotalCal prices each input line and sums quantities and amounts.
 * uretilecekMalzeme is not part of those sums.
 */
using AdminLogoObjectService.General;
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsHizliUretimFisi : BaseClass
    {
        /// <summary>
        /// Starts as "~", and unlike DoCode its setter raises no change notification.
        /// </summary>
        string _fisNo = "~";
        public string fisNo
        {
            get { return _fisNo; }
            set { _fisNo = value; }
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
        /// <summary>
        /// A plain field with no notification.
        /// </summary>
        public DateTime createTarih;
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        public baseFicheDetail uretilecekMalzeme = new baseFicheDetail();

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

        /// <summary>
        /// Resets the two totals and then, for each line, sets tutar to Price × Amount rounded to 2
        /// decimals before adding it in; Price 2.5 with Amount 3 adds 7.50. Any exception is caught
        /// and ignored, leaving the totals partly summed.
        /// </summary>
        public void TotalCal()
        {
            try
            {
                toplamMiktar = 0;
                toplamTutar = 0;


                for (int i = 0; i < detay.Count; i++)
                {
                    detay[i].tutar = Math.Round(detay[i].Price * detay[i].Amount, 2);
                    toplamMiktar += detay[i].Amount;
                    toplamTutar += detay[i].tutar;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Adds no members of its own to baseFicheDetail.
        /// </summary>
        public class clsDetay : baseFicheDetail
        {
        }
        /// <summary>
        /// Not read or set by TotalCal.
        /// </summary>
        public int cikisDepoID { get; set; }
    }

}
