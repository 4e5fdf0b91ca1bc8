/*
 * Wraps one BinFolder row holding an id, a name and a description. Each setter updates its field
 * and writes the value into column 0, 1 or 2 of the cached row, turning int.MinValue or a null
 * string into DBNull. Setting Cache to a row, as the row constructor does, copies those columns
 * back into the fields. DBNull is read back as int.MinValue for the id and as an empty string for
 * the text.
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
	public class BinFolder
	{
		/// members

		// row cache
		private DataRow _cache;
		private int _binFolderId = int.MinValue;
		private string _binFolderName;
		private string _binFolderDescription;
		private BinFolderFactory _factory = new BinFolderFactory();

		// primary key
		public int BinFolderId
		{
			get{ return _binFolderId; }
			set
			{
				_binFolderId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}
		
		// properties	
		public string BinFolderName
		{
			get{ return _binFolderName; }
			set
			{
				_binFolderName = value;
				_cache[1] = value == (string) null?System.DBNull.Value:(object) value;
			}
		}

		public string BinFolderDescription
		{
			get{ return _binFolderDescription; }
			set
			{
				_binFolderDescription = value;
				_cache[2] = value == (string) null?System.DBNull.Value:(object) value;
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
				// The row is kept by reference, so property sets change it inside its owning
				// table. A null value skips the copy and leaves the fields as they were, and any
				// later setter then throws.
				_cache = (value == null ? null : value);
				if(value != null)
					CloneFromDataRow();
			}
		}

		// Constructor

		public BinFolder()
		{
			// create new cache
			_cache = BinFolderLoader.RowDefinition;
		}

		// overloaded Constructors
		// overloaded Constructors
		public BinFolder(DataRow cache)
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
			// The id cast needs an int column exactly; any other column type throws
			// InvalidCastException.
			_binFolderId = _cache[0] == System.DBNull.Value || _cache[0] == null ? int.MinValue : (int) _cache[0];
			_binFolderName = _cache[1] == System.DBNull.Value || _cache[1] == null ? "" : (string) _cache[1];
			_binFolderDescription = _cache[2] == System.DBNull.Value || _cache[2] == null ? "" : (string) _cache[2];
		}
	}
}
