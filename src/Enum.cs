/*
 * Category and sort-order enums; the named values count up from 0, while Unknown is -1.
 */
namespace BrariRio
{
	public enum Category
	{
		Top,
		Society,
		Politics,
		Economy,
		World,
		Other,
		Unknown = -1,
	}

	public enum SortKind
	{
		/// <summary>ニュースの新しいもの順にソートする</summary>
		Topics,
		/// <summary>ニュースのランキング順にソートする</summary>
		Ranking,
		Unknown = -1,
	}
}
