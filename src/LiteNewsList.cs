/*
 * Holds news items read from a JSON response and finds which of them are missing from another
 * list. Items returns the list currently held, so Clear and caller edits act on it directly.
 * ParseStream, overriding the base class, swaps in a new list instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;

namespace BrariRio
{
	/// <summary>NEWS API から取得したニュースアイテムのリストを格納するクラスです。</summary>
	public class LiteNewsList : WebClient
	{
		/// <summary>ニュースアイテムの List オブジェクトを取得します。</summary>
		public IList<LiteNewsItem> Items
		{
			get { return _items; }
		}

		/// <summary>List の配列を初期化します。</summary>
		public void Clear()
		{
			_items.Clear();
		}

		/// <summary>
		/// Keeps the held items that compared lacks, in held order, judged by compared.Contains:
		/// held A,B,C against A,C gives B. An exception is traced and ends the scan, returning the
		/// items gathered so far.
		/// </summary>
		public IList<LiteNewsItem> Diff(IList<LiteNewsItem> compared)
		{
			List<LiteNewsItem> ret = new List<LiteNewsItem>();
			if (_items.Count == 0 || compared == null)
			{
				return ret;
			}

			try
			{
				foreach (LiteNewsItem item in _items)
				{
					if (!compared.Contains(item))
					{
						ret.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}

			return ret;
		}

		protected override void ParseStream(Stream stream)
		{
			DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<LiteNewsAttribute>));
			List<LiteNewsAttribute> attr = serializer.ReadObject(stream) as List<LiteNewsAttribute>;
			// Only the first array element's items are taken; any other shape leaves the previous
			// list in place.
			if (attr != null && attr.Count > 0 && attr[0] != null && attr[0].Items != null)
			{
				_items = attr[0].Items;
			}
		}

		private List<LiteNewsItem> _items = new List<LiteNewsItem>();

		/// <summary>デシリアライズ用内部クラス</summary>
		[DataContract]
		internal class LiteNewsAttribute
		{
			[DataMember(Name = "items")]
			public List<LiteNewsItem> Items;
		}
	}
}
