/*
 * Holds a list of BinAction objects, each wrapping one row of a DataTable that the collection
 * keeps as its cache. The rows come either from a table passed to the constructor or from
 * GetAllBinActions. GetAllBinActions clears the list, has the factory fill a fresh empty copy of
 * the table schema with every BinAction row, and wraps each row in order. The list and the table
 * are kept apart, so Add changes only the list.
 */
using System;
using System.Collections;
using System.Data;
using FENLEVIA.Data.Definitions;
using FENLEVIA.Data.Access;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// 
	/// CollectionTemplate_140 Template
	/// 
	/// </summary>
	public class BinActionCollection : ICollection
	{
		private DataTable _cache;
		public DataTable Cache
		{
			get{ return _cache; }
			set{ _cache = (value == null ? null : value); }
		}

		// members	
		protected ArrayList _array = new ArrayList();
		private BinActionFactory _factory = new BinActionFactory();

		#region Constructors

		public BinActionCollection()
		{
			// create _cache
			_cache = BinActionLoader.TableDefinition;
		}

		public BinActionCollection(DataTable cache)
		{
			// stetup _cache
			this.Cache = cache;
			// If the table passed in is null, reading Rows here throws, after Cache has already
			// been set to null.
			for(int i = 0; i < cache.Rows.Count; i++)
			{
				BinAction obj = new BinAction(cache.Rows[i]);
				this.Add(obj);
			}
		}

		#endregion // Constructors

		#region Collection Implemented Methods
		public void CopyTo(Array array, int index)
		{
			_array.CopyTo(array, index);
		}

		public int Count
		{
			get
			{
				return _array.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				// A plain new ArrayList reports false here, so callers that share the collection
				// across threads should lock on SyncRoot.
				return _array.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return _array.SyncRoot;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _array.GetEnumerator();
		}
		#endregion

		#region Collection CRUD Methods
		/// <summary>
		/// 
		/// CreateItem_470 Template
		/// 
		/// </summary>
		public void Add(FENLEVIA.BusinessObjects.BinAction subject)
		{
			// add to Array
			_array.Add(subject);
		}

		/// <summary>
		/// 
		/// ClearAll_450 Template
		/// 
		/// </summary>
		public void Clear()
		{
			_array.Clear();

			// clear cache fast
			DataTable td = BinActionLoader.TableDefinition;
			// Clone copies the columns but no rows, so the factory later gets an empty table with
			// the right schema; the definition that was fetched is disposed once it has been
			// copied.
			_cache = td.Clone();
			td.Dispose();
		}

		/// <summary>
		/// 
		/// CollectionIndexer_150 Template
		/// 
		/// </summary>
		public BinAction this[int index]
		{
			get
			{
				return (BinAction)_array[index];
			}	
		}
		#endregion		

		#region Retrieve Methods
		/// <summary>
		/// 
		/// RetrieveCollectionForAll_140 Template
		/// 
		/// </summary>
		public void GetAllBinActions()
		{
			try
			{
				// Clearing first means the results replace any earlier contents; if the query then
				// throws, the collection is left empty.
				Clear();
				// _cache is passed by ref, so the factory may fill it or swap in another table;
				// the loop below reads whichever table it leaves.
				_factory.Retrieve(ref _cache, "SELECT * FROM BinAction");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinAction obj = new BinAction(_cache.Rows[i]);
					this.Add(obj);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
	}
}
