/*
 * Collects BotSession objects over an ArrayList, keeping their source DataTable in _cache.
 * GetAllBotSessions reloads every session record into both, while GetCurrentBotSession queries
 * separately and leaves the collection and cache untouched.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BotSessionCollection.
	/// </summary>
	public class BotSessionCollection : System.Collections.ICollection
	{

		private BotSessionFactory _factory = new BotSessionFactory();
		
		#region #Standards
		private System.Data.DataTable _cache;

		public System.Data.DataTable Cache
		{
			get { return this._cache; }
			set { this._cache = value; }
		}

		public BotSessionCollection()
		{
			this._cache = BotSessionLoader.TableDefinition;
		}

		/// <summary>
		/// Each row of the given table becomes one BotSession holding that same row; a null table
		/// throws NullReferenceException.
		/// </summary>
		public BotSessionCollection(System.Data.DataTable cache)
		{
			this.Cache = cache;
			for (int i = 0; i  < cache.Rows.Count; i++)
			{
				BotSession data = new BotSession(cache.Rows[i]);
				this.Add(data);
			}
		}

		protected System.Collections.ArrayList _array = new System.Collections.ArrayList();
		public void CopyTo(Array array , int index) { _array.CopyTo(array, index);}	
		public int Count { get {return _array.Count;} }
		public bool IsSynchronized { get {return _array.IsSynchronized;} }
		public object SyncRoot { get {return _array.SyncRoot;} }	
		public System.Collections.IEnumerator GetEnumerator() {return _array.GetEnumerator();	}
		public void Add(BotSession subject) { _array.Add(subject);}
		/// <summary>
		/// The list is emptied and the cache replaced by an empty clone of the definition table,
		/// which is then disposed.
		/// </summary>
		public void Clear()
		{
			_array.Clear();
			DataTable tb = BotSessionLoader.TableDefinition;
			this._cache = tb.Clone();
			tb.Dispose();
		}
		public BotSession this[int index] { get { 
													return (BotSession)_array[index];
							  }}
		#endregion

        public void GetAllBotSessions()
        {
            try
            {
                this.Clear();
                this._factory.Retrieve(ref this._cache, "SELECT * FROM BotSession");
                for (int i = 0; i < this._cache.Rows.Count; i++)
                {
                    BotSession item = new BotSession(this._cache.Rows[i]);
                    this.Add(item);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills a fresh schema copy with at most one row: the incomplete session (SessionCompleted
        /// = 0) with the highest SessionId. Returns null if the factory leaves the table null or it
        /// has no rows; otherwise the loop keeps the last row it sees, which with TOP 1 is that
        /// single session.
        /// </summary>
        public BotSession GetCurrentBotSession()
        {
            BotSession botSession = null;

            try
            {
                DataTable cache = BotSessionLoader.TableDefinition.Clone();

                this._factory.Retrieve(ref cache, "SELECT TOP 1 * FROM BotSession WHERE SessionCompleted = 0 ORDER BY SessionId DESC");

                if (cache == null)
                {
                    return botSession;
                }
             
                for (int j = 0; j < cache.Rows.Count; j++)
                {
                    botSession = new BotSession(cache.Rows[j]);
                }

                return botSession;
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

	}
}
