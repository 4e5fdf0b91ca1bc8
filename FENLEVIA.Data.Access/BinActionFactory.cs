using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
	/// <summary>
	/// Data layer to accesss bin action table
	/// </summary>
	public class BinActionFactory : BaseFactory {

//=========
// Constructors
//========

		public BinActionFactory ( ) {

		}
	}
}
