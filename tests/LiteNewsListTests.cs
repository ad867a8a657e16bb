/*
 * Tests LiteNewsList against a local HTTP server that returns fixed JSON strings chosen by request
 * path, so Request, Items, Clear and Diff run without outside network access. Each test builds
 * payloads shaped as a one-element array whose object holds an "items" array, and starts a
 * PayloadServer. Disposing the server ends its listener thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace BrariRio.Tests
{
	/// <summary>Serves fixed payloads by path on 127.0.0.1 at a free port; other paths answer 404.</summary>
	internal sealed class PayloadServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, string> _payloads;
		private readonly string _root;

		public PayloadServer(Dictionary<string, string> payloads)
		{
			_payloads = payloads;
			// A throwaway TcpListener on port 0 lets the OS choose a free port; it is stopped so
			// the HttpListener can bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			_root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			_listener.Prefixes.Add(_root);
			_listener.Start();
			// One background thread answers requests one at a time and does not keep the test
			// process alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public Uri Uri(string path)
		{
			return new Uri(_root + path);
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					// GetContext blocks until a request arrives; closing the listener in Dispose
					// makes it throw, which ends the loop through the catch.
					HttpListenerContext context = _listener.GetContext();
					string body;
					if (_payloads.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
					{
						byte[] bytes = Encoding.UTF8.GetBytes(body);
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					else
					{
						context.Response.StatusCode = 404;
					}
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// The listener was closed.
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}

	public class LiteNewsListTests
	{
		private static string Payload(params string[] titles)
		{
			return "[{\"items\":[" + string.Join(",", titles.Select(t => "{\"title\":\"" + t + "\",\"link\":\"http://news.test/" + t + "\"}")) + "]}]";
		}

		private static string[] Titles(IList<LiteNewsItem> items)
		{
			return items.Select(i => i.Title).ToArray();
		}

		[Fact]
		public void RequestFillsItemsInOrderAndClearEmptiesThem()
		{
			using (PayloadServer server = new PayloadServer(new Dictionary<string, string> { { "news", Payload("ニュース一", "News two") } }))
			{
				LiteNewsList list = new LiteNewsList();
				Assert.True(list.Request(server.Uri("news")));
				Assert.Equal(new[] { "ニュース一", "News two" }, Titles(list.Items));
				Assert.Equal("http://news.test/News two", list.Items[1].Link);
				list.Clear();
				Assert.Empty(list.Items);
			}
		}

		[Fact]
		public void PayloadWithoutItemsOrFailedRequestKeepsTheList()
		{
			Dictionary<string, string> payloads = new Dictionary<string, string>
			{
				{ "news", Payload("A", "B") },
				{ "noitems", "[{\"title\":\"x\"}]" },
			};
			using (PayloadServer server = new PayloadServer(payloads))
			{
				LiteNewsList list = new LiteNewsList();
				list.Request(server.Uri("news"));
				// A payload with no "items" member still returns true but keeps the earlier two
				// items, while a 404 returns false and also keeps them.
				Assert.True(list.Request(server.Uri("noitems")));
				Assert.Equal(new[] { "A", "B" }, Titles(list.Items));
				Assert.False(list.Request(server.Uri("missing")));
				Assert.Equal(new[] { "A", "B" }, Titles(list.Items));
			}
		}

		[Fact]
		public void DiffReturnsEntriesTheOlderListLacks()
		{
			Dictionary<string, string> payloads = new Dictionary<string, string>
			{
				{ "old", Payload("A", "B") },
				{ "new", Payload("C", "A", "D") },
			};
			using (PayloadServer server = new PayloadServer(payloads))
			{
				LiteNewsList older = new LiteNewsList();
				LiteNewsList newer = new LiteNewsList();
				older.Request(server.Uri("old"));
				newer.Request(server.Uri("new"));
				// Diff returns the newer entries absent from the older list, in newer's order:
				// C,A,D against A,B leaves C,D. A null older list, or an empty newer list, gives
				// nothing.
				Assert.Equal(new[] { "C", "D" }, Titles(newer.Diff(older.Items)));
				Assert.Empty(newer.Diff(null));
				Assert.Empty(new LiteNewsList().Diff(older.Items));
			}
		}
	}
}
