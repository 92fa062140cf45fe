/*
 * Models an order with header fields, a detay list of lines that each carry their own indirim
 * list, and a genelIndirim list that applies to the whole document. Most setters call
 * OnPropertyChanged, and the tutar, indirim and kdv total setters also announce Net. TotalCal
 * computes all the totals. It prices each line, chains each line's clsIndirim entries on a
 * shrinking base, and then chains the genelIndirim entries on what remains of the document. It
 * spreads that general discount back over the lines by ratio and computes each line's kdvTutar. A
 * clsIndirim recomputes its own tutar or yuzde whenever one of its inputs is set, and TotalCal
 * relies on this when it assigns matrah.
 */
using System;
using System.ComponentModel;

namespace AdminLogoObjectService.Siniflar
{
    public class clsOnlineSiparis : General.BusinessObjectBase
    {
        private double _toplamMiktar;
        private double _toplamTutar;
        private double _toplamIndirim;
        private double _toplamKdv;
        private string _cariKod;
        private string _cariAdi;
        private double _cariBakiye;
        private string _projeKod;
        private string _projeAdi;
        private string _belgeNo = "";
        private DateTime _tarih = DateTime.Now;
        private string _aciklama1 = "";
        private string _aciklama2 = "";
        private string _aciklama3 = "";
        private string _aciklama4 = "";
        public DateTime createTarih;
        public int plasiyerID;
        private string _plasiyerKod;
        private string _plasiyerAdi;
        /// <summary>
        /// _genelPara starts at 1, while _satirPara, _islemDovizKodu and _islemDovizKuru start at
        /// zero.
        /// </summary>
        private short _genelPara = 1;
        private short _satirPara;
        private short _islemDovizKodu;
        private double _islemDovizKuru;

        private string _fisNo;
        private DateTime _fisTarih = DateTime.Now;
        private string _ozelKod;
        private string _depoAdi;

