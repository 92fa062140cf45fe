// Stand-in for the Logo ERP's UnityObjects COM API, which can't be had here (see README).
// Only the members that the service calls, written from those calls. Data lives in SQLite
// (Mono's Mono.Data.Sqlite): LogoDB(path) picks the file, default logo.db beside this assembly;
// a file that does not exist yet is created from seed.sql beside this assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;

namespace UnityObjects
{
    public enum DataObjectType
    {
        doMaterialSlip,
        doSalesDispatch,
        doPurchDispatch,
        doSalesInvoice,
        doSalesOrderSlip,
        doARAPVoucher,
        doSafeDepositTrans,
        doAccountsRP,
        doArpShipLic,
        doDemandPegging
    }

    public class UnityApplication
    {
        private static readonly string Dir = Path.GetDirectoryName(typeof(UnityApplication).Assembly.Location);
        private string dbPath = Path.Combine(Dir, "logo.db");
        private int lastError;
        private string lastErrorString = "";

        public bool Connected { get; set; }
        public int CurrentFirm { get; private set; }
        public int ActivePeriod { get; private set; }

        public void LogoDB(string fName)
        {
            dbPath = fName;
        }

        internal SqliteConnection Open()
        {
            bool seed = !File.Exists(dbPath);
            SqliteConnection con = new SqliteConnection("Data Source=" + dbPath + ";Version=3");
            con.Open();
            if (seed)
                using (SqliteCommand com = new SqliteCommand(File.ReadAllText(Path.Combine(Dir, "seed.sql")), con))
                    com.ExecuteNonQuery();
            return con;
        }

        public bool Login(string UserName, string Password, int FirmNr, int PeriodNr = 0)
        {
            Connected = false;
            using (SqliteConnection con = Open())
            {
                if (Scalar(con, "SELECT COUNT(*) FROM L_CAPIFIRM WHERE NR = @p0", FirmNr) == 0)
                    return Fail(1, "Firm " + FirmNr + " is not defined");
                if (Scalar(con, "SELECT COUNT(*) FROM L_CAPIUSER WHERE NAME = @p0 AND PASSWORD = @p1", UserName, Password) == 0)
                    return Fail(2, "Invalid user name or password");
            }
            lastError = 0;
            lastErrorString = "";
            CurrentFirm = FirmNr;
            ActivePeriod = PeriodNr;
            Connected = true;
            return true;
        }

        private bool Fail(int code, string text)
        {
            lastError = code;
            lastErrorString = text;
            return false;
        }

        /// <summary>A command whose @p0, @p1, ... take args.</summary>
        internal static SqliteCommand Command(SqliteConnection con, string sql, object[] args)
        {
            SqliteCommand com = new SqliteCommand(sql, con);
            for (int i = 0; i < args.Length; i++)
                com.Parameters.AddWithValue("@p" + i, args[i]);
            return com;
        }

        internal static long Scalar(SqliteConnection con, string sql, params object[] args)
        {
            using (SqliteCommand com = Command(con, sql, args))
                return Convert.ToInt64(com.ExecuteScalar());
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public int GetLastError()
        {
            return lastError;
        }

        public string GetLastErrorString()
        {
            return lastErrorString;
        }

        /// <summary>
        /// Only these five table numbers give a name in this stub, and any other number gives an
        /// empty string, while the Logo API maps many more of its tables to names.
        /// </summary>
        public string GetTableName(int tNr, int fNr, int pNr)
        {
            string firm = "LG_" + fNr.ToString("000") + "_";
            switch (tNr)
            {
                case 1: return firm + "ITEMS";
                case 15: return firm + "CLCARD";
                case 33: return firm + "KSCARD";
                case 70: return firm + "SLSMAN";
                case 229: return firm + "PROJECT";
                default: return "";
            }
        }

        public Data NewDataObject(DataObjectType DataObject)
        {
            return new Data(this, DataObject);
        }

        public Query NewQuery()
        {
            return new Query(this);
        }
    }

    public class Field
    {
        private Lines lines;
        public object Value { get; set; }

        /// <summary>A list field's lines; any field may hold them.</summary>
        public Lines Lines
        {
            get { return lines ?? (lines = new Lines()); }
        }

        internal bool HasLines
        {
            get { return lines != null; }
        }
    }

    public class Fields
    {
        internal readonly Dictionary<string, Field> Items = new Dictionary<string, Field>();

        public Field FieldByName(string name)
        {
            Field f;
            if (!Items.TryGetValue(name, out f))
                Items[name] = f = new Field();
            return f;
        }
    }

    public class Lines
    {
        private readonly List<Fields> items = new List<Fields>();

        public int Count
        {
            get { return items.Count; }
        }

        public Fields this[int index]
        {
            get { return items[index]; }
        }

        public void AppendLine()
        {
            items.Add(new Fields());
        }
    }

    public class ValidateError
    {
        public int ID { get; internal set; }
        public string Error { get; internal set; }
    }

    public class ValidateErrors
    {
        internal readonly List<ValidateError> Items = new List<ValidateError>();

        public int Count
        {
            get { return Items.Count; }
        }

        public ValidateError this[int index]
        {
            get { return Items[index]; }
        }
    }

    public class Data
    {
        private readonly UnityApplication app;
        private readonly DataObjectType type;

