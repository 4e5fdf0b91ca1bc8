/*
 * Wraps one row linking a folder to a file. The row holds a map id, folder id, file id, friendly
 * name, date added and an active flag, in columns 0 through 5. Each setter stores its field and
 * writes the matching column, mapping int.MinValue, DateTime.MinValue and null strings to DBNull.
 * Assigning a row through Cache copies the columns back into the fields. The default constructor
 * instead takes the loader's row definition and keeps the initial field values.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// 
	/// CustomObject_150 Template
	/// 
	/// </summary>
	public class BinFolderBinFileMap
	{
		/// members

		// row cache
		private DataRow _cache;
		private int _mapId = int.MinValue;
		private int _binFolderId = int.MinValue;
		private int _binFileId = int.MinValue;
		private string _friendlyName;
		private DateTime _dateAdded = System.DateTime.MinValue;
		private bool _isActive;
		private BinFolderBinFileMapFactory _factory = new BinFolderBinFileMapFactory();

		// primary key
		public int MapId
		{
			get{ return _mapId; }
			set
			{
				_mapId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}
		
		// properties	
		public int BinFolderId
		{
			get{ return _binFolderId; }
			set
			{
				_binFolderId = value;
				_cache[1] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}

		public int BinFileId
		{
			get{ return _binFileId; }
			set
			{
				_binFileId = value;
				_cache[2] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}

		public string FriendlyName
		{
			get{ return _friendlyName; }
			set
			{
				_friendlyName = value;
				_cache[3] = value == (string) null?System.DBNull.Value:(object) value;
			}
		}

		public DateTime DateAdded
		{
			get{ return _dateAdded; }
			set
			{
				_dateAdded = value;
				_cache[4] = value == System.DateTime.MinValue ? System.DBNull.Value : (object) value;
			}
		}

		public bool IsActive
		{
			get{ return _isActive; }
			set
			{
				_isActive = value;
				// There is no DBNull sentinel for the flag: any value written is a real bool.
				_cache[5] = value;
			}
		}

		/// <summary>
		/// 
		/// CachePropertyDefinition_260 Template
		/// 
		/// </summary>
		public DataRow Cache
		{
			get{ return _cache; }
			set
			{
				// The row is kept by reference, so setters write straight into the table it
				// belongs to; a null row leaves the fields untouched and makes later setters
				// throw.
				_cache = (value == null ? null : value);
				if(value != null)
					CloneFromDataRow();
			}
		}

		// Constructor

		public BinFolderBinFileMap()
		{
			// create new cache
			_cache = BinFolderBinFileMapLoader.RowDefinition;
		}

		// overloaded Constructors
		// overloaded Constructors
		public BinFolderBinFileMap(DataRow cache)
		{
			this.Cache = cache;
		}

		/// <summary>
		/// 
		/// CloneFromCache_150 Template
		/// 
		/// </summary>
		private void CloneFromDataRow()
		{
			// A DBNull id reads as int.MinValue, the same value the setters turn into DBNull, so
			// the two conversions round-trip.
			_mapId = _cache[0] == System.DBNull.Value || _cache[0] == null ? int.MinValue : (int) _cache[0];
			_binFolderId = _cache[1] == System.DBNull.Value || _cache[1] == null ? int.MinValue : (int) _cache[1];
			_binFileId = _cache[2] == System.DBNull.Value || _cache[2] == null ? int.MinValue : (int) _cache[2];
			_friendlyName = _cache[3] == System.DBNull.Value || _cache[3] == null ? "" : (string) _cache[3];
			_dateAdded = _cache[4] == System.DBNull.Value || _cache[4] == null ? System.DateTime.MinValue : (DateTime) _cache[4];
			// DBNull in column 5 reads as false, so a row whose flag was never written looks
			// inactive; a column that is not bool, such as an int, makes the cast throw.
			_isActive = _cache[5] == System.DBNull.Value || _cache[5] == null ? false : (bool) _cache[5];
		}
	}
}
