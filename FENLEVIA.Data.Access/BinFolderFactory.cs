using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Data layer to access bin folder records
/// </summary>
	public class BinFolderFactory : BaseFactory {

//=========
// Constructors
//========

		public BinFolderFactory ( ) {

		}
	}
}
