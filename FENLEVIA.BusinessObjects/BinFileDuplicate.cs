/*
 * Models one duplicate-mapping record, holding seven typed fields that mirror DataRow columns 0 to
 * 6: map id, bin file id, duplicate id, level id, session id, bin action id and bin action date.
 * Setters write field and column together, turning int.MinValue and DateTime.MinValue into DBNull,
 * and CloneFromDataRow reverses that whenever a row is loaded. A BinFileDuplicateFactory does the
 * storage work: AddBinFileDuplicate inserts the current fields, GetBinFileDuplicate loads by id
 * pair, and SetActionLevel writes BinActionId back for the record named by _mapId.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinFileDuplicate.
	/// </summary>
	public class BinFileDuplicate
	{
		private System.Data.DataRow _cache;

		
		#region #Properties

		private int _mapId = int.MinValue;
		private int _binFileId = int.MinValue;
		private int _duplicateId = int.MinValue;
		private int _levelId = int.MinValue;
		private int _sessionId = int.MinValue;
		private int _binActionId = int.MinValue;
		private System.DateTime _binActionDate = DateTime.MinValue;
		private BinFileDuplicateFactory _factory = new BinFileDuplicateFactory();

		public int BinActionId
		{
			get { return _binActionId; }
			set
			{ 
				_binActionId = value;
				_cache[5] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int MapId
		{
			get { return _mapId; }
			set
			{ 
				_mapId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int BinFileId
		{
			get { return _binFileId; }
			set
			{ 
				_binFileId = value;
				_cache[1] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int DuplicateId
		{
			get { return _duplicateId; }
			set
			{ 
				_duplicateId = value;
				_cache[2] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int LevelId
		{
			get { return _levelId; }
			set
			{ 
				_levelId = value;
				_cache[3] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public int SessionId
		{
			get { return _sessionId; }
			set
			{ 
				_sessionId = value;
				_cache[4] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public System.DateTime BinActionDate
		{
			get { return _binActionDate; }
			set
			{ 
				this._binActionDate = value;
				this._cache[6] = value == System.DateTime.MinValue ? System.DBNull.Value : (object)value;
			}
		}




		public System.Data.DataRow Cache
		{
			get { return _cache; }
			set
			{ 
				_cache = value;
				if (value != null) {   CloneFromDataRow();				}
			}
		}
		#endregion

      /// <summary>
      /// /// Initializes a new instance of the BinFileDuplicate class.
      /// </summary>
		public BinFileDuplicate()
		{
			// The row comes from the loader's RowDefinition and is not copied into the fields,
			// which keep their int.MinValue and DateTime.MinValue defaults until set.
			_cache = BinFileDuplicateLoader.RowDefinition;
		}

      /// <summary>
      /// /// Initializes a new instance of the BinFileDuplicate class.
      /// </summary>
      /// <param name="cache"></param>
		public BinFileDuplicate(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		private void CloneFromDataRow()		
		{	
			_mapId = _cache[0] == System.DBNull.Value ? int.MinValue : (int) _cache[0];
			_binFileId = _cache[1] == System.DBNull.Value ? int.MinValue : (int) _cache[1];
			_duplicateId = _cache[2] == System.DBNull.Value ? int.MinValue : (int) _cache[2];
			_levelId = _cache[3] == System.DBNull.Value ? int.MinValue : (int) _cache[3];
			_sessionId = _cache[4] == System.DBNull.Value ? int.MinValue : (int) _cache[4];
			_binActionId = _cache[5] == System.DBNull.Value ? int.MinValue : (int) _cache[5];
			_binActionDate = _cache[6] == System.DBNull.Value ? System.DateTime.MinValue : (System.DateTime) _cache[6];
		}	
		
		/// <summary>
		/// _mapId is not passed, so a map id set before adding is not sent to the factory.
		/// </summary>
		public void AddBinFileDuplicate()
		{					
				_factory.AddBinFileDuplicates(
					_binFileId, 
					_duplicateId, 
					_levelId, 
					_sessionId,
					this._binActionId,
					 this._binActionDate);
		}	
		
      /// <summary>
      /// 
      /// </summary>
      /// <param name="binFileId"></param>
      /// <param name="duplicateId"></param>
		public void GetBinFileDuplicate(int binFileId, int duplicateId)
		{					
			// Selects by the given pair, e.g. 7 and 9 give "... WHERE BinFileDuplicate.BinFileId =
			// 7 AND BinFileDuplicate.DuplicateId = 9"; the returned row replaces _cache and
			// refreshes every field.
			string statement;
			statement = "SELECT * FROM BinFileDuplicate WHERE BinFileDuplicate.BinFileId = " +
							binFileId.ToString() +
							" AND BinFileDuplicate.DuplicateId = " +
							duplicateId.ToString();
			this._cache = this._factory.GetBinFileDuplicate(statement);
			this.CloneFromDataRow();
		}	
		public void GenericUpdate(string statement)
		{					
			this._factory.GenericUpdate(statement);			
		}	
		/// <summary>
		/// Uses the in-memory _binActionId and _mapId, so set BinActionId and load or set MapId
		/// first; with _mapId still int.MinValue the WHERE clause names -2147483648.
		/// </summary>
		public void SetActionLevel()
		{					
			string statement;
			statement = "UPDATE BinFileDuplicate SET BinFileDuplicate.BinActionId = " + 
				this._binActionId.ToString() +
				" WHERE BinFileDuplicate.MapId = " +
				this._mapId.ToString() +
				";";
			this.GenericUpdate(statement);			
		}
        /// <summary>
        /// Delegates to the factory; this object's fields play no part in the result.
        /// </summary>
        public int GetDuplicateDeleteCount()
        {
            return _factory.GetDuplicateDeleteCount();
        }
	}
}
