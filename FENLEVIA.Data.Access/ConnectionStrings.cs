/*
 * Builds, once in the static constructor, the OLE DB connection string that each BaseFactory uses
 * for its connection.
 */
using System;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Centralisation of database connection string data
/// </summary>
	public class ConnectionStrings {
		private static String
			_path ;

		public static String
			ConnectionString ;

		public static bool
			IsConnected ;

		static ConnectionStrings () {
			// The database file lies in an MPData folder under the user's Personal folder.
			_path = System.IO.Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.Personal ) , "MPData" , "BinBot.mdb" ) ;
			ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + _path + ";Jet OLEDB:Database Password=DATABASE_PASSWORD_PLACEHOLDER" ;
			IsConnected = false ;
		}


	}
}
