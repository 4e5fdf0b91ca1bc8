/*
 * Creates BotSession rows and updates two of their fields by SessionId. Each call opens the
 * factory's connection if needed, runs one command in a ReadCommitted transaction and closes the
 * connection in finally. AddBotSession binds its five values as positional parameters, while
 * CloseBotSession and SetCurrentBinFileId put their integer ids straight into the SQL text. An
 * update whose SessionId matches no row changes nothing and raises no error.
 */
using System;
using System.Data;
using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Data layer for bot session records
/// </summary>
	public class BotSessionFactory : BaseFactory {

//=========
// Constructors
//========

		public BotSessionFactory ( ) {

		}


		/// <summary>
		/// Closes the current session
		/// </summary>
		public void CloseBotSession ( int sessionId ) {

			// SessionCompleted is set to -1, Jet's stored value for true. For session 7 the text
			// ends in WHERE BotSession.SessionId = 7;
			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if


				//=====
				// build the simple update query
				//=====


				string query = "UPDATE BotSession  SET BotSession.SessionCompleted = -1 WHERE BotSession.SessionId = " + sessionId.ToString () + ";" ;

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


		/// <summary>
		/// Saves the passed id to the session
		/// </summary>
		public void SetCurrentBinFileId ( int sessionId , int currentBinFileId ) {

			// Both ids are ints, so the text holds only their digits. For session 7 and file 42 it
			// sets CurrentBinFileId = 42 where SessionId = 7.
			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if


				//=====
				// build the simple update query
				//=====


				string query = "UPDATE BotSession SET BotSession.CurrentBinFileId = " + currentBinFileId.ToString () + " WHERE BotSession.SessionId = " + sessionId.ToString () + ";" ;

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






		public void AddBotSession ( DateTime sessionDate , int sessionMaxLevel , int currentLevel , int currentBinFile , bool sessionCompleted ) {

			try {			
				if ( Connection.State != ConnectionState.Open ) {
					Connection.Open () ;
				} // if

				//=====
				// build the query
				//=====


				string query = "INSERT INTO BotSession (SessionDate, SessionMaxLevelId, CurrentLevelId, CurrentBinFileId, SessionCompleted) VALUES(?, ?, ?, ?, ?)" ;


				// The caller supplies every column value, including SessionCompleted. The
				// parameters are added in column list order because ? placeholders bind by
				// position.
				OleDbParameter param1 = new OleDbParameter ( "@SessionDate" , OleDbType.Date ) ;
				param1.Value = sessionDate ;
				OleDbParameter param2 = new OleDbParameter ( "@SessionMaxLevelId" , OleDbType.Integer ) ;
				param2.Value = sessionMaxLevel ;
				OleDbParameter param3 = new OleDbParameter ( "@CurrentLevelId" , OleDbType.Integer ) ;
				param3.Value = currentLevel ;
				OleDbParameter param4 = new OleDbParameter ( "@CurrentBinFileId" , OleDbType.Integer ) ;
				param4.Value = currentBinFile ;
				OleDbParameter param5 = new OleDbParameter ( "@SessionCompleted" , OleDbType.Boolean ) ;
				param5.Value = sessionCompleted ;

				OleDbCommand cmd = new OleDbCommand ( query ) ;
				cmd.Parameters.Add ( param1 ) ;
				cmd.Parameters.Add ( param2 ) ;
				cmd.Parameters.Add ( param3 ) ;
				cmd.Parameters.Add ( param4 ) ;
				cmd.Parameters.Add ( param5 ) ;
				cmd.Connection = this.Connection ;
				cmd.CommandType = CommandType.Text ;



				
				OleDbTransaction ot = null ;

				try {
					ot = this.Connection.BeginTransaction (  IsolationLevel.ReadCommitted ) ;
					cmd.Transaction = ot ;
					cmd.ExecuteNonQuery () ;
					ot.Commit () ;
				} catch {
					try {
						// ot is null if BeginTransaction failed; that Rollback error is swallowed
						// and the first exception rethrown.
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
