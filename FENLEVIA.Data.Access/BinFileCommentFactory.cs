using System.Data.OleDb;
using FENLEVIA.Data.Definitions;

namespace FENLEVIA.Data.Access {
/// <summary>
/// Data layer to access bin file comment records
/// </summary>
	public class BinFileCommentFactory : BaseFactory {

//=========
// Constructors
//========

		public BinFileCommentFactory ( ) {

		}
	}
}
