/*
 * Holds a document header (fisNo, fisTarih, DoCode, SourceIndex, DestIndex) and a BindingList of
 * detail lines for data binding. The fisNo, fisTarih and DoCode setters raise OnPropertyChanged
 * with their own property names. id, SourceIndex and DestIndex are plain auto-properties that
 * raise no notification. Each clsDetay line mostly holds item, unit, conversion, client, project
 * and status values as plain properties.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml.Serialization;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    #region Talep
    public class clsDemand : BaseClass
    {
        public clsDemand()
        {
            // Sets the backing field directly, so no change notification is raised during
            // construction.
            _fisTarih = DateTime.Now;
        }
        public int id { get; set; }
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
        private DateTime _fisTarih;
        public DateTime fisTarih
        {
            get { return _fisTarih; }
            set
            {
                _fisTarih = value;
                OnPropertyChanged("fisTarih");
            }
        }
        public int SourceIndex { get; set; }
        public int DestIndex { get; set; }
        /// <summary>
        /// Starts as an empty string, whereas fisNo stays null until assigned.
        /// </summary>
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


        #region talep detay
        /// <summary>
        /// Only ProcureDate raises a change notification, and it defaults to the moment the line
        /// object is created.
        /// </summary>
        public class clsDetay : AdminLogoObjectService.General.BusinessObjectBase
        {
            public int ItemRef { get; set; }
            public short CardType { get; set; }
            public string ItemCode { get; set; }
            public string ItemName { get; set; }
            public double Amount { get; set; }
            public double Price { get; set; }
            public string UnitCode { get; set; }
            public int Usref { get; set; }
            public int Uomref { get; set; }
            public double Conv1 { get; set; }
            public double Conv2 { get; set; }
            public short DivUnit { get; set; }
            public int ClientRef { get; set; }
            public int PayPlanRef { get; set; }
            private DateTime _ProcureDate = DateTime.Now;
            public DateTime ProcureDate
            {
                get { return _ProcureDate; }
                set
                {
                    _ProcureDate = value;
                    OnPropertyChanged("ProcureDate");
                }
            }
            public string Description { get; set; }
            public int CenterRef { get; set; }
            public int ProjectRef { get; set; }
            public int Status { get; set; }
        }
        #endregion
        /// <summary>
        /// Public field created for each instance and empty at construction.
        /// </summary>
        public BindingList<clsDetay> detay = new BindingList<clsDetay>();
    }

    #endregion
}
