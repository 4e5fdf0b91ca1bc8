/*
 * Represents one stored file record, keeping thirteen typed fields in step with a DataRow whose
 * columns are addressed by position, 0 for the id through 12 for the last colour value. Setters
 * write both the field and the column, turning int.MinValue, DateTime.MinValue and null into
 * DBNull, and CloneFromDataRow does the reverse whenever a row arrives through Cache or
 * GetBinFile. Persistence goes through a BinFileFactory: AddBinFile sends only the names, size and
 * colour values, while IgnoreBinFile and DeleteBinFile target the record by the current
 * _binFileId, so that id must be loaded first.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinFile.
	/// </summary>
	public class BinFile
	{
		private System.Data.DataRow _cache;

		#region #Properties
		private int _binFileId = int.MinValue;
		private string _physicalName;
		private string _friendlyName;
      private DateTime _dateLastChecked = DateTime.MinValue;
		private bool _doesExist;
      private int _lastSessionId = int.MinValue;
      private int _levelId = int.MinValue;
      private bool _ignore;
      /// <summary>
      /// _width, _height, _r, _b and _g start at 0 rather than int.MinValue, so a new object passes
      /// 0 for each to AddBinFile unless they are set; once a row is loaded, DBNull turns them into
      /// int.MinValue instead.
      /// </summary>
      private int _width;
      private int _height;
      private int _r;
      private int _b;
      private int _g;
      private BinFileFactory _factory = new BinFileFactory();

      /// <summary>
      /// Column order is R at 10, B at 11, G at 12, the same order in which AddBinFile passes them
      /// to the factory.
      /// </summary>
      public int R
      {
         get { return this._r; }
         set
         {
            this._r = value;
            this._cache[10] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      public int B
      {
         get { return this._b; }
         set
         {
            this._b = value;
            this._cache[11] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      public int G
      {
         get { return this._g; }
         set
         {
            this._g = value;
            this._cache[12] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      public int Width
      {
         get { return this._width; }
         set
         {
            this._width = value;
            _cache[8] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      public int Height
      {
         get { return _height; }
         set
         {
            _height = value;
            _cache[9] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      /// <summary>
      /// Ignore and DoesExist store the bool as is, with no DBNull mapping; on load, DBNull reads
      /// as false.
      /// </summary>
      public bool Ignore
      {
         get { return this._ignore; }
         set
         {
            this._ignore = value;
            this._cache[7] = value;
         }
      }
      public int LastSessionId
      {
         get { return this._lastSessionId; }
         set
         {
            this._lastSessionId = value;
            this._cache[5] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
      public int LevelId
      {
         get { return this._levelId; }
         set
         {
            this._levelId = value;
            this._cache[6] = value == int.MinValue ? System.DBNull.Value : (object)value;
         }
      }
		public int BinFileId
		{
			get { return _binFileId; }
			set
			{ 
				_binFileId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public string PhysicalName
		{
			get { return _physicalName; }
			set
			{ 
				_physicalName = value;
				_cache[1] = value == null ? System.DBNull.Value : (object)value;
			}
		}
		public string FriendlyName
		{
			get { return _friendlyName; }
			set
			{ 
				_friendlyName = value;
				_cache[2] = value == null ? System.DBNull.Value : (object)value;
			}
		}
		public System.DateTime DateLastChecked
		{
			get { return this._dateLastChecked; }
			set
			{ 
				this._dateLastChecked = value;
				this._cache[3] = value == System.DateTime.MinValue ? System.DBNull.Value : (object)value;
			}
		}
		public bool DoesExist
		{
			get { return _doesExist; }
			set
			{ 
				_doesExist = value;
				_cache[4] = value ;
			}
		}
      /// <summary>
      /// Assigning null keeps the old field values and leaves _cache null, after which any property
      /// setter throws NullReferenceException.
      /// </summary>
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

		public BinFile()
		{
			_cache = BinFileLoader.RowDefinition;
		}

		public BinFile(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		/// <summary>
		/// Each cast unboxes or converts the column value exactly, so a column holding another
		/// type, such as a long where an int is expected, throws InvalidCastException; strings come
		/// back as "" for DBNull, so a name set to null earlier reads back empty.
		/// </summary>
		private void CloneFromDataRow()		
		{	
         _width = _cache[8] == System.DBNull.Value ? int.MinValue : (int)_cache[8];
         _height = _cache[9] == System.DBNull.Value ? int.MinValue : (int)_cache[9];
         _lastSessionId = _cache[5] == System.DBNull.Value ? int.MinValue : (int)_cache[5];
         _levelId = _cache[6] == System.DBNull.Value ? int.MinValue : (int)_cache[6];
			_binFileId = _cache[0] == System.DBNull.Value ? int.MinValue : (int) _cache[0];
			_physicalName = _cache[1] == System.DBNull.Value ? "" : (string) _cache[1];
			_friendlyName = _cache[2] == System.DBNull.Value ? "" : (string) _cache[2];
			_dateLastChecked = _cache[3] == System.DBNull.Value ? System.DateTime.MinValue : (System.DateTime) _cache[3];
			_doesExist = _cache[4] == System.DBNull.Value ? false : (bool) _cache[4];
         _ignore = _cache[7] == System.DBNull.Value ? false : (bool)_cache[7];

         _r = _cache[10] == System.DBNull.Value ? int.MinValue : (int)_cache[10];
         _b = _cache[11] == System.DBNull.Value ? int.MinValue : (int)_cache[11];
         _g = _cache[12] == System.DBNull.Value ? int.MinValue : (int)_cache[12];
		}	

      /// <summary>
      /// Asks the factory about _physicalName only; the result is not stored in DoesExist.
      /// </summary>
      public bool DoesFileExist()
      {
         return _factory.CheckForFile(this._physicalName);
      }

		public void AddBinFile()
		{					
            
			_factory.AddBinFile(
				this._physicalName,
				this._friendlyName,
            this._width,
            this._height,
            this._r,
            this._b,
            this._g);
		
		}
		public void GenericUpdate(string statement)
		{					
			this._factory.GenericUpdate(statement);			
		}
      
      /// <summary>
      /// Writes -1 to the Ignore column of the record whose id is _binFileId, e.g. id 42 gives "...
      /// WHERE BinFile.BinFileId = 42"; the in-memory _ignore field and row are left unchanged.
      /// </summary>
      public void IgnoreBinFile()
      {
         string statement;
         statement = "UPDATE BinFile SET BinFile.Ignore = -1 WHERE BinFile.BinFileId = " +
                     this._binFileId.ToString();
         this.GenericUpdate(statement);
      }

		/// <summary>
		/// Loads by the given id, not by _binFileId; the factory's row replaces _cache directly
		/// rather than through the Cache setter, so the explicit CloneFromDataRow call is what
		/// refreshes the fields, and any exception is rethrown unchanged.
		/// </summary>
		public void GetBinFile(int binFileId)
		{					
			try
			{
				string statement;
				statement = "SELECT * FROM BinFile WHERE BinFile.BinFileId = " + binFileId.ToString();
				_cache = _factory.GetBinFile(statement);
				CloneFromDataRow();
			}
			catch
			{
				throw;
			}
		}
		public void DeleteBinFile()
		{					
			_factory.DeleteBinFile(this._binFileId);			
		}	
	}
}
