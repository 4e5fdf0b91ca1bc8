/*
 * Holds a list of BinLevel objects, each built over one row of a cached DataTable. The list is
 * filled from a table given to the constructor or by GetAllBinLevels. GetAllBinLevels clears the
 * list, lets the factory fill a fresh empty copy of the table schema by ref, and wraps the rows in
 * the order returned. Add changes only the list, so the list and the cached table can drift apart.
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
	public class BinLevelCollection : ICollection
	{
		private DataTable _cache;
		public DataTable Cache
		{
			get{ return _cache; }
			set{ _cache = (value == null ? null : value); }
		}

		// members	
		protected ArrayList _array = new ArrayList();
		private BinLevelFactory _factory = new BinLevelFactory();

		#region Constructors

		public BinLevelCollection()
		{
			// create _cache
			_cache = BinLevelLoader.TableDefinition;
		}

		public BinLevelCollection(DataTable cache)
		{
			// stetup _cache
			this.Cache = cache;
			// Reading Rows throws if the table passed in is null, after Cache has already been
			// stored as null.
			for(int i = 0; i < cache.Rows.Count; i++)
			{
				BinLevel obj = new BinLevel(cache.Rows[i]);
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
		public void Add(FENLEVIA.BusinessObjects.BinLevel subject)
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
			DataTable td = BinLevelLoader.TableDefinition;
			// Clone copies the columns and not the rows, so each load starts from an empty table;
			// the definition fetched for it is disposed straight after.
			_cache = td.Clone();
			td.Dispose();
		}

		/// <summary>
		/// 
		/// CollectionIndexer_150 Template
		/// 
		/// </summary>
		public BinLevel this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException; the cast
				// succeeds for items added through Add, whose parameter is typed BinLevel.
				return (BinLevel)_array[index];
			}	
		}
		#endregion		

		#region Retrieve Methods
		/// <summary>
		/// 
		/// RetrieveCollectionForAll_140 Template
		/// 
		/// </summary>
		public void GetAllBinLevels()
		{
			try
			{
				// The clear runs before the query, so a query that throws leaves the collection
				// empty.
				Clear();
				// _cache is passed by ref, so the factory may fill it or replace it; the loop
				// reads whichever table results.
				_factory.Retrieve(ref _cache, "SELECT * FROM BinLevel");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinLevel obj = new BinLevel(_cache.Rows[i]);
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
