/*
 * Deserializes an XML string into T with XmlSerializer and swallows every error, so callers must
 * treat default(T) as the failure result.
 */
using System.Xml.Serialization;
using System;

namespace AdminLogoObjectService.General {
    class clsGeneral
    {
        public static T FromXml<T>(string xml)
        {
            T returnedXmlClass = default(T);

            try
            {
                // StringReader throws on a null string; the outer catch turns that into default(T)
                // as well.
                using (System.IO.TextReader reader = new System.IO.StringReader(xml))
                {
                    try
                    {
                        returnedXmlClass = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                    }
                    catch (InvalidOperationException )
                    {
                    }
                }
            }
            catch (Exception )
            {
            }
            return returnedXmlClass;
        }
    }
}
