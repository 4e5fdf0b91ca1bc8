/*
 * Holds a list of BinFile objects, each wrapping one row of a cached DataTable, and loads them
 * with one of three queries. Every load first clears the list and swaps in an empty copy of the
 * table schema. It then lets the factory fill that table through a ref parameter and wraps the
 * rows in the order returned. Both comparison queries pick files with no duplicate mapping where
 * DoesExist is -1 and Ignore is 0. The second query narrows this to files with the same width,
 * height and R, B and G values. Add changes only the list, not the cached table.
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
	public class BinFileCollection : ICollection
	{
		private DataTable _cache;
		public DataTable Cache
		{
			get{ return _cache; }
			set{ _cache = (value == null ? null : value); }
		}

		// members	
		protected ArrayList _array = new ArrayList();
		private BinFileFactory _factory = new BinFileFactory();

		#region Constructors

		public BinFileCollection()
		{
			// create _cache
			_cache = BinFileLoader.TableDefinition;
		}

		public BinFileCollection(DataTable cache)
		{
			// stetup _cache
			this.Cache = cache;
			for(int i = 0; i < cache.Rows.Count; i++)
			{
				BinFile obj = new BinFile(cache.Rows[i]);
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
		public void Add(FENLEVIA.BusinessObjects.BinFile subject)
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
			DataTable td = BinFileLoader.TableDefinition;
			// Clone keeps the columns and drops the rows, so each load starts from an empty table;
			// the fetched definition is disposed after copying.
			_cache = td.Clone();
			td.Dispose();
		}

		/// <summary>
		/// 
		/// CollectionIndexer_150 Template
		/// 
		/// </summary>
		public BinFile this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException; the cast
				// succeeds for items added through Add, whose parameter is typed BinFile.
				return (BinFile)_array[index];
			}	
		}
		#endregion		

		#region Retrieve Methods
		/// <summary>
		/// 
		/// RetrieveCollectionForAll_140 Template
		/// 
		/// </summary>
		public void GetAllBinFiles()
		{
			try
			{
				// If the retrieve below throws, the clear has already run, so the caller sees an
				// empty collection.
				Clear();
				_factory.Retrieve(ref _cache, "SELECT * FROM BinFile");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinFile obj = new BinFile(_cache.Rows[i]);
					this.Add(obj);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public void GetPrimaryBinFilesForComparison(int binFileId)
		{
			try
			{
				Clear();
				// The left join keeps files that appear as DuplicateId in no BinFileDuplicate row,
				// because MapId is then null. With binFileId 10 the text ends "BinFileId > 10
				// ORDER BY BinFile.BinFileId;", so only higher ids come back, in ascending order.
				_factory.Retrieve(ref _cache, "SELECT DISTINCT BinFile.* FROM BinFile LEFT OUTER JOIN BinFileDuplicate ON BinFile.BinFileId = BinFileDuplicate.DuplicateId WHERE BinFileDuplicate.MapId IS NULL AND BinFile.DoesExist = -1 AND BinFile.Ignore = 0 AND BinFile.BinFileId > " + binFileId.ToString() + " ORDER BY BinFile.BinFileId;");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinFile obj = new BinFile(_cache.Rows[i]);
					this.Add(obj);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public void GetBinFilesForComparison(int binFileId, int lastBinFileId, int width, int height, int r, int b, int g)
		{
			try
			{
				Clear();
				// Both id bounds must hold, so results start after the larger one: binFileId 5 and
				// lastBinFileId 12 return only ids above 12. The r, b and g arguments are matched
				// to the R, B and G columns in that order, and each int enters the text through
				// ToString.
				_factory.Retrieve(ref _cache, "SELECT DISTINCT BinFile.* FROM BinFile LEFT OUTER JOIN BinFileDuplicate ON BinFile.BinFileId = BinFileDuplicate.DuplicateId WHERE BinFileDuplicate.MapId IS NULL AND BinFile.DoesExist = -1 AND BinFile.Ignore = 0 AND BinFile.BinFileId > " + binFileId.ToString() + " AND BinFile.BinFileId > " + lastBinFileId.ToString() + " AND BinFile.Width = " + width.ToString() + " AND BinFile.Height = " + height.ToString() + " AND BinFile.R = " + r.ToString() + " AND BinFile.B = " + b.ToString() + " AND BinFile.G = " + g.ToString() + " ORDER BY BinFile.BinFileId;");

				for(int i = 0; i < _cache.Rows.Count; i++)
				{
					BinFile obj = new BinFile(_cache.Rows[i]);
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
