/*
 * Reads an XSD schema embedded in this assembly into a DataSet and returns its first table, which
 * has columns but no rows.
 */
using System.Data;
using System.IO;
using System.Xml;
using System.Reflection;

namespace FENLEVIA.Data.Definitions
{
	public class BaseLoader
	{
		protected BaseLoader()
		{
		}

		protected static DataTable MakeTable(string xsdLocation)
		{
			DataSet ds;
			Assembly a;
			Stream s;
			XmlTextReader reader;

			ds = new DataSet();

			a = Assembly.GetExecutingAssembly();
			s = a.GetManifestResourceStream(xsdLocation);
			
			lock(s)
			{
				s.Seek(0, SeekOrigin.Begin);
				reader = new XmlTextReader(s);
				// With no resolver set, external references inside the schema are not fetched.
				reader.XmlResolver = null;
				ds.ReadXmlSchema(reader);
				s.Seek(0, SeekOrigin.Begin);
			}
			reader.Close();
			s.Close();
			return ds.Tables[0];
		}
	}
}
