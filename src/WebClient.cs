using System;
using System.IO;
using System.Net;

namespace BrariRio
{
	/// <summary>Requests a URI and hands the response stream to the derived class to read.</summary>
	public abstract class WebClient
	{
		/// <summary>Requests the URI and passes its response stream to ParseStream.</summary>
		/// <param name="uri">The URI to request.</param>
		/// <returns>false when the request or the parse fails; what was read before then stays.</returns>
		public bool Request(Uri uri)
		{
			try
			{
				WebRequest request = WebRequest.Create(uri);
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				{
					ParseStream(stream);
				}
				return true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
				return false;
			}
		}

		/// <summary>Reads the response stream of a request.</summary>
		/// <param name="stream">The response stream, closed by Request afterwards.</param>
		protected abstract void ParseStream(Stream stream);
	}
}
