using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

/// <summary>
/// Sends a POST of form fields and hands the reply to DefaultCallback on the main thread.
/// The body is application/x-www-form-urlencoded UTF-8, one key=value pair a field; numbers are
/// written in invariant culture, a table or list value as JSON. With the header
/// "content-encoding: gzip" the body is gzip-compressed and sent with that Content-Encoding.
/// A gzip reply is unpacked. The URL goes through Engine.MapUrl first.
/// </summary>
public class HttpRequest
{
	public class HttpResponse
	{
		public string url;
		/// <summary>HTTP status, 0 when no reply arrived.</summary>
		public int status;
		/// <summary>Null on success; the reason when no reply arrived or the status is not 2xx.</summary>
		public string error;
		/// <summary>The reply body.</summary>
		public string text;
	}

	public static Action<HttpResponse> DefaultCallback;

	private static HttpClient client = CreateClient();

	private static HttpClient CreateClient()
	{
		HttpClientHandler handler = new HttpClientHandler();
		handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		handler.UseProxy = false;
		HttpClient httpClient = new HttpClient(handler);
		httpClient.Timeout = TimeSpan.FromSeconds(30);
		return httpClient;
	}

	public static void post(string url, Hashtable fields, Dictionary<string, string> headers)
	{
		string mappedUrl = UnityEngine.Engine.MapUrl(url);
		byte[] body = Encoding.UTF8.GetBytes(EncodeFields(fields));

		HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, mappedUrl);
		bool gzip = false;
		List<KeyValuePair<string, string>> extraHeaders = new List<KeyValuePair<string, string>>();
		if (headers != null)
		{
			foreach (KeyValuePair<string, string> header in headers)
			{
				if (string.Equals(header.Key, "content-encoding", StringComparison.OrdinalIgnoreCase))
				{
					gzip = string.Equals(header.Value, "gzip", StringComparison.OrdinalIgnoreCase);
				}
				else if (!string.Equals(header.Key, "accept-encoding", StringComparison.OrdinalIgnoreCase))
				{
					// The client already asks for gzip and unpacks it; other headers are passed on.
					extraHeaders.Add(header);
				}
			}
		}

		if (gzip)
		{
			MemoryStream packed = new MemoryStream();
			using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress, true))
			{
				zip.Write(body, 0, body.Length);
			}
			body = packed.ToArray();
		}

		ByteArrayContent content = new ByteArrayContent(body);
		content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") { CharSet = "utf-8" };
		if (gzip)
		{
			content.Headers.ContentEncoding.Add("gzip");
		}
		request.Content = content;
		foreach (KeyValuePair<string, string> header in extraHeaders)
		{
			if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
			{
				content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
		}

		System.Threading.Tasks.Task.Run(async () =>
		{
			HttpResponse response = new HttpResponse();
			response.url = mappedUrl;
			try
			{
				using (HttpResponseMessage reply = await client.SendAsync(request))
				{
					response.status = (int)reply.StatusCode;
					response.text = await reply.Content.ReadAsStringAsync();
					if (!reply.IsSuccessStatusCode)
					{
						response.error = "HTTP " + response.status + " " + reply.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				response.error = e.GetBaseException().Message;
				if (string.IsNullOrEmpty(response.error))
				{
					response.error = e.GetType().Name;
				}
			}
			finally
			{
				request.Dispose();
			}

			UnityEngine.Engine.Post(() =>
			{
				if (DefaultCallback != null)
				{
					DefaultCallback(response);
				}
			});
		});
	}

	private static string EncodeFields(Hashtable fields)
	{
		StringBuilder builder = new StringBuilder();
		if (fields == null)
		{
			return string.Empty;
		}

		foreach (DictionaryEntry field in fields)
		{
			if (builder.Length > 0)
			{
				builder.Append('&');
			}
			builder.Append(Uri.EscapeDataString(Convert.ToString(field.Key, CultureInfo.InvariantCulture)));
			builder.Append('=');
			builder.Append(Uri.EscapeDataString(FieldText(field.Value)));
		}
		return builder.ToString();
	}

	private static string FieldText(object value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		if (value is string)
		{
			return (string)value;
		}
		if (value is bool)
		{
			return (bool)value ? "true" : "false";
		}
		if (value is float)
		{
			return ((float)value).ToString("R", CultureInfo.InvariantCulture);
		}
		if (value is IDictionary || value is IList)
		{
			return JsonSerializer.EncodeObject(value);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
