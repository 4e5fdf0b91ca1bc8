/*
 * Mirrors one record as typed fields backed by a DataRow: each property setter writes both its
 * field and the matching row column, and assigning Cache copies the row back into the fields.
 * Missing values travel as sentinels, int.MinValue for the id and null for the name, which the
 * setters store as DBNull; reading DBNull back yields int.MinValue or an empty string.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinAction.
	/// </summary>
	public class BinAction
	{
		private BinActionFactory _factory = new BinActionFactory();
		
		private System.Data.DataRow _cache;

		#region #Properties
		private int _binActionId = int.MinValue;
		private string _binActionName;
		public int BinActionId
		{
			get { return _binActionId; }
			set
			{ 
				_binActionId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public string BinActionName
		{
			get { return _binActionName; }
			set
			{ 
				_binActionName = value;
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

		public BinAction()
		{
			_cache = BinActionLoader.RowDefinition;
		}

		public BinAction(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		private void CloneFromDataRow()		
		{	
			_binActionId = _cache[0] == System.DBNull.Value ? int.MinValue : (int) _cache[0];
			_binActionName = _cache[1] == System.DBNull.Value ? "" : (string) _cache[1];
		}	
	}
}
