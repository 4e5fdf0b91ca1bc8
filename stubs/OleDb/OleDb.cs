// Stand-in for the Jet OLE DB provider (System.Data.OleDb with Microsoft.Jet.OLEDB.4.0), which does
// not exist off Windows. It holds only the members that FENLEVIA.Data.Access calls and hands the
// work on to SQLite through Mono.Data.Sqlite: the file named by the connection string's Data Source
// is a SQLite database. It keeps the Jet behaviour the given SQL relies on: Yes/No values are -1
// and 0, whole numbers come back as Int32, SELECT TOP n, table-qualified columns in an UPDATE's SET
// list, ? placeholders bound in order, and dates read back as DateTime.
// FENLEVIA.Data.Access compiles this file only on builds that are not for Windows.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Integer,
		VarChar,
		Date,
		Boolean
	}

	public class OleDbConnection
	{
		internal SqliteConnection _sqlite;

		public OleDbConnection ( string connectionString ) {
			string dataSource = "";
			foreach ( string part in connectionString.Split ( ';' ) ) {
				if ( part.Trim ().StartsWith ( "Data Source=" , StringComparison.OrdinalIgnoreCase ) ) {
					dataSource = part.Trim ().Substring ( "Data Source=".Length ) ;
				}
			}
			// Like Jet, a missing database file is an error rather than a new empty database.
			this._sqlite = new SqliteConnection ( "Data Source=" + dataSource + ";Version=3;FailIfMissing=True;Default Timeout=30" ) ;
		}

		public ConnectionState State {
			get { return this._sqlite.State ; }
		}

		public void Open ( ) {
			this._sqlite.Open () ;
		}

		public void Close ( ) {
			this._sqlite.Close () ;
		}

		public OleDbTransaction BeginTransaction ( IsolationLevel isolationLevel ) {
			return new OleDbTransaction ( this._sqlite.BeginTransaction () ) ;
		}
	}

	public class OleDbTransaction
	{
		internal SqliteTransaction _sqlite;

		internal OleDbTransaction ( SqliteTransaction transaction ) {
			this._sqlite = transaction ;
		}

		public void Commit ( ) {
			this._sqlite.Commit () ;
		}

		public void Rollback ( ) {
			this._sqlite.Rollback () ;
		}
	}

	public class OleDbParameter
	{
		private OleDbType _type;

		public object Value { get ; set ; }

		public OleDbParameter ( string name , OleDbType dataType ) {
			this._type = dataType ;
		}

		public OleDbParameter ( string name , OleDbType dataType , int size ) : this ( name , dataType ) {
		}

		/// <summary>
		/// Jet keeps Yes/No as -1 and 0, and dates as dates; names are ignored, as OLE DB does.
		/// </summary>
		internal SqliteParameter ToSqlite ( ) {
			SqliteParameter parameter = new SqliteParameter () ;
			if ( this._type == OleDbType.Boolean && this.Value is bool ) {
				parameter.Value = ( bool ) this.Value ? -1 : 0 ;
			} else if ( this._type == OleDbType.Date && this.Value is DateTime ) {
				parameter.DbType = DbType.DateTime ;
				parameter.Value = this.Value ;
			} else {
				parameter.Value = this.Value ?? DBNull.Value ;
			}
			return parameter ;
		}
	}

	public class OleDbParameterCollection
	{
		internal List<OleDbParameter> _items = new List<OleDbParameter> () ;

		public OleDbParameter Add ( OleDbParameter value ) {
			this._items.Add ( value ) ;
			return value ;
		}
	}

	public class OleDbCommand
	{
		private string _commandText;
		private OleDbParameterCollection _parameters = new OleDbParameterCollection () ;

		public OleDbConnection Connection { get ; set ; }
		public CommandType CommandType { get ; set ; }
		public OleDbTransaction Transaction { get ; set ; }

		public OleDbParameterCollection Parameters {
			get { return this._parameters ; }
		}

		public OleDbCommand ( string cmdText ) {
			this._commandText = cmdText ;
		}

		public OleDbDataReader ExecuteReader ( ) {
			return new OleDbDataReader ( this.Build ().ExecuteReader () ) ;
		}

		public object ExecuteScalar ( ) {
			return OleDbDataReader.FromSqlite ( this.Build ().ExecuteScalar () , null ) ;
		}

		public int ExecuteNonQuery ( ) {
			return this.Build ().ExecuteNonQuery () ;
		}

		private SqliteCommand Build ( ) {
			SqliteCommand command = new SqliteCommand ( ToSqliteText ( this._commandText ) , this.Connection._sqlite ) ;
			if ( this.Transaction != null ) {
				command.Transaction = this.Transaction._sqlite ;
			}
			foreach ( OleDbParameter parameter in this._parameters._items ) {
				command.Parameters.Add ( parameter.ToSqlite () ) ;
			}
			return command ;
		}

		/// <summary>
		/// Rewrites the two Jet forms SQLite refuses: SELECT TOP n becomes LIMIT n, and the table
		/// name is dropped from the columns of an UPDATE's SET list.
		/// </summary>
		internal static string ToSqliteText ( string text ) {
			text = text.Trim ().TrimEnd ( ';' ) ;
			Match top = Regex.Match ( text , @"^SELECT\s+TOP\s+(\d+)\s+(.*)$" , RegexOptions.IgnoreCase | RegexOptions.Singleline ) ;
			if ( top.Success ) {
				return "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value ;
			}
			Match update = Regex.Match ( text , @"^(UPDATE\s+(\w+)\s+SET\s)(.*?)(\sWHERE\s.*)?$" , RegexOptions.IgnoreCase | RegexOptions.Singleline ) ;
			if ( update.Success ) {
				string set = Regex.Replace ( update.Groups[3].Value , @"\b" + update.Groups[2].Value + @"\." , "" , RegexOptions.IgnoreCase ) ;
				return update.Groups[1].Value + set + update.Groups[4].Value ;
			}
			return text ;
		}
	}

	public class OleDbDataReader
	{
		private SqliteDataReader _sqlite;

		internal OleDbDataReader ( SqliteDataReader reader ) {
			this._sqlite = reader ;
		}

		/// <summary>
		/// One row a result column, with its name.
		/// </summary>
		public DataTable GetSchemaTable ( ) {
			DataTable schema = new DataTable ( "SchemaTable" ) ;
			schema.Columns.Add ( "ColumnName" , typeof ( string ) ) ;
			for ( int i = 0 ; i < this._sqlite.FieldCount ; i++ ) {
				schema.Rows.Add ( this._sqlite.GetName ( i ) ) ;
			}
			return schema ;
		}

		public bool Read ( ) {
			return this._sqlite.Read () ;
		}

		public object GetValue ( int ordinal ) {
			return FromSqlite ( this._sqlite.GetValue ( ordinal ) , this._sqlite.GetDataTypeName ( ordinal ) ) ;
		}

		public void Close ( ) {
			this._sqlite.Close () ;
		}

		/// <summary>
		/// Yes/No columns (declared BIT) read as bool, whole numbers as Int32, dates as DateTime.
		/// </summary>
		internal static object FromSqlite ( object value , string declaredType ) {
			if ( value == null || value is DBNull ) {
				return value ;
			}
			if ( string.Equals ( declaredType , "BIT" , StringComparison.OrdinalIgnoreCase ) ) {
				return Convert.ToInt64 ( value ) != 0 ;
			}
			if ( value is long ) {
				return ( int ) ( long ) value ;
			}
			if ( value is string && string.Equals ( declaredType , "DATETIME" , StringComparison.OrdinalIgnoreCase ) ) {
				return DateTime.Parse ( ( string ) value , Globalization.CultureInfo.InvariantCulture ) ;
			}
			return value ;
		}
	}
}