        public Fields DataFields { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorDesc { get; private set; }
        public string DBErrorDesc { get; private set; }
        public ValidateErrors ValidateErrors { get; private set; }

        internal Data(UnityApplication app, DataObjectType type)
        {
            this.app = app;
            this.type = type;
            New();
        }

        public void New()
        {
            DataFields = new Fields();
            ValidateErrors = new ValidateErrors();
            ErrorCode = 0;
            ErrorDesc = DBErrorDesc = "";
        }

        public bool Post()
        {
            ValidateErrors = new ValidateErrors();
            ErrorCode = 0;
            ErrorDesc = DBErrorDesc = "";
            Validate(DataFields);
            if (ValidateErrors.Count > 0)
                return false;

            using (SqliteConnection con = app.Open())
            using (SqliteTransaction tr = con.BeginTransaction())
            {
                try
                {
                    Field number;
                    if (DataFields.Items.TryGetValue("NUMBER", out number) && "~".Equals(number.Value))
                    {
                        long next = UnityApplication.Scalar(con, "SELECT COUNT(*) FROM POSTED WHERE FIRMNR = @p0 AND OBJTYPE = @p1", app.CurrentFirm, type.ToString());
                        do
                            number.Value = (++next).ToString("00000000");
                        while (UnityApplication.Scalar(con, "SELECT COUNT(*) FROM POSTED WHERE FIRMNR = @p0 AND OBJTYPE = @p1 AND NUMBER = @p2", app.CurrentFirm, type.ToString(), number.Value) > 0);
                    }
                    int reference = Insert(con, "INSERT INTO POSTED (FIRMNR, OBJTYPE, NUMBER) VALUES (@p0, @p1, @p2)", app.CurrentFirm, type.ToString(), number == null ? null : number.Value);
                    Store(con, reference, 0, DataFields);
                    tr.Commit();
                    return true;
                }
                catch (SqliteException e)
                {
                    tr.Rollback();
                    ErrorCode = (int)e.ErrorCode;
                    ErrorDesc = "Record could not be saved";
                    DBErrorDesc = e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Validation in this stub only reports list lines whose MASTER_CODE or ITEM_CODE is
        /// present but empty, recursing into nested lines, whereas Logo's own Post also checks the
        /// record against its firm data.
        /// </summary>
        private void Validate(Fields fields)
        {
            foreach (KeyValuePair<string, Field> f in fields.Items)
            {
                if (!f.Value.HasLines)
                    continue;
                for (int i = 0; i < f.Value.Lines.Count; i++)
                {
                    Fields line = f.Value.Lines[i];
                    foreach (string code in new[] { "MASTER_CODE", "ITEM_CODE" })
                        if (line.Items.ContainsKey(code) && string.IsNullOrEmpty(Convert.ToString(line.Items[code].Value)))
                            ValidateErrors.Items.Add(new ValidateError { ID = i + 1, Error = f.Key + " line " + (i + 1) + ": " + code + " is empty" });
                    Validate(line);
                }
            }
        }

        private static int Insert(SqliteConnection con, string sql, params object[] args)
        {
            using (SqliteCommand com = UnityApplication.Command(con, sql, args))
            {
                com.ExecuteNonQuery();
                com.CommandText = "SELECT last_insert_rowid()";
                return Convert.ToInt32(com.ExecuteScalar());
            }
        }

        /// <summary>Stores the fields of the record (lineRef 0) or of one line, then their lines.</summary>
        private static void Store(SqliteConnection con, int recRef, int lineRef, Fields fields)
        {
            fields.FieldByName("INTERNAL_REFERENCE").Value = lineRef == 0 ? recRef : lineRef;
            foreach (KeyValuePair<string, Field> f in fields.Items)
            {
                if (f.Value.HasLines)
                {
                    for (int i = 0; i < f.Value.Lines.Count; i++)
                    {
                        int child = Insert(con, "INSERT INTO POSTED_LINES (RECREF, PARENTREF, LIST, LINENO) VALUES (@p0, @p1, @p2, @p3)", recRef, lineRef, f.Key, i + 1);
                        Store(con, recRef, child, f.Value.Lines[i]);
                    }
                }
                else
                    Insert(con, "INSERT INTO POSTED_FIELDS (RECREF, LINEREF, NAME, VALUE) VALUES (@p0, @p1, @p2, @p3)", recRef, lineRef, f.Key,
                        Convert.ToString(f.Value.Value, CultureInfo.InvariantCulture));
            }
        }
    }

    public class QueryField
    {
        public object Value { get; internal set; }
    }

    public class QueryFields
    {
        private readonly Query query;

        internal QueryFields(Query query)
        {
            this.query = query;
        }

        public QueryField this[int index]
        {
            get { return new QueryField { Value = query.Current[index] }; }
        }
    }

    public class Query
    {
        private readonly UnityApplication app;
        private List<object[]> rows = new List<object[]>();
        private int position = -1;

        internal Query(UnityApplication app)
        {
            this.app = app;
            QueryFields = new QueryFields(this);
        }

        public string Statement { get; set; }
        public QueryFields QueryFields { get; private set; }

        internal object[] Current
        {
            get { return rows[position]; }
        }

        /// <summary>Runs the statement as given; integer columns come back as int.</summary>
        public bool OpenDirect()
        {
            rows = new List<object[]>();
            position = -1;
            try
            {
                using (SqliteConnection con = app.Open())
                using (SqliteCommand com = new SqliteCommand(Statement, con))
                using (SqliteDataReader dr = com.ExecuteReader())
                    while (dr.Read())
                    {
                        object[] row = new object[dr.FieldCount];
                        dr.GetValues(row);
                        for (int i = 0; i < row.Length; i++)
                            if (row[i] is long && (long)row[i] >= int.MinValue && (long)row[i] <= int.MaxValue)
                                row[i] = (int)(long)row[i];
                        rows.Add(row);
                    }
                return true;
            }
            catch (SqliteException)
            {
                return false;
            }
        }

        public bool First()
        {
            position = 0;
            return rows.Count > 0;
        }

        public void Close()
        {
            rows = new List<object[]>();
            position = -1;
        }
    }
}
