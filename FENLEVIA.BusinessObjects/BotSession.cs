/*
 * Represents one session record as six typed fields mirrored in DataRow columns 0 to 5: id, date,
 * maximum level id, current level id, current bin file id and a completed flag. Setters update
 * field and column together, int.MinValue and DateTime.MinValue becoming DBNull, and
 * CloneFromDataRow maps DBNull back to those sentinels or false. AddBotSession inserts every field
 * but the id; SaveBotSessionProgress and CloseBotSession act on the stored record named by
 * _sessionId, so a loaded row is needed first.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BotSession.
	/// </summary>
	public class BotSession
	{
		private System.Data.DataRow _cache;

		

		#region #Properties
		private int _sessionId = int.MinValue;
		private System.DateTime _sessionDate = DateTime.MinValue;
		private int _sessionMaxLevelId = int.MinValue;
		private int _currentLevelId = int.MinValue;
		private int _currentBinFileId = int.MinValue;
		private bool _sessionCompleted;
		private BotSessionFactory _factory = new BotSessionFactory();

		public int SessionId
		{
			get { return this._sessionId; }
			set
			{ 
				this._sessionId = value;
				this._cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public System.DateTime SessionDate
		{
			get { return this._sessionDate; }
			set
			{ 
				this._sessionDate = value;
				this._cache[1] = value == System.DateTime.MinValue ? System.DBNull.Value : (object)value;
			}
		}
		public int SessionMaxLevelId
		{
			get { return this._sessionMaxLevelId; }
			set
			{ 
				this._sessionMaxLevelId = value;
				this._cache[2] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int CurrentLevelId
		{
			get { return this._currentLevelId; }
			set
			{ 
				this._currentLevelId = value;
				this._cache[3] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int CurrentBinFileId
		{
			get { return this._currentBinFileId; }
			set
			{ 
				this._currentBinFileId = value;
				this._cache[4] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		/// <summary>
		/// The bool is written as is, never as DBNull; loading DBNull yields false.
		/// </summary>
		public bool SessionCompleted
		{
			get { return _sessionCompleted; }
			set
			{ 
				_sessionCompleted = value;
				this._cache[5] = value ;
			}
		}




		public System.Data.DataRow Cache
		{
			get { return this._cache; }
			set
			{ 
				this._cache = value;
				if (value != null) {   CloneFromDataRow();				}
			}
		}
		#endregion

		public BotSession()
		{
			_cache = BotSessionLoader.RowDefinition;
		}

		public BotSession(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		private void CloneFromDataRow()		
		{	
			this._sessionId = this._cache[0] == System.DBNull.Value ? int.MinValue : (int) this._cache[0];
			this._sessionMaxLevelId = this._cache[2] == System.DBNull.Value ? int.MinValue : (int) this._cache[2];
			this._currentLevelId = this._cache[3] == System.DBNull.Value ? int.MinValue : (int) this._cache[3];
			this._currentBinFileId = this._cache[4] == System.DBNull.Value ? int.MinValue : (int) this._cache[4];
			this._sessionDate = this._cache[1] == System.DBNull.Value ? System.DateTime.MinValue : (System.DateTime) this._cache[1];
			this._sessionCompleted = this._cache[5] == System.DBNull.Value ? false : (bool) this._cache[5];
		}	
		
		/// <summary>
		/// _sessionId is not sent and the call's outcome is not read back, so SessionId keeps its
		/// current value after the insert.
		/// </summary>
		public void AddBotSession()
		{					
			_factory.AddBotSession(_sessionDate, _sessionMaxLevelId, _currentLevelId, _currentBinFileId, _sessionCompleted);
		}	
		/// <summary>
		/// Persists only _currentBinFileId for the record named by _sessionId; set CurrentBinFileId
		/// before calling, since other changed fields are not saved by this call.
		/// </summary>
		public void SaveBotSessionProgress()
		{					
			_factory.SetCurrentBinFileId(this._sessionId, this._currentBinFileId);
		}	
		/// <summary>
		/// Reads the SessionId property, which returns _sessionId unchanged.
		/// </summary>
		public void CloseBotSession()
		{
			_factory.CloseBotSession(this.SessionId);
		}

	}
}