        public int siparisID { get; set; }
        public double toplamMiktar
        {
            set
            {
                _toplamMiktar = value;
                this.OnPropertyChanged("toplamMiktar");
            }
            get
            {
                return _toplamMiktar;
            }
        }
        public double toplamTutar
        {
            set
            {
                _toplamTutar = value;
                this.OnPropertyChanged("toplamTutar");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamTutar;
            }
        }
        public double toplamIndirim
        {
            set
            {
                _toplamIndirim = value;
                this.OnPropertyChanged("toplamIndirim");
                this.OnPropertyChanged("GenelIndirim");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamIndirim;
            }
        }
        public double toplamKdv
        {
            set
            {
                _toplamKdv = value;
                this.OnPropertyChanged("toplamKdv");
                this.OnPropertyChanged("Net");
            }
            get
            {
                return _toplamKdv;
            }
        }
        /// <summary>
        /// Returns the same backing value as toplamIndirim, which after TotalCal holds both the
        /// line discounts and the general discounts.
        /// </summary>
        public double GenelIndirim
        {
            get
            {
                return _toplamIndirim;
            }
        }
        /// <summary>
        /// Derived on every read. With the TotalCal example figures, 100 minus 14.5 plus 17.1 gives
        /// 102.6.
        /// </summary>
        public double Net
        {
            get
            {
                return toplamTutar - toplamIndirim + toplamKdv;
            }
        }
        /// <summary>
        /// Sums the genelIndirim amounts at read time. Inside TotalCal it is read after each
        /// entry's matrah has been reassigned, so type 1 entries reflect the current base.
        /// </summary>
        public double genelIndirimToplami
        {
            get
            {
                double genelIndirimToplami = 0;
                for (int i = 0; i < genelIndirim.Count; i++)
                    genelIndirimToplami += genelIndirim[i].tutar;
                return genelIndirimToplami;
            }
        }
        public int cariID { get; set; }
        public string cariKod
        {
            set
            {
                _cariKod = value;
                this.OnPropertyChanged("cariKod");
            }
            get
            {
                return _cariKod;
            }
        }
        public string cariAdi
        {
            set
            {
                _cariAdi = value;
                this.OnPropertyChanged("cariAdi");
            }
            get
            {
                return _cariAdi;
            }
        }
        public double cariBakiye
        {
            set
            {
                _cariBakiye = value;
                this.OnPropertyChanged("cariBakiye");
            }
            get
            {
                return _cariBakiye;
            }
        }
        public int projeID { get; set; }
        public string projeKod
        {
            set
            {
                _projeKod = value;
                this.OnPropertyChanged("projeKod");
            }
            get
            {
                return _projeKod;
            }
        }
        public string projeAdi
        {
            set
            {
                _projeAdi = value;
                this.OnPropertyChanged("projeAdi");
            }
            get
            {
                return _projeAdi;
            }
        }
        public string belgeNo
        {
            set
            {
                _belgeNo = value;
                this.OnPropertyChanged("belgeNo");
            }
            get
            {
                return _belgeNo;
            }
        }
        public DateTime tarih
        {
            set
            {
                _tarih = value;
                this.OnPropertyChanged("tarih");
            }
            get
            {
                return _tarih;
            }
        }
        public string aciklama1
        {
            set
            {
                _aciklama1 = value;
                this.OnPropertyChanged("aciklama1");
            }
            get
            {
                return _aciklama1;
            }
        }
        public string aciklama2
        {
            set
            {
                _aciklama2 = value;
                this.OnPropertyChanged("aciklama2");
            }
            get
            {
                return _aciklama2;
            }
        }
        public string aciklama3
        {
            set
            {
                _aciklama3 = value;
                this.OnPropertyChanged("aciklama3");
            }
            get
            {
                return _aciklama3;
            }
        }
        public string aciklama4
        {
            set
            {
                _aciklama4 = value;
                this.OnPropertyChanged("aciklama4");
            }
            get
            {
                return _aciklama4;
            }
        }
        public int depoID { get; set; }
        /// <summary>
        /// Trace: a line with birimFiyat 10 and miktar 10 has tutar 100. A 10 percent line discount
        /// takes 10, and a 5 percent general discount on the remaining 90 takes 4.5, which gives
        /// toplamIndirim 14.5. The ratio is 4.5 / 90 = 0.05, so the line toplam is 100 - 10 - 4.5 =
        /// 85.5. With kdv 20, toplamKdv is 17.1.
        /// </summary>
        public void TotalCal()
        {
            // tutar is a running base. It is reused first for each line's discount chain and then
            // for the document-level chain.
            double tutar = 0;
            try
            {
                //Toplamlar sıfırlanıyor.
                toplamMiktar = 0;
                toplamTutar = 0;
                toplamIndirim = 0;
                toplamKdv = 0;
                int i, j;
                // satırların indirimleri hesaplanır
                for (i = 0; i < detay.Count; i++)
                {
                    /*satır tutarı*/
                    detay[i].tutar = Math.Round((detay[i].birimFiyat * detay[i].miktar), 2);
                    // iskontolar hesaplanıyor
                    tutar = detay[i].tutar;

                    // Each entry takes as matrah the amount left after the entries before it, so
                    // percentages compound: on 100, two 10 percent entries give 10 and then 9.
                    // Assigning matrah makes the entry recompute its tutar before that tutar is
                    // subtracted, and sira is renumbered by list position.
                    for (j = 0; j < detay[i].indirim.Count; j++)
                    {
                        detay[i].indirim[j].matrah = tutar;
                        detay[i].indirim[j].sira = j + 1;
                        tutar -= detay[i].indirim[j].tutar;
                        toplamIndirim += detay[i].indirim[j].tutar;
                    }

                    toplamMiktar += detay[i].miktar;
                    toplamTutar += detay[i].tutar;
                }
                //alt iskontolar
                tutar = toplamTutar - toplamIndirim;
                for (int k = 0; k < genelIndirim.Count; k++)
                {

                    genelIndirim[k].matrah = tutar;
                    genelIndirim[k].sira = k + 1;
                    tutar -= genelIndirim[k].tutar;
                    toplamIndirim += genelIndirim[k].tutar;
                }
                // indirimler is the general discount alone. Adding it back gives toplam, the sum
                // of the line amounts after line discounts only, which is the base the ratio is
                // taken from.
                double indirimler = genelIndirimToplami;
                double toplam = toplamTutar - toplamIndirim + indirimler;
                // When that base is zero, the guard sets the ratio to 0, so the division never
                // runs.
                double satirOran = toplam != 0 ? indirimler / toplam : 0;
                for (int k = 0; k < detay.Count; k++)
                {
                    // Each line's toplam is its amount after its own discounts, minus its share of
                    // the general discount rounded to two decimals. Because each share is rounded
                    // on its own, the shares may differ by a cent from the general discount total.
                    detay[k].toplam = detay[k].tutar - detay[k].indirimToplami - Math.Round((detay[k].tutar - detay[k].indirimToplami) * satirOran, 2);

                    // kdv is used as a percentage. Each line's kdvTutar is rounded before it is
                    // summed, so toplamKdv is a sum of rounded amounts.
                    detay[k].kdvTutar = Math.Round((detay[k].toplam * detay[k].kdv) / 100, 2);
                    toplamKdv += detay[k].kdvTutar;
                }

            }
            catch (Exception)
            {

            }
        }
        public string plasiyerKod
        {
            set
            {
                _plasiyerKod = value;
                this.OnPropertyChanged("plasiyerKod");
            }
            get
            {
                return _plasiyerKod;
            }
        }
        public string plasiyerAdi
        {
            set
            {
                _plasiyerAdi = value;
                this.OnPropertyChanged("plasiyerAdi");
            }
            get
            {
                return _plasiyerAdi;
            }
        }
        public short genelPara
        {
            set
            {
                _genelPara = value;
                this.OnPropertyChanged("genelPara");
            }
            get
            {
                return _genelPara;
            }
        }
        public short satirPara
        {
            set
            {
                _satirPara = value;
                this.OnPropertyChanged("satirPara");
            }
            get
            {
                return _satirPara;
            }
        }
        public short islemDovizKodu
        {
            set
            {
                _islemDovizKodu = value;
                this.OnPropertyChanged("islemDovizKodu");
            }
            get
            {
                return _islemDovizKodu;
            }
        }
        public double islemDovizKuru
        {
            set
            {
                _islemDovizKuru = value;
                this.OnPropertyChanged("islemDovizKuru");
            }
            get
            {
                return _islemDovizKuru;
            }
        }
        public string fisNo
        {
            set
            {
                _fisNo = value;
                this.OnPropertyChanged("fisNo");
            }
            get
            {
                return _fisNo;
            }
        }
        public string ozelKod
        {
            set
            {
                _ozelKod = value;
                this.OnPropertyChanged("ozelKod");
            }
            get
            {
                return _ozelKod;
            }
        }
        public string depoAdi
        {
            set
            {
                _depoAdi = value;
                this.OnPropertyChanged("depoAdi");
            }
            get
            {
                return _depoAdi;
            }
        }
        public DateTime fisTarih
        {
            set
            {
                _fisTarih = value;
                this.OnPropertyChanged("fisTarih");
            }
            get
            {
                return _fisTarih;
            }
        }
        /// <summary>
        /// Returns true as soon as any line has miktar above zero. It returns false for an empty
        /// list or when every line has miktar at zero or below.
        /// </summary>
        public bool GirelenBilgiVarmi
        {
            get
            {
                for (int i = 0; i < detay.Count; i++)
                {
                    if (detay[i].miktar > 0)
                        return true;
                }
                return false;
            }
        }
        //***********************************************************************************************        
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
        /// <summary>
        /// The document-level discount chain. Its order decides which base each entry gets in
        /// TotalCal.
        /// </summary>
        public BindingList<clsIndirim> genelIndirim = new BindingList<clsIndirim>();

