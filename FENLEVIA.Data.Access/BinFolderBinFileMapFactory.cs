using System.Data.OleDb;
using FENLEVIA.Data.Definitions;


namespace FENLEVIA.Data.Access {
	/// <summary>
	/// Factory to retrieve table join results
	/// </summary>
	public class BinFolderBinFileMapFactory : BaseFactory {

		/// <summary>
		/// Adds no members of its own; only the inherited retrieval and connection are available.
		/// </summary>
		public BinFolderBinFileMapFactory ( ) {

		}
	}
}
