/*
 * Gathers UserPreference objects in an ArrayList behind ICollection, with their source DataTable
 * in _cache. Each loader method clears both, has the factory fill the table for one query, and
 * wraps each resulting row in order: all records, those with a given key, or those keyed
 * ExcludedFolder.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for UserPreferenceCollection.
	/// </summary>
	public class UserPreferenceCollection : System.Collections.ICollection
	{

		private UserPreferenceFactory _factory = new UserPreferenceFactory();
		
		#region #Standards

		private System.Data.DataTable _cache;

		public System.Data.DataTable Cache
		{
			get { return _cache; }
			set { _cache = value; }
		}

		public UserPreferenceCollection()
		{
			_cache = UserPreferenceLoader.TableDefinition;
		}

		/// <summary>
		/// Each row of the given table becomes one item; a null table throws NullReferenceException
		/// at cache.Rows.
		/// </summary>
		public UserPreferenceCollection(System.Data.DataTable cache)
		{
			this.Cache = cache;
			for (int i = 0; i  < cache.Rows.Count; i++)
			{
				UserPreference data = new UserPreference(cache.Rows[i]);
				this.Add(data);
			}
		}

		protected System.Collections.ArrayList _array = new System.Collections.ArrayList();
		public void CopyTo(Array array , int index) { _array.CopyTo(array, index);}	
		public int Count { get {return _array.Count;} }
		public bool IsSynchronized { get {return _array.IsSynchronized;} }
		public object SyncRoot { get {return _array.SyncRoot;} }	
		public System.Collections.IEnumerator GetEnumerator() {return _array.GetEnumerator();	}
		public void Add(UserPreference subject) { _array.Add(subject);}
		/// <summary>
		/// Clears the list and replaces the cache with an empty copy of the definition's schema,
		/// disposing the definition table.
		/// </summary>
		public void Clear()
		{
			_array.Clear();
			DataTable tb = UserPreferenceLoader.TableDefinition;
			_cache = tb.Clone();
			tb.Dispose();
		}
		public UserPreference this[int index] { get { 
													return (UserPreference)_array[index];
							  }}
		#endregion

        public void GetAllUserPreferences()
        {
            try
            {
                this.Clear();
                // _cache is passed by ref, so the loop reads whichever table the factory leaves
                // behind.
                _factory.Retrieve(ref _cache, "SELECT * FROM UserPreference");
                for (int i = 0; i < (_cache.Rows.Count); i++)
                {
                    UserPreference item = new UserPreference(_cache.Rows[i]);
                    this.Add(item);
                }

            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        public void GetUserPreferenceByKey(string key)
        {
            try
            {
                this.Clear();
                // Doubling each single quote keeps it inside the SQL string literal, so a'b
                // becomes a''b; a null key concatenates as nothing, giving the literal ''.
                string safeKey = key == null ? null : key.Replace("'", "''");
                _factory.Retrieve(ref _cache, "SELECT * FROM UserPreference WHERE UserPreferenceKey = '" + safeKey + "'");
                for (int i = 0; i < (_cache.Rows.Count); i++)
                {
                    UserPreference item = new UserPreference(_cache.Rows[i]);
                    this.Add(item);
                }

            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// Same query as GetUserPreferenceByKey("ExcludedFolder"), with the key written directly
        /// into the statement.
        /// </summary>
        public void GetExcludedFolders()
        {
            try
            {
                this.Clear();
                _factory.Retrieve(ref _cache, "SELECT * FROM UserPreference WHERE UserPreferenceKey = 'ExcludedFolder'");
                for (int i = 0; i < (_cache.Rows.Count); i++)
                {
                    UserPreference item = new UserPreference(_cache.Rows[i]);
                    this.Add(item);
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }
	}
}
