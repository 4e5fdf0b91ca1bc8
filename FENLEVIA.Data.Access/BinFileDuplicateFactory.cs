/*
 * Stores and queries pairings of a bin file with its duplicate in the BinFileDuplicate table,
 * using the OleDbConnection this factory gets from BaseFactory. Every method opens that connection
 * when it is not open and closes it in its finally block. AddBinFileDuplicates relies on this:
 * CheckForDuplicate closes the connection, and the insert then reopens it. Each write runs in its
 * own ReadCommitted transaction, which is committed or rolled back before the method returns.
 * GetBinFileDuplicate reads through BaseFactory.Retrieve instead of its own command.
 */
using System;
using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Data layer to acccess bin file duplicate records
/// </summary>
	public class BinFileDuplicateFactory : BaseFactory {
//=========
// Constructors
//=========

		public BinFileDuplicateFactory ( ) {

		}

		/// <summary>
		/// Inserts a pairing only when CheckForDuplicate finds no row with the same BinFileId and
		/// DuplicateId. The level, session and action values are not part of that check, so a
		/// repeated pair is skipped whatever they hold.
		/// </summary>
		public void AddBinFileDuplicates ( int binFileId , int duplicateId , int levelId , int sessionId , int binActionId , DateTime binActionDate ) {

			try {
				
				if ( this.CheckForDuplicate ( binFileId , duplicateId ) ) {
					return ;
				} 

				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				string query = "INSERT INTO BinFileDuplicate (BinFileId, DuplicateId, LevelId, SessionId, BinactionId, BinActionDate) VALUES(?, ?, ?, ?, ?, ?)" ;


				// OLE DB binds ? placeholders by position, not by name, so these parameters must
				// be added in the order of the INSERT column list.
				OleDbParameter param1 = new OleDbParameter ( "@BinFileId" , OleDbType.Integer ) ;
				param1.Value = binFileId ;
				OleDbParameter param2 = new OleDbParameter ( "@DuplicateId" , OleDbType.Integer ) ;
				param2.Value = duplicateId ;
				OleDbParameter param3 = new OleDbParameter ( "@LevelId" , OleDbType.Integer ) ;
				param3.Value = levelId ;
				OleDbParameter param4 = new OleDbParameter ( "@SessionId" , OleDbType.Integer ) ;
				param4.Value = sessionId ;
				OleDbParameter param5 = new OleDbParameter ( "@BinactionId" , OleDbType.Integer ) ;
				param5.Value = binActionId ;
				OleDbParameter param6 = new OleDbParameter ( "@BinActionDate" , OleDbType.Date ) ;
				param6.Value = binActionDate ;


				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
				cmd.Parameters.Add ( param3 ) ;
				cmd.Parameters.Add ( param4 ) ;
				cmd.Parameters.Add ( param5 ) ;
				cmd.Parameters.Add ( param6 ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;


				
				OleDbTransaction ot = null ;

				try {
					ot = this.Connection.BeginTransaction ( IsolationLevel.ReadCommitted ) ;
					cmd.Transaction = ot ;
					cmd.ExecuteNonQuery () ;
					ot.Commit () ;
				} catch {
					// ot is still null when BeginTransaction itself threw. The Rollback call then
					// fails, the inner catch swallows that, and the throw below passes on the
					// first exception.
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
		/// Check to see if the indicated duplicate pairing already exists in the database
		/// </summary>
		/// <param name="binFileId">id of the original bin file</param>
		/// <param name="duplicateId">id of the duplicate bin file</param>
		/// <returns>true if the pairing exists, false if not</returns>
		public bool CheckForDuplicate ( int binFileId , int duplicateId ) {
			bool bExists = false ;
			int iExistsID = -1 ;

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( 
					"SELECT 1 FROM BinFileDuplicate WHERE BinFileDuplicate.BinFileId = " + binFileId.ToString () + " AND BinFileDuplicate.DuplicateId = " + duplicateId.ToString ()
					) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				// No matching row makes ExecuteScalar return null, and the failed cast leaves
				// iExistsID at -1, meaning "not found". A failed query is passed on to the caller.
				try {
					iExistsID = ((int)cmd.ExecuteScalar ()) ;
				} catch ( NullReferenceException ) {
					bExists = false ;
				}
				// SELECT 1 yields 1 for a matching row, so a found pair gives iExistsID = 1 and
				// true, while no match keeps -1 and gives false.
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



		/// <summary>
		/// Counts pairings whose BinActionId is 1. An exception from ExecuteScalar or the cast
		/// returns int.MaxValue, and so does a negative result; a failure to open the connection
		/// still throws. Example: three such rows return 3, and a broken query returns 2147483647.
		/// </summary>
		public int GetDuplicateDeleteCount () {
			int iCount = int.MaxValue ;

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand (
					"SELECT COUNT(*) FROM BinFileDuplicate WHERE BinFileDuplicate.BinActionId = 1;"
					) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				try {
					iCount = ((int)cmd.ExecuteScalar ()) ;
				} catch {
					iCount = int.MaxValue ;
				}
				if ( iCount < 0 ) {
					iCount = int.MaxValue ;
				}

				return iCount ;
			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}
		}



		/// <summary>
		/// Retrieves a row from the duplicates table
		/// </summary>
		/// <param name="statement">the select statement to use</param>
		public DataRow GetBinFileDuplicate ( string statement ) {
			DataTable dtDef = BinFileDuplicateLoader.TableDefinition ;
			// Clone copies the columns but no rows. Retrieve copies values by position, so the
			// statement's select list must follow this column order.
			DataTable dtCache = dtDef.Clone () ;
			try {
				base.Retrieve ( ref dtCache , statement ) ;
				// Only the first matched row is returned, and null when nothing matched.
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


		public void DeleteBinFileDuplicates ( int mapId ) {

			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				// mapId is an int, so the concatenated text holds only its digits. No matching
				// rows is not an error.
				string query = "DELETE FROM BinFileDuplicate WHERE MapId = " + mapId.ToString () ;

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




		public void GenericUpdate ( string statement ) {

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( statement ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				OleDbTransaction ot = null ;

				// Errors are rolled back and rethrown, so callers can tell that the statement did
				// not run.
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

	}
}
