/*
 * Caches one DataTable built lazily from the embedded BinFileDuplicate.xsd schema and serves that
 * table, detached empty rows in its shape, and column positions by name. Each member rebuilds the
 * table under one lock when it is null or has no columns, so the members can be called in any
 * order.
 */
using System;
using System.Data;

namespace FENLEVIA.Data.Definitions
{
	public class BinFileDuplicateLoader : BaseLoader
	{
		internal const string xsdLocation = "FENLEVIA.Data.Definitions.BinFileDuplicate.xsd";

		private static DataTable _table = null;
		private static object _lockObject = new object();

		public BinFileDuplicateLoader()
		{
		}


		public static DataRow RowDefinition
		{
			get
			{
				DataRow row;

				lock(_lockObject)
				{
					if (_table == null || _table.Columns.Count == 0)
					{
						_table = MakeTable(xsdLocation);
					}

					try
					{
						// NewRow does not add the row to the table.
						row = _table.NewRow();
					}
					catch(Exception ex)
					{
						// The clone keeps the columns and drops the rows.
						_table = _table.Clone();
						row = _table.NewRow();
					}
				}
				return row;
			}
		}
		public static DataTable TableDefinition
		{
			get
			{
				lock(_lockObject)
				{
					if (_table == null || _table.Columns.Count == 0)
					{
						_table = MakeTable(xsdLocation);
					}
				}
				// Callers get the cached table itself, which is shared by all later calls.
				return _table;
			}
		}

		public static int GetColumnOrdinal(string columnName)
		{
			int iRetVal = -1;

			lock(_lockObject)
			{
				if (_table == null || _table.Columns.Count == 0)
				{
					_table = MakeTable(xsdLocation);
				}

				// IndexOf returns -1 when the name is not found.
				iRetVal = _table.Columns.IndexOf(columnName);
			}
			return iRetVal;
		}

		
	}
}
