using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
	/// <summary>
	/// Data layer to bin level records
	/// </summary>
	public class BinLevelFactory : BaseFactory {

//=========
// Constructors
//========

		public BinLevelFactory ( ) {

		}
	}
}
