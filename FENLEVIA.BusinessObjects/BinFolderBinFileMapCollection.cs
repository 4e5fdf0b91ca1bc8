/*
 * Holds BinFolderBinFileMap objects in an ArrayList behind ICollection, with the DataTable that
 * produced them kept in _cache. GetAllBinFolderBinFileMaps clears both, has the factory fill the
 * table from every BinFolderBinFileMap record, then wraps each row in table order.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinFolderBinFileMapCollection.
	/// </summary>
	public class BinFolderBinFileMapCollection : System.Collections.ICollection
	{

		private BinFolderBinFileMapFactory _factory = new BinFolderBinFileMapFactory();
		
		#region #Standards

		private System.Data.DataTable _cache;

		public System.Data.DataTable Cache
		{
			get { return _cache; }
			set { _cache = value; }
		}

		public BinFolderBinFileMapCollection()
		{
			_cache = BinFolderBinFileMapLoader.TableDefinition;
		}

		/// <summary>
		/// Adopts the given table as the cache and builds one item per row; a null table throws
		/// NullReferenceException at cache.Rows.
		/// </summary>
		public BinFolderBinFileMapCollection(System.Data.DataTable cache)
		{
			this.Cache = cache;
			for (int i = 0; i  < cache.Rows.Count; i++)
			{
				BinFolderBinFileMap data = new BinFolderBinFileMap(cache.Rows[i]);
				this.Add(data);
			}
		}

		protected System.Collections.ArrayList _array = new System.Collections.ArrayList();
		public void CopyTo(Array array , int index) { _array.CopyTo(array, index);}	
		public int Count { get {return _array.Count;} }
		public bool IsSynchronized { get {return _array.IsSynchronized;} }
		public object SyncRoot { get {return _array.SyncRoot;} }	
		public System.Collections.IEnumerator GetEnumerator() {return _array.GetEnumerator();	}
		public void Add(BinFolderBinFileMap subject) { _array.Add(subject);}
		/// <summary>
		/// Empties the list and swaps the cache for a row-less schema copy of the loader's
		/// definition, disposing the definition afterwards.
		/// </summary>
		public void Clear()
		{
			_array.Clear();
			DataTable tb = BinFolderBinFileMapLoader.TableDefinition;
			_cache = tb.Clone();
			tb.Dispose();
		}
		public BinFolderBinFileMap this[int index] { get { 
													return (BinFolderBinFileMap)_array[index];
							  }}
		#endregion
        public void GetAllBinFolderBinFileMaps()
        {
            try
            {
                this.Clear();
                // _cache goes by ref, so the loop reads the table the factory leaves in it, which
                // may be a new instance.
                _factory.Retrieve(ref _cache, "SELECT * FROM BinFolderBinFileMap");
                for (int i = 0; i < (_cache.Rows.Count); i++)
                {
                    BinFolderBinFileMap item = new BinFolderBinFileMap(_cache.Rows[i]);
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
