// Stand-in for UnityWebRequest of UnityEngine.Networking (the older API with Send and isError):
// a real HTTP GET on a background task. UNITY_WEB_HOST (e.g. http://127.0.0.1:8080) replaces the
// URL's scheme and host; without it the request fails at once as Unity's does with no network,
// and no network call is made.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = string.Empty;
	}

	public class UnityWebRequest : IDisposable
	{
		public const string HostVariable = "UNITY_WEB_HOST";

		private static readonly HttpClient client = new HttpClient();

		private readonly string url;

		public bool isError { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

		private UnityWebRequest(string url)
		{
			this.url = url;
		}

		public static UnityWebRequest Get(string url)
		{
			return new UnityWebRequest(url);
		}

		public AsyncOperation Send()
		{
			RequestOperation op = new RequestOperation();
			string host = Environment.GetEnvironmentVariable(HostVariable);
			if (string.IsNullOrEmpty(host))
			{
				isError = true;
				error = "Cannot resolve destination host";
				op.Finish();
				return op;
			}

			Uri local = new Uri(host);
			UriBuilder target = new UriBuilder(url);
			target.Scheme = local.Scheme;
			target.Host = local.Host;
			target.Port = local.Port;

			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await client.GetAsync(target.Uri))
					{
						responseCode = (long)response.StatusCode;
						downloadHandler.text = await response.Content.ReadAsStringAsync();
					}
				}
				catch (HttpRequestException)
				{
					isError = true;
					error = "Cannot connect to destination host";
				}
				catch (Exception e)
				{
					isError = true;
					error = e.Message;
				}
				op.Finish();
			});
			return op;
		}

		public void Dispose()
		{
		}

		private class RequestOperation : AsyncOperation
		{
			/// <summary>
			/// The request's results are written before isDone, which the main thread polls.
			/// </summary>
			public void Finish()
			{
				Thread.MemoryBarrier();
				isDone = true;
			}
		}
	}
}
