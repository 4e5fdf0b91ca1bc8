/*
 * Keeps a list of BinFileComment objects alongside the DataTable they were built from, exposing
 * the list through ICollection, an Add method and a typed indexer. GetAllBinFileComments resets
 * both, lets the factory fill the table with every BinFileComment record, then wraps each row in
 * table order.
 */
using System;
using System.Data;
using FENLEVIA.Data.Access;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.BusinessObjects
{
	/// <summary>
	/// Summary description for BinFileCommentCollection.
	/// </summary>
	public class BinFileCommentCollection : System.Collections.ICollection
	{
      private BinFileCommentFactory _factory = new BinFileCommentFactory();

		#region #Standards

		private System.Data.DataTable _cache;

		public System.Data.DataTable Cache
		{
			get { return _cache; }
			set { _cache = value; }
		}

      /// <summary>
      /// /// Initializes a new instance of the BinFileCommentCollection class.
      /// </summary>
		public BinFileCommentCollection()
		{
			_cache = BinFileCommentLoader.TableDefinition;
		}

      /// <summary>
      /// /// Initializes a new instance of the BinFileCommentCollection class.
      /// </summary>
      /// <param name="cache"></param>
		public BinFileCommentCollection(System.Data.DataTable cache)
		{
			this.Cache = cache;
			// A null table throws NullReferenceException here; each row becomes one item, in table
			// order.
			for (int i = 0; i  < cache.Rows.Count; i++)
			{
				BinFileComment data = new BinFileComment(cache.Rows[i]);
				this.Add(data);
			}
		}

		protected System.Collections.ArrayList _array = new System.Collections.ArrayList();
		public void CopyTo(Array array , int index) { _array.CopyTo(array, index);}

		public int Count { get {return _array.Count;} }

		public bool IsSynchronized { get {return _array.IsSynchronized;} }

		public object SyncRoot { get {return _array.SyncRoot;} }

		public System.Collections.IEnumerator GetEnumerator() {return _array.GetEnumerator();	}

		public void Add(BinFileComment subject) { _array.Add(subject);}

		/// <summary>
		/// DataTable.Clone copies columns and constraints but no rows, so the new cache starts
		/// empty; the definition table is disposed once copied.
		/// </summary>
		public void Clear()
		{
			_array.Clear();
			DataTable tb = BinFileCommentLoader.TableDefinition;
			_cache = tb.Clone();
			tb.Dispose();
		}

		public BinFileComment this[int index] { get { 
													return (BinFileComment)_array[index];
							  }}
		#endregion
        public void GetAllBinFileComments()
        {
            try
            {
                this.Clear();
                // _cache is passed by ref, so the factory may fill it or replace the reference;
                // the loop below reads whichever table it ends up with.
                _factory.Retrieve(ref _cache, "SELECT * FROM BinFileComment");
                for (int i = 0; (i 
                            < (_cache.Rows.Count)); i++)
                {
                    BinFileComment item = new BinFileComment(_cache.Rows[i]);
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
