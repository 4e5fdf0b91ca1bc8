/*
 * Adds, looks up, flags and reads rows of the BinFile table through the connection inherited from
 * BaseFactory. Each method opens that connection when needed and closes it in finally. Each write
 * runs in a single ReadCommitted transaction that is rolled back and rethrown on failure.
 * CheckForFile and AddBinFile bind values as positional OLE DB parameters. GenericUpdate,
 * DeleteBinFile and GetBinFile run SQL text, and GetBinFile reads through BaseFactory.Retrieve
 * into a copy of BinFileLoader.TableDefinition.
 */
using System;
using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Data layer to access bin file records
/// </summary>
	public class BinFileFactory : BaseFactory {

//=========
// Constructors
//========

		public BinFileFactory ( ) {

		}


//=========
// Methods
//=========


		public void GenericUpdate ( string statement ) {

			// The caller's statement runs exactly as given; nothing here is parameterised or
			// checked.
			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( statement ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				OleDbTransaction ot = null ;

				// Failures are rolled back and passed on to the caller, as in the other write
				// methods.
				try {
					ot = this.Connection.BeginTransaction ( IsolationLevel.ReadCommitted ) ;
					cmd.Transaction = ot ;
					cmd.ExecuteNonQuery () ;
					ot.Commit () ;
				} catch {
					// When BeginTransaction throws, ot is null; the failing Rollback is swallowed
					// so the first exception is the one rethrown.
					try {
						ot.Rollback () ;
					} catch {
						//conititnue
					}
					throw ;
				}

			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}		
		}



		/// <summary>
		/// Check to see if the full file name already exists in the database
		/// </summary>
		/// <param name="fullFileName">name of the file to check for</param>
		/// <returns>true if the file exists, false if not</returns>
		public bool CheckForFile ( string fullFileName ) {
			bool bExists = false ;
			int iExistsID = -1 ;

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( "SELECT 1 FROM BinFile WHERE BinFile.PhysicalName = ?" ) ;
				OleDbParameter param1 = new OleDbParameter ( "@PhysicalName" , OleDbType.VarChar , 255 ) ;
				// A null name is searched as an empty string rather than as DBNull, so a null
				// argument looks for a row with an empty PhysicalName.
				param1.Value = fullFileName ?? string.Empty ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				// ExecuteScalar returns null when no row matches, and the cast then throws; that
				// exception is the "not found" path and leaves iExistsID at -1. A failed query is
				// passed on to the caller.
				try {
					iExistsID = ((int)cmd.ExecuteScalar ()) ;
				} catch ( NullReferenceException ) {
					bExists = false ;
				}
				// A match yields 1 and true; no match keeps -1 and gives false.
				if ( iExistsID <= 0 ) {
					bExists = false ;
				} else {
					bExists = true ;
				}
				return bExists ;
			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}
		}



		public void AddBinFile ( string physicalName , string friendlyName , int width , int height , int r , int b , int g ) {

			// No check for an existing PhysicalName is made here. DateLastChecked is set to the
			// local time of the call, DoesExist to true, LastSessionId to 0 and LevelId to 1. Only
			// the names, size and r, b, g values come from the caller.
			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				string query = "INSERT INTO BinFile (PhysicalName, FriendlyName, DateLastChecked, DoesExist, LastSessionId, LevelId, Width, Height, R, B, G) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)" ;


				OleDbParameter param1 = new OleDbParameter ( "@PhysicalName" , OleDbType.VarChar , 255 ) ;
				param1.Value = physicalName ;
				OleDbParameter param2 = new OleDbParameter ( "@FriendlyName" , OleDbType.VarChar , 255 ) ;
				param2.Value = friendlyName ;
				OleDbParameter param3 = new OleDbParameter ( "@DateLastChecked" , OleDbType.Date ) ;
				param3.Value = DateTime.Now ;
				OleDbParameter param4 = new OleDbParameter ( "@DoesExist" , OleDbType.Boolean) ;
				param4.Value = true ;
				OleDbParameter param5 = new OleDbParameter ( "@LastSessionId" , OleDbType.Integer ) ;
				param5.Value = 0 ;
				OleDbParameter param6 = new OleDbParameter ( "@LevelId" , OleDbType.Integer ) ;
				param6.Value = 1 ;
				OleDbParameter param7 = new OleDbParameter ( "@Ignore" , OleDbType.Boolean ) ;
				param7.Value = false ;
				OleDbParameter param10 = new OleDbParameter ( "@Width" , OleDbType.Integer ) ;
				param10.Value = width ;
				OleDbParameter param11 = new OleDbParameter ( "@Height" , OleDbType.Integer ) ;
				param11.Value = height ;

				OleDbParameter param12 = new OleDbParameter ( "@R" , OleDbType.Integer ) ;
				param12.Value = r ;
				OleDbParameter param13 = new OleDbParameter ( "@B" , OleDbType.Integer ) ;
				param13.Value = b ;
				OleDbParameter param14 = new OleDbParameter ( "@G" , OleDbType.Integer ) ;
				param14.Value = g ;


				OleDbCommand cmd = new OleDbCommand ( query ) ;
				// These eleven Add calls follow the column list order, because ? placeholders are
				// bound by position: R, B and G receive r, b and g in that order. A new column
				// needs its parameter added at the same position.
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
				cmd.Parameters.Add ( param3 ) ;
				cmd.Parameters.Add ( param4 ) ;
				cmd.Parameters.Add ( param5 ) ;
				cmd.Parameters.Add ( param6 ) ;
				cmd.Parameters.Add ( param10 ) ;
				cmd.Parameters.Add ( param11 ) ;
				cmd.Parameters.Add ( param12 ) ;
				cmd.Parameters.Add ( param13 ) ;
				cmd.Parameters.Add ( param14 ) ;

				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;


				
				OleDbTransaction ot = null ;

				try {
					ot = this.Connection.BeginTransaction ( IsolationLevel.ReadCommitted ) ;
					cmd.Transaction = ot ;
					cmd.ExecuteNonQuery () ;
					ot.Commit () ;
				} catch {
					try {
						ot.Rollback () ;
					} catch {
						//conititnue
					}
					throw ;
				}

			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}		
		}



		public void DeleteBinFile ( int binFileId ) {

			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				// The row is kept and only flagged: Ignore is set to -1, the value Jet stores for
				// true in a Yes/No field. An id with no row changes nothing and raises no error.
				string query = "UPDATE BinFile SET BinFile.Ignore = -1 WHERE BinFile.BinFileId = " + binFileId.ToString () + ";" ;

				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;



				
				OleDbTransaction ot = null ;

				try {
					ot = this.Connection.BeginTransaction ( IsolationLevel.ReadCommitted ) ;
					cmd.Transaction = ot ;
					cmd.ExecuteNonQuery () ;
					ot.Commit () ;
				} catch {
					try {
						ot.Rollback () ;
					} catch {
						//conititnue
					}
					throw ;
				}

			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}		
		}


		public DataRow  GetBinFile ( string statement ) {
			DataTable dtDef = BinFileLoader.TableDefinition ;
			// Clone copies the column layout only. Retrieve fills it by position from the
			// statement's result, and only the first row is handed back, or null when none
			// matched.
			DataTable dtCache = dtDef.Clone () ;
			try {
				base.Retrieve ( ref dtCache , statement ) ;
				if ( dtCache.Rows.Count > 0 ) {
					return dtCache.Rows[0] ;
				} else {
					return null ;
				}
			} finally {
				dtDef.Dispose () ;
				dtCache.Dispose () ;
			}
		}




	}
}
