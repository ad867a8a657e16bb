/*
 * Holds one news entry whose title and link a data-contract serializer fills from the JSON keys
 * "title" and "link". Equality and hashing are defined over both strings, so entries can be
 * compared or used as set and dictionary keys.
 */
using System.Runtime.Serialization;

namespace BrariRio
{
	/// <summary>NEWS API のニュースアイテムです。タイトルとリンクが同じなら等しいとみなします。</summary>
	[DataContract]
	public class LiteNewsItem
	{
		private string _title;
		private string _link;

		/// <summary>ニュースのタイトルを取得または設定します。</summary>
		[DataMember(Name = "title")]
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>記事へのリンクを取得または設定します。</summary>
		[DataMember(Name = "link")]
		public string Link
		{
			get { return _link; }
			set { _link = value; }
		}

		/// <summary>Title and Link both equal.</summary>
		public override bool Equals(object obj)
		{
			LiteNewsItem other = obj as LiteNewsItem;
			return other != null && _title == other._title && _link == other._link;
		}

		/// <summary>Hash of Title and Link, matching Equals.</summary>
		public override int GetHashCode()
		{
			// Null fields hash as empty strings. XOR makes swapped title and link hash alike,
			// which only adds collisions and never breaks agreement with Equals.
			return (_title ?? string.Empty).GetHashCode() ^ (_link ?? string.Empty).GetHashCode();
		}
	}
}
