/*
 * Wraps one BinFileComment row: each property keeps a field and writes the same value into a fixed
 * column of the row. Null strings, int.MinValue and DateTime.MinValue are written as DBNull, and
 * reading a row turns DBNull back into those values, except that strings come back empty. Setting
 * Cache to a row copies its columns into the fields. The default constructor instead takes the
 * loader's row definition and leaves the fields at their initial values.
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
	public class BinFileComment
	{
		/// members

		// row cache
		private DataRow _cache;
		private int _binFileCommentId = int.MinValue;
		private int _binFileId = int.MinValue;
		private string _binFileComment;
		private DateTime _dateAdded = System.DateTime.MinValue;
		private string _commentMadeBy;
		private BinFileCommentFactory _factory = new BinFileCommentFactory();

		// primary key
		public int BinFileCommentId
		{
			get{ return _binFileCommentId; }
			set
			{
				_binFileCommentId = value;
				// The column order is id 0, BinFileId 1, comment 2, date 3, author 4; every setter
				// needs a row and throws if Cache was set to null.
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}
		
		// properties	
		public int BinFileId
		{
			get{ return _binFileId; }
			set
			{
				_binFileId = value;
				_cache[1] = value == int.MinValue ? System.DBNull.Value : (object) value;
			}
		}

		public string Comment
		{
			get{ return _binFileComment; }
			set
			{
				_binFileComment = value;
				_cache[2] = value == (string) null?System.DBNull.Value:(object) value;
			}
		}

		public string CommentMadeBy
		{
			get{ return _commentMadeBy; }
			set
			{
				_commentMadeBy = value;
				// CommentMadeBy uses column 4 and DateAdded column 3, so the index, not the order
				// of the properties, decides where each value lands.
				_cache[4] = value == (string) null?System.DBNull.Value:(object) value;
			}
		}

		public DateTime DateAdded
		{
			get{ return _dateAdded; }
			set
			{
				_dateAdded = value;
				_cache[3] = value == System.DateTime.MinValue ? System.DBNull.Value : (object) value;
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
				// The row is kept by reference, so later property sets change the row inside
				// whatever DataTable it came from.
				_cache = (value == null ? null : value);
				if(value != null)
					CloneFromDataRow();
			}
		}

		// Constructor

		public BinFileComment()
		{
			// create new cache
			_cache = BinFileCommentLoader.RowDefinition;
		}

		// overloaded Constructors
		// overloaded Constructors
		public BinFileComment(DataRow cache)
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
			// Each cast needs the column type to match exactly, for example an int column rather
			// than a long one, or InvalidCastException is thrown. A comment set to null earlier
			// reads back here as "".
			_binFileCommentId = _cache[0] == System.DBNull.Value || _cache[0] == null ? int.MinValue : (int) _cache[0];
			_binFileId = _cache[1] == System.DBNull.Value || _cache[1] == null ? int.MinValue : (int) _cache[1];
			_binFileComment = _cache[2] == System.DBNull.Value || _cache[2] == null ? "" : (string) _cache[2];
			_commentMadeBy = _cache[4] == System.DBNull.Value || _cache[4] == null ? "" : (string) _cache[4];
			_dateAdded = _cache[3] == System.DBNull.Value || _cache[3] == null ? System.DateTime.MinValue : (DateTime) _cache[3];
		}
	}
}
