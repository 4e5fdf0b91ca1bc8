/*
 * Holds one level record as an id and a name mirrored in a DataRow: setters update the field and
 * column 0 or 1 together, and the Cache setter copies a supplied row into the fields. int.MinValue
 * and null are written as DBNull; on the way back DBNull becomes int.MinValue or an empty string,
 * so a null name does not survive a round trip.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinLevel.
	/// </summary>
	public class BinLevel
	{
		
		private System.Data.DataRow _cache;


		#region #Properties
		private int _binLevelId = int.MinValue;
		private string _levelName;
		private BinLevelFactory _factory = new BinLevelFactory();

		public int BinLevelId
		{
			get { return _binLevelId; }
			set
			{ 
				_binLevelId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public string LevelName
		{
			get { return _levelName; }
			set
			{ 
				_levelName = value;
				_cache[1] = value == null ? System.DBNull.Value : (object)value;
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

		public BinLevel()
		{
			this._cache = BinLevelLoader.RowDefinition;
		}

		public BinLevel(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		private void CloneFromDataRow()		
		{	
			// Unboxing cast: column 0 must hold an Int32, otherwise InvalidCastException.
			this._binLevelId = this._cache[0] == System.DBNull.Value ? int.MinValue : (int) this._cache[0];
			this._levelName = this._cache[1] == System.DBNull.Value ? "" : (string) this._cache[1];
		}	
	}
}