        // Siparis Detay
        public class clsIndirim : General.BusinessObjectBase
        {
            /// <summary>
            /// _sira starts at 1 for a new entry, and TotalCal overwrites it with the entry's
            /// position in its list.
            /// </summary>
            private int _sira = 1;
            private int _type;
            private double _yuzde;
            private double _tutar;
            private double _matrah;
            public int sira
            {
                set { _sira = value; this.OnPropertyChanged("sira"); }
                get { return _sira; }
            }
            public int type
            {
                set { _type = value; hesapla(); }
                get { return _type; }
            }
            public double yuzde
            {
                set { _yuzde = value; hesapla(); }
                get { return _yuzde; }
            }
            public double tutar
            {
                set { _tutar = value; hesapla(); }
                get { return _tutar; }
            }
            public double matrah
            {
                set { _matrah = value; hesapla(); }
                get { return _matrah; }
            }
            /// <summary>
            /// Runs on every input change and raises matrah, tutar and yuzde each time, even when a
            /// value is unchanged.
            /// </summary>
            private void hesapla()
            {
                switch (type)
                {
                    case 0:
                        _yuzde = 0;
                        _tutar = 0;
                        break;
                    case 1:
                        _tutar = Math.Round((_matrah * _yuzde) / 100, 2);
                        break;
                    case 2:
                        // A zero matrah gives yuzde 0 instead of dividing by zero.
                        _yuzde = _matrah != 0 ? (_tutar * 100) / _matrah : 0;
                        break;
                }
                this.OnPropertyChanged("matrah");
                this.OnPropertyChanged("tutar");
                this.OnPropertyChanged("yuzde");

            }
        }
        public class clsDetay : General.BusinessObjectBase
        {
            /// <summary>
            /// The line's own discount chain. TotalCal applies it in list order on the line's
            /// tutar.
            /// </summary>
            public BindingList<clsIndirim> indirim = new BindingList<clsIndirim>();
            private double _toplam;
            public int orderID { get; set; }
            public int stokID { get; set; }
            public int satirNo { get; set; }
            public string stokKod { get; set; }
            public string stokAdi { get; set; }
            public double miktar { get; set; }
            public double sipMiktar { get; set; }
            public double karMiktar { get; set; }
            /// <summary>
            /// Derived on read, for example 10 - 4 - 3 = 3. It goes negative when miktar exceeds
            /// what remains.
            /// </summary>
            public double kalanMiktar { get { return sipMiktar - karMiktar - miktar; } }
            public string birim { get; set; }
            public double birimFiyat { get; set; }
            public double tutar { get; set; }
            /// <summary>
            /// Sums the entries' current tutar. TotalCal reads it only after the line chain has
            /// been recomputed.
            /// </summary>
            public double indirimToplami
            {
                get
                {
                    double indirimToplami = 0;
                    for (int i = 0; i < indirim.Count; i++)
                        indirimToplami += indirim[i].tutar;
                    return indirimToplami;
                }
            }
            public double kdv { get; set; }
            public double kdvTutar { get; set; }
            public double CON1 { get; set; }
            public double CON2 { get; set; }
            public double USREF { get; set; }
            public double UOMREF { get; set; }
            /// <summary>
            /// toplam is written by TotalCal, and its setter is the only line-level property here
            /// that raises a change.
            /// </summary>
            public double toplam
            {
                set { _toplam = value; this.OnPropertyChanged("toplam"); }
                get { return _toplam; }
            }
        }

    }
}
