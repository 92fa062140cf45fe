/*
 * Holds the data of a bank incoming transfer document. Its header fields cover the date, number,
 * codes, division, department and total debit. Its transaction fields cover the bank account,
 * client, dates, debit and credit, amount and payment codes. The rates, tracking number and
 * explanations come from BaseClass. Only FicheDate, Notes1, ProjectCode, ProjectName and
 * ClientCode raise change notifications. The other members are plain auto-properties or public
 * fields, so a bound view does not see later changes to them.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace AdminLogoObjectService.Siniflar
{
    public class clsBankIncomingTransfer : BaseClass
    {
        /// <summary>
        /// This is a public field, not a property. It stays DateTime.MinValue until it is assigned,
        /// and property-based data binding does not see it.
        /// </summary>
        public DateTime CreDate;

        /// <summary>
        /// Set when the object is constructed to today's date, with the time part at midnight.
        /// </summary>
        private DateTime _FicheDate = DateTime.Today;
        public DateTime FicheDate
        {
            get { return _FicheDate; }
            set
            {
                _FicheDate = value;
                OnPropertyChanged("FicheDate");
            }
        }

        public string FicheNo { get; set; }
        public string SpeCode { get; set; }
        public string CyphCode { get; set; }
        public short Division { get; set; }
        public short Department { get; set; }
        public short Type { get; set; }
        public double TotalDebit { get; set; }

        /// <summary>
        /// Defaults to an empty string. The neighbouring ProjectCode, ProjectName and ClientCode
        /// have no initializer and default to null.
        /// </summary>
        private string _Notes1 = "";
        public string Notes1
        {
            get { return _Notes1; }
            set
            {
                _Notes1 = value;
                OnPropertyChanged("Notes1");
            }
        }

        public Int32 SalesmanRef { get; set; }
        public Int32 ProjectRef { get; set; }

        private string _ProjectCode;
        public string ProjectCode
        {
            get { return _ProjectCode; }
            set
            {
                _ProjectCode = value;
                OnPropertyChanged("ProjectCode");
            }
        }

        private string _ProjectName;

        public string ProjectName
        {
            get { return _ProjectName; }
            set
            {
                _ProjectName = value;
                OnPropertyChanged("ProjectName");
            }
        }

        public short TransType { get; set; }
        public string TranNo { get; set; }
        public string BankAccCode { get; set; }
        public Int32 ClientRef { get; set; }

        private string _ClientCode;
        public string ClientCode
        {
            get { return _ClientCode; }
            set
            {
                _ClientCode = value;
                OnPropertyChanged("ClientCode");
            }
        }

        /// <summary>
        /// These four dates are public fields, like CreDate. Each stays DateTime.MinValue unless
        /// the caller assigns it.
        /// </summary>
        public DateTime TransDate;
        public DateTime DueDate;
        public DateTime PayDate;
        public DateTime DiscountDueDate;

        public short TrCode { get; set; }
        public short ModuleNr { get; set; }
        public string Description { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public double Amount { get; set; }
        public short BankProcType { get; set; }
        public short BnCrdType { get; set; }
        public short TransDivision { get; set; }
        public short PayModuleNr { get; set; }
        public short PaySign { get; set; }
        public short PayTrCode { get; set; }
        public double PayTrRate { get; set; }

        #region CONSTRUCTOR

        /// <summary>
        /// Does nothing beyond the field initializers, so FicheDate and the empty Notes1 are the
        /// only set defaults.
        /// </summary>
        public clsBankIncomingTransfer()
        {
        }

        #endregion


    }
}
