using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
	/// <summary>
	/// Data layer for user preference records
	/// </summary>
	public class UserPreferenceFactory : BaseFactory {

//=========
// Constructors
//========

		public UserPreferenceFactory ( ) {

		}

		/// <summary>
		/// Check to see if the key and value exist in database
		/// </summary>
		/// <returns>true if the key and value exist, false if not</returns>
		public bool CheckForPreference ( string key , string value ) {
			bool bExists = false ;
			int iExistsID = -1 ;

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( 
						"SELECT 1 FROM UserPreference WHERE UserPreferenceKey = ? AND UserPreferenceValue = ?;"
					);				
				OleDbParameter param1 = new OleDbParameter ( "@UserPreferenceKey" , OleDbType.VarChar , 255 ) ;
				param1.Value = key ?? string.Empty ;
				OleDbParameter param2 = new OleDbParameter ( "@UserPreferenceValue" , OleDbType.VarChar , 255 ) ;
				// The whole value is matched: "abc" does not find "abcdef". A null value is sent as
				// an empty string, like the key.
				param2.Value = value ?? string.Empty ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				try {
					// An unmatched query returns null and the failed cast leaves iExistsID at -1,
					// reported as false; a failed query is passed on to the caller.
					iExistsID = ((int)cmd.ExecuteScalar ()) ;
				} catch ( System.NullReferenceException ) {
					bExists = false ;
				}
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
		/// Checks for a preference row by its primary key only.
		/// </summary>
		public bool CheckForPreference ( int id ) {
			bool bExists = false ;
			int iExistsID = -1 ;

			try {
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				OleDbCommand cmd = new OleDbCommand ( 
					"SELECT 1 FROM UserPreference WHERE UserPreferenceId = " + id.ToString () + ";"
					);				
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;

				try {
					iExistsID = ((int)cmd.ExecuteScalar ()) ;
				} catch ( System.NullReferenceException ) {
					bExists = false ;
				}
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
		/// Deletes a given user preference row, based on field name and value
		/// </summary>
		public void Delete ( ref DataRow cache ) {

			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				string query = "DELETE FROM UserPreference WHERE UserPreferenceKey = ? AND UserPreferenceValue = ?" ;

				OleDbParameter param1 = new OleDbParameter ( "@UserPreferenceKey" , OleDbType.VarChar , 255 ) ;
				// ToString turns DBNull into an empty string, so a null key or value deletes rows
				// with empty text rather than null ones.
				param1.Value = cache["UserPreferenceKey"].ToString () ;
				OleDbParameter param2 = new OleDbParameter ( "@UserPreferenceValue" , OleDbType.VarChar , 255 ) ;
				param2.Value = cache["UserPreferenceValue"].ToString () ;

				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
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



		/// <summary>
		///	Saves a given user preference row
		/// </summary>
		/// <param name="cache">the row to save</param>
		/// <returns>the primary key of the inserted row</returns>
		public override int Save ( ref DataRow cache ) {

			// Always returns 0, whether or not a row was inserted; the new primary key is not read
			// back.
			int iRetVal = 0 ;
			
			try {
			
				// A value already stored for the same key is not inserted again.
				if ( this.CheckForPreference ( cache["UserPreferenceKey"].ToString () , cache["UserPreferenceValue"].ToString () ) ) {
					return iRetVal ;
				} 

				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				string query = "INSERT INTO UserPreference (UserPreferenceKey, UserPreferenceValue) VALUES(?, ?)" ;


				OleDbParameter param1 = new OleDbParameter ( "@UserPreferenceKey" , OleDbType.VarChar , 255 ) ;
				param1.Value = cache["UserPreferenceKey"] ;
				OleDbParameter param2 = new OleDbParameter ( "@UserPreferenceValue" , OleDbType.VarChar , 255 ) ;
				param2.Value = cache["UserPreferenceValue"] ;


				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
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
				return iRetVal ;
			} catch {
				throw ;
			} finally {
				this.Connection.Close () ;
			}		
		}

		
		/// <summary>
		/// Updates a given user preference row
		/// </summary>
		/// <param name="cache">the row to update</param>
		public void Update ( ref DataRow cache ) {

			try {
			
				// The id must parse as an int, otherwise int.Parse throws; an id missing from the
				// table makes the update a silent no-op.
				if ( !this.CheckForPreference ( int.Parse ( cache["UserPreferenceId"].ToString () ) ) ) {
					return ;
				} 

				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				// The id is placed in the text and the key and value are positional parameters, so
				// the two parameters must stay in SET order.
				string query = "UPDATE UserPreference SET UserPreferenceKey = ?, UserPreferenceValue = ? WHERE UserPreferenceId = "
					+ cache["UserPreferenceId"].ToString (); 
					
				OleDbParameter param1 = new OleDbParameter ( "@UserPreferenceKey" , OleDbType.VarChar , 255 ) ;
				param1.Value = cache["UserPreferenceKey"].ToString () ;
				OleDbParameter param2 = new OleDbParameter ( "@UserPreferenceValue" , OleDbType.VarChar , 255 ) ;
				param2.Value = cache["UserPreferenceValue"].ToString () ;

				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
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
	}
}
