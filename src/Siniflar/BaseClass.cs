/*
 * Adds a shared set of document fields to BusinessObjectBase and a dispose pattern that subclasses
 * inherit. The fields are a tracking number, a customer order number, two rates, two currency
 * selection values and four explanation lines. Each setter stores its value and then calls
 * OnPropertyChanged with the property's own name, so bound views refresh. Dispose() and the
 * finalizer both go through the virtual Dispose(bool), and a private flag lets that method run its
 * body only once.
 */
using System;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class BaseClass : BusinessObjectBase
    {
        /// <summary>
        /// Starts as an empty string rather than null. The setter does not compare old and new
        /// values, so every assignment raises the notification, even one that changes nothing.
        /// </summary>
        private string _DocTrackingNr = "";
        public string DocTrackingNr
        {
            get { return _DocTrackingNr; }
            set
            {
                _DocTrackingNr = value;
                OnPropertyChanged("DocTrackingNr");
            }
        }

        /// <summary>
        /// Unlike the string fields around it, this one has no initializer, so it stays null until
        /// it is set.
        /// </summary>
        private string _CustOrdNo;
        public string CustOrdNo
        {
            get { return _CustOrdNo; }
            set
            {
                _CustOrdNo = value;
                OnPropertyChanged("CustOrdNo");
            }
        }


        private double _RcRate;
        public double RcRate
        {
            get { return _RcRate; }
            set
            {
                _RcRate = value;
                OnPropertyChanged("RcRate");
            }
        }

        private double _TcRate;
        public double TcRate
        {
            get { return _TcRate; }
            set
            {
                _TcRate = value;
                OnPropertyChanged("TcRate");
            }
        }

        private short _CurrTransaction;
        public short CurrTransaction
        {
            get { return _CurrTransaction; }
            set
            {
                _CurrTransaction = value;
                OnPropertyChanged("CurrTransaction");
            }
        }

        /// <summary>
        /// A new object starts with 1 here and 0 in CurrselDetails unless the caller assigns other
        /// values.
        /// </summary>
        private short _CurrselTotal = 1;
        public short CurrselTotal
        {
            get { return _CurrselTotal; }
            set
            {
                _CurrselTotal = value;
                OnPropertyChanged("CurrselTotal");
            }
        }

        private short _CurrselDetails = 0;
        public short CurrselDetails
        {
            get { return _CurrselDetails; }
            set
            {
                _CurrselDetails = value;
                OnPropertyChanged("CurrselDetails");
            }
        }

        /// <summary>
        /// Explanation1 through Explanation4 all default to an empty string, so readers get ""
        /// rather than null before any assignment.
        /// </summary>
        private string _Explanation1 = "";
        public string Explanation1
        {
            get { return _Explanation1; }
            set
            {
                _Explanation1 = value;
                OnPropertyChanged("Explanation1");
            }
        }

        private string _Explanation2 = "";
        public string Explanation2
        {
            get { return _Explanation2; }
            set
            {
                _Explanation2 = value;
                OnPropertyChanged("Explanation2");
            }
        }

        private string _Explanation3 = "";
        public string Explanation3
        {
            get { return _Explanation3; }
            set
            {
                _Explanation3 = value;
                OnPropertyChanged("Explanation3");
            }
        }

        private string _Explanation4 = "";
        public string Explanation4
        {
            get { return _Explanation4; }
            set
            {
                _Explanation4 = value;
                OnPropertyChanged("Explanation4");
            }
        }


        /// <summary>
        /// Runs the managed-cleanup path, then tells the garbage collector that the finalizer no
        /// longer needs to run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is the override point for subclasses. The disposing argument is true when called
        /// from Dispose() and false when called from the finalizer. The flag makes the second and
        /// later calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
            }
            disposed = true;
        }

        /// <summary>
        /// This fallback runs only when Dispose() was never called, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~BaseClass()
        {
            Dispose(false);
        }

        /// <summary>
        /// The flag is private, so a subclass that overrides Dispose(bool) cannot read it and needs
        /// its own guard.
        /// </summary>
        private bool disposed = false;


    }
}
