/// <summary>
/// Holds no data or logic: an empty class that wraps an empty private nested class.
/// </summary>
public class BinFolderBinFileMap
{
	public BinFolderBinFileMap()
	{
	}

	class BinFolderBinFileMapDataTable
	{
	}
}
