/*
 * Declares a COM interface for a connection object that logs in to a firm and period, creates
 * query and data objects, and reports errors and connection state. Each member is bound by its
 * DispId, so those numbers must stay as declared.
 */
namespace UnityObjects
{
    using System;
    using System.Runtime.InteropServices;

    [TypeIdentifier, ComImport, Guid("2CA7467C-17A1-414C-ABA5-262D8B8ABD38")]
    public interface IUnityApplication
    {
        [DispId(6)]
        void Disconnect();
        [DispId(17)]
        bool Login([In, MarshalAs(UnmanagedType.BStr)] string UserName, [In, MarshalAs(UnmanagedType.BStr)] string Password, [In] int FirmNr, [In] int PeriodNr = 0);
        [DispId(3)][return: MarshalAs(UnmanagedType.Interface)]
        Query NewQuery();
        [DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
        Data NewDataObject([In] DataObjectType DataObject);
        [DispId(5)]
        int GetLastError();
        [DispId(23)][return: MarshalAs(UnmanagedType.BStr)]
        string GetLastErrorString();
        [DispId(62)]
        void LogoDB([In, MarshalAs(UnmanagedType.BStr)] string fName);
        [DispId(201)][return: MarshalAs(UnmanagedType.BStr)]
        string GetTableName([In] int tNr, [In] int fNr, [In] int pNr);

        int CurrentFirm { [DispId(13)] get; }
        int ActivePeriod { [DispId(15)] get; }
        /// <summary>
        /// Getter and setter share DispId 0x10, forming one dispatch property.
        /// </summary>
        bool Connected { [DispId(0x10)][param: In] set; [DispId(0x10)] get; }
    }
}
