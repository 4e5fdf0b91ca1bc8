/*
 * Contract implemented by BaseFactory: the connection, positional retrieval of rows into a table,
 * and saving a row.
 */
using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
	public interface IFactory {
		OleDbConnection Connection {
			get ;
		}


		void Retrieve ( ref DataTable table , string statement ) ;
		int Save ( ref DataRow cache ) ;

	}
}
