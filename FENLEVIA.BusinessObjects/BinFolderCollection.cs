/*
 * Holds a list of BinFolder objects, each built over one row of a cached DataTable. The list is
 * filled either from a table handed to the constructor or by GetAllBinFolders. GetAllBinFolders
 * empties the list, gives the factory an empty copy of the table schema to fill by ref, and wraps
 * each returned row in order. Add touches only the list, so the list's Count and the number of
 * rows in Cache can differ.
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
	public class BinFolderCollection : ICollection
	{
		private DataTable _cache;
		public DataTable Cache
		{
			get{ return _cache; }
			set{ _cache = (value == null ? null : value); }
		}

		// members	
		protected ArrayList _array = new ArrayList();
		private BinFolderFactory _factory = new BinFolderFactory();

		#region Constructors

		public BinFolderCollection()
		{
			// create _cache
			_cache = BinFolderLoader.TableDefinition;
		}

		public BinFolderCollection(DataTable cache)
		{
			// stetup _cache
			this.Cache = cache;
			// A null table makes this read of Rows throw, with Cache already set to null.
			for(int i = 0; i < cache.Rows.Count; i++)
			{
				BinFolder obj = new BinFolder(cache.Rows[i]);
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
		public void Add(FENLEVIA.BusinessObjects.BinFolder subject)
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
			DataTable td = BinFolderLoader.TableDefinition;
			// Clone copies the schema without rows, giving the next retrieve an empty table; the
			// fetched definition is disposed once copied.
			_cache = td.Clone();
			td.Dispose();
		}

		/// <summary>
		/// 
		/// CollectionIndexer_150 Template
		/// 
		/// </summary>
		public BinFolder this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException; the cast holds
				// for items added through Add, whose parameter is typed BinFolder.
				return (BinFolder)_array[index];
			}	
		}
		#endregion		

		#region Retrieve Methods
		/// <summary>
		/// 
		/// RetrieveCollectionForAll_140 Template
		/// 
		/// </summary>
		public void GetAllBinFolders()
		{
			try
			{
				// Clearing before the query means a failed retrieve leaves the collection empty
				// rather than holding older rows.
				Clear();
				// Because _cache goes by ref, the factory may replace the table, and the loop
				// below reads the one it leaves behind.
				_factory.Retrieve(ref _cache, "SELECT * FROM BinFolder");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinFolder obj = new BinFolder(_cache.Rows[i]);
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
