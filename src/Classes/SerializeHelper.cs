/*
 * Turns a DataTable into XML bytes that carry their own schema, and reads such bytes back into a
 * new DataTable. A null table gives an empty array, and an empty array reads back as null.
 */
using System.Data;
using System.IO;

namespace AdminLogoObjectService.Classes
{
    public class SerializeHelper
    {
        public static byte[] Serialize(DataTable dt)
        {
            if (dt == null)
                return new byte[0];

            using (var stream = new MemoryStream()) 
            { 
                // WriteXml cannot write a table that has no name, so an unnamed table is given
                // one. This renames the caller's table.
                if (string.IsNullOrEmpty(dt.TableName))
                    dt.TableName = "Table";
                dt.WriteXml(stream, XmlWriteMode.WriteSchema);
                return stream.ToArray();
            }
        }

        public static DataTable Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                if (bytes.Length == 0)
                    return null;
                DataTable dt = new DataTable();
                dt.ReadXml(stream);
                return dt;
            }
        }
    }
}
