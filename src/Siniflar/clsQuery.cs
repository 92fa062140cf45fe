/*
 * Holds a query text that defaults to an empty string and raises a change notification when set,
 * alongside the inherited document fields.
 */
using System.Data.SqlClient;
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsQuery : BaseClass
    {
        private string _Query = "";
        public string Query
        {
            get { return _Query; }
            set
            {
                _Query = value;
                OnPropertyChanged("Query");
            }
        }
    }
}
