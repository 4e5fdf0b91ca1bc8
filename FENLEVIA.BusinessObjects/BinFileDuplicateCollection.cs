/*
 * Wraps BinFileDuplicate objects in an ArrayList-backed ICollection and keeps the DataTable they
 * came from in _cache, each item sharing its row from that table. GetAllBinFileDuplicates refills
 * both from the records whose BinActionId is 4, and DeleteBinFileDuplicate removes a record from
 * storage and then from the list.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinFileDuplicateCollection.
	/// </summary>
	public class BinFileDuplicateCollection : System.Collections.ICollection
	{

		private BinFileDuplicateFactory _factory = new BinFileDuplicateFactory();

		#region #Standards

		private System.Data.DataTable _cache;

		public System.Data.DataTable Cache
		{
			get { return _cache; }
			set { _cache = value; }
		}

      /// <summary>
      /// /// Initializes a new instance of the BinFileDuplicateCollection class.
      /// </summary>
		public BinFileDuplicateCollection()
		{
			_cache = BinFileDuplicateLoader.TableDefinition;
		}

      /// <summary>
      /// /// Initializes a new instance of the BinFileDuplicateCollection class.
      /// </summary>
      /// <param name="cache"></param>
		public BinFileDuplicateCollection(System.Data.DataTable cache)
		{
			this.Cache = cache;
			for (int i = 0; i  < cache.Rows.Count; i++)
			{
				BinFileDuplicate data = new BinFileDuplicate(cache.Rows[i]);
				this.Add(data);
			}
		}

		protected System.Collections.ArrayList _array = new System.Collections.ArrayList();
		public void CopyTo(Array array , int index) { _array.CopyTo(array, index);}

		public int Count { get {return _array.Count;} }

		public bool IsSynchronized { get {return _array.IsSynchronized;} }

		public object SyncRoot { get {return _array.SyncRoot;} }

		public System.Collections.IEnumerator GetEnumerator() {return _array.GetEnumerator();	}

      /// <summary>
      /// Removes from the list only; the matching row stays in _cache.
      /// </summary>
      public void RemoveAt(int index) { _array.RemoveAt(index); }

		public void Add(BinFileDuplicate subject) { _array.Add(subject);}

		/// <summary>
		/// Clone gives an empty table with the definition's columns; the definition itself is
		/// disposed afterwards.
		/// </summary>
		public void Clear()
		{
			_array.Clear();
			DataTable tb = BinFileDuplicateLoader.TableDefinition;
			_cache = tb.Clone();
			tb.Dispose();
		}

		public BinFileDuplicate this[int index] { get { 
													return (BinFileDuplicate)_array[index];
							  }}
		#endregion
        public void GetAllBinFileDuplicates()
        {
            try
            {
                this.Clear();
                // Only rows with BinActionId 4 are loaded; Clear runs first, so a failing retrieve
                // leaves the collection empty rather than holding the older items.
                _factory.Retrieve(
                    ref _cache, 
                    "SELECT * FROM BinFileDuplicate WHERE BinActionId = 4");
                for (int i = 0; (i 
                            < (_cache.Rows.Count)); i++)
                {
                    BinFileDuplicate item = new BinFileDuplicate(_cache.Rows[i]);
                    this.Add(item);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The store is changed first, so if the factory throws the list is untouched. Then only
        /// the first item whose MapId matches is removed, none if nothing matches, and its row
        /// stays in _cache.
        /// </summary>
        public void DeleteBinFileDuplicate(int mapId)
        {
            try
            {
                _factory.DeleteBinFileDuplicates(mapId);
                for (int i = 0; i < _array.Count; i++)
                {
                    BinFileDuplicate item = (BinFileDuplicate)_array[i];
                    if (item.MapId == mapId)
                    {
                        _array.RemoveAt(i);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same factory call as BinFileDuplicate.GetDuplicateDeleteCount, made on this collection's
        /// own factory instance.
        /// </summary>
        public int GetDuplicateDeleteCount()
        {
            return _factory.GetDuplicateDeleteCount();
        }
	}
}
