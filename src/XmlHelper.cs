/*
 * Converts objects to and from XML text with XmlSerializer. Serialize writes to a UTF-8 memory
 * buffer, can wrap the output in an extra root element, and decodes the buffer to a string.
 * DeserializeObject parses the text first and then feeds its root element to the serializer.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace EMR.Winform
{
    internal class XmlHelper
    {
        public static string Serialize<T>(T obj, string rootElement = null)
        {
            var s = new XmlSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                string result;
                using (var xmlW = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    var namespaces = new XmlSerializerNamespaces();
                    // An empty prefix mapped to an empty namespace stops the default xsi and xsd
                    // declarations from being written.
                    namespaces.Add(string.Empty, string.Empty);
                    xmlW.WriteStartDocument();

                    if (rootElement != null)
                        xmlW.WriteStartElement(rootElement);

                    s.Serialize(xmlW, obj, namespaces);

                    if (rootElement != null)
                        xmlW.WriteEndElement();

                    xmlW.WriteEndDocument();
                    xmlW.Close();
                }

                result = Encoding.UTF8.GetString(ms.ToArray());

                // The UTF-8 writer puts a byte-order mark first, which decodes as a character
                // before '<'. This strips one such leading character.
                result = Regex.Replace(result, "^[^<]", "");
                return result;
            }
        }

        public static T DeserializeObject<T>(string xmlString)
        {
            var xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(xmlString);
            if (xDoc.DocumentElement == null)
                return default(T);

            var ser = new XmlSerializer(typeof(T));
            var reader = new XmlNodeReader(xDoc.DocumentElement);

            return (T)ser.Deserialize(reader);
        }
    }
}
