/*
 * Holds one preference record, an id plus a key and a value string, mirrored in DataRow columns 0
 * to 2 so that setters and CloneFromDataRow keep field and column in step. AddUserPreference,
 * RemoveUserPreference and UpdateUserPreference each hand the row itself to the factory by ref
 * rather than the fields.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for UserPreference.
	/// </summary>
	public class UserPreference
	{

		private System.Data.DataRow _cache;

		#region #Properties
		private int _userPreferenceId = int.MinValue;
		private string _userPreferenceKey;
		private string _userPreferenceValue;
		private UserPreferenceFactory _factory = new UserPreferenceFactory();

		public int UserPreferenceId
		{
			get { return _userPreferenceId; }
			set
			{ 
				_userPreferenceId = value;
				_cache[0] = value == int.MinValue ? System.DBNull.Value : (object) value ;
			}
		}
		public string UserPreferenceKey
		{
			get { return _userPreferenceKey; }
			set
			{ 
				_userPreferenceKey = value;
				_cache[1] = value == null ? System.DBNull.Value : (object)value;
			}
		}
		public string UserPreferenceValue
		{
			get { return _userPreferenceValue; }
			set
			{ 
				_userPreferenceValue = value;
				_cache[2] = value == null ? System.DBNull.Value : (object)value;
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

		public UserPreference()
		{
			this._cache = UserPreferenceLoader.RowDefinition;
		}

		public UserPreference(System.Data.DataRow cache)
		{
			this.Cache = cache;
		}
		/// <summary>
		/// DBNull reads back as an empty string, so a key or value set to null earlier comes back
		/// as "" once the row is reloaded.
		/// </summary>
		private void CloneFromDataRow()		
		{	
			this._userPreferenceId = this._cache[0] == System.DBNull.Value ? int.MinValue : (int) this._cache[0];
			this._userPreferenceKey = this._cache[1] == System.DBNull.Value ? "" : (string) this._cache[1];
			this._userPreferenceValue = this._cache[2] == System.DBNull.Value ? "" : (string) this._cache[2];
		}	
		
		/// <summary>
		/// Any exception from the factory is caught and discarded, so callers get no signal of
		/// failure; the remove and update methods behave the same. Fields are not refreshed
		/// afterwards, even if the factory changes the row.
		/// </summary>
		public void AddUserPreference()
		{					
			try
			{
				this._factory.Save(ref this._cache);
			}
			catch
			{
				//ignore for now
			}
		}	

		public void RemoveUserPreference()
		{					
			try
			{
				this._factory.Delete(ref this._cache);
			}
			catch
			{
				//ignore for now
			}
		}	
		public void UpdateUserPreference()
		{					
			try
			{
				this._factory.Update(ref this._cache);
			}
			catch
			{
				//ignore for now
			}
		}	


	}
}
