namespace MazeApp
{
	/// <summary>
	/// Summary description for Item.
	/// </summary>
	internal enum Item {
		/// <summary>
		/// Visited cells count as not free, so the search never enters a cell twice.
		/// </summary>
		Wall, Empty, Visited, Start
	}

}
