/*
 * Groups fixed integer column positions, one nested enum per table kind, inside a class that
 * cannot be instantiated. The values are set by hand and nothing here checks them against the
 * schemas the loaders read, whereas GetColumnOrdinal finds positions by name at run time.
 */
namespace FENLEVIA.Data.Definitions
{
	public class DataEnums
	{	
		/// <summary>
		/// The private constructor leaves the class only as a container for the nested enums.
		/// </summary>
		private DataEnums()
		{
		}

		/// <summary>
		/// Because the enum is declared as int, a member casts straight to a column index; for
		/// example, (int)BinFolderOrdinal.BinFolderName gives 1.
		/// </summary>
		public enum BinFolderOrdinal : int
		{
			BinFolderId = 0,
			BinFolderName = 1,
			BinFolderDescription = 2
		}

		public enum BinFileOrdinal : int
		{
			BinFileId = 0,
			PhysicalName = 1,
			FriendlyName = 2,
			DateLastChecked = 3,
			DoesExist = 4,
			LastSessionId = 5,
			LevelId = 6,
			Ignore = 7,
			Width = 8,
			Height = 9,
			R = 10,
			B = 11,
			G = 12
		}

		public enum BinFolderBinFileMapOrdinal : int
		{
			MapId = 0,
			BinFolderId = 1,
			BinFileId = 2,
			FriendlyName = 3,
			DateAdded = 4,
			IsActive = 5
		}

		public enum BinFileCommentOrdinal : int
		{
			BinFileCommentId = 0,
			BinFileId = 1,
			BinFileComment = 2,
			DateAdded = 3,
			CommentMadeBy = 4
		}

		public enum BinFileDuplicateOrdinal : int
		{
			MapId = 0,
			BinFileId = 1,
			DuplicateId = 2,
			LevelId = 3,
			SessionId = 4,
			BinActionId = 5,
			BinActionDate = 6
		}

		public enum BinLevelOrdinal : int
		{
			BinLevelId = 0,
			LevelName = 1
		}

		public enum UserPreferenceOrdinal : int
		{
			UserPreferenceId = 0,
			UserPreferenceKey = 1,
			UserPreferenceValue = 2
		}

		public enum BinActionOrdinal : int
		{
			BinActionId = 0,
			BinActionName = 1
		}

		public enum BotSessionOrdinal : int
		{
			SessionId = 0,
			SessionDate = 1,
			SessionMaxLevelId = 2,
			CurrentLevelId = 3,
			CurrentBinFileId = 4,
			SessionCompleted = 5
		}
	}
}
