using System;
using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// All factories inherit from this base class.
/// </summary>
	public class BaseFactory : IFactory {

//=============
// Globals
//=============

		protected OleDbConnection _connection ;

//=========
// (De)Constructor
//=========

		public BaseFactory ( ) {
			// Every factory instance owns one connection built from the shared connection string;
			// each public method opens it on demand and closes it before returning.
			this._connection = new OleDbConnection ( ConnectionStrings.ConnectionString ) ;
		}

//=========
// Properties
//=========

		/// <summary>
		/// Returns a connection to the database
		/// </summary>
		public OleDbConnection Connection {
			get {
				return this._connection;
			}
		}

//=========
// GenericRetrieval
//==========


		/// <summary>
		/// Virtual method to retrieve the data. Builds a @DataTable@ containing all the rows defined by the supplied select statement.
		/// </summary>
		/// <param name="table">the DataTable to populate</param>
		/// <param name="statement">The SQL select statement</param>
		public virtual void Retrieve ( ref DataTable table , string statement ) {

			OleDbDataReader odr = null ;

			try {
								
				// Only opens when not already open, so a caller holding the connection open is not
				// disturbed, although the finally block below closes it regardless.
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if


				OleDbCommand cmd = new OleDbCommand ( statement ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;
				odr = cmd.ExecuteReader () ;


				// The schema table has one row per result column, so this is the column count; the
				// target table must have at least that many columns in the same order.
				int 
					dt_row_count = odr.GetSchemaTable ().Rows.Count ;

				while ( odr.Read () ) {
					DataRow dr = table.NewRow () ;
					for ( int i = 0 ; i < dt_row_count ; i++ ) {
						dr[i] = odr.GetValue ( i ) ;
					} // for

					table.Rows.Add ( dr ) ;
				} // while

				// Marks the loaded rows as unchanged so they are not treated as pending inserts.
				table.AcceptChanges () ;

			} catch {
				throw ;
			} finally {
				// The reader is closed when one was created, and the connection in every case, also
				// when opening or executing fails.
				if ( odr != null ) {
					odr.Close () ;
					odr = null ;
				}
				Connection.Close () ;
			}		
		}


		/// <summary>
		/// Factories that support saving override this; the base version always throws.
		/// </summary>
		public virtual int Save ( ref DataRow cache ) {
			throw new Exception ( "Save () not implemented" ) ;
		}
	}

}
