using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// The ad list download against a small server on the loopback address.
/// </summary>
public class JsonCheckTests
{
	static int FreePort()
	{
		// Port 0 lets the system pick a free port, and it is released at once so the listener can
		// bind it.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>
	/// Serves one reply with that status and body, then runs the request to its end.
	/// </summary>
	static void Request(int status, string body)
	{
		int port = FreePort();
		Environment.SetEnvironmentVariable(UnityWebRequest.HostVariable, "http://127.0.0.1:" + port);
		using (HttpListener server = new HttpListener())
		{
			// With a status of zero or less no listener starts, so the request cannot connect.
			if (status > 0)
			{
				server.Prefixes.Add("http://127.0.0.1:" + port + "/");
				server.Start();
				Task.Run(() =>
				{
					HttpListenerContext context = server.GetContext();
					Assert.Equal("/beastfruit/json/jsoncheck.php", context.Request.Url.AbsolutePath);
					context.Response.StatusCode = status;
					byte[] data = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(data, 0, data.Length);
					context.Response.Close();
				});
			}
			Engine.Reset();
			Engine.Run(JsonCheck.IRequestWWW());
			// While the request waits on the web, RunUntilIdle sleeps briefly each frame, and the
			// 60-second cap bounds the run.
			Engine.RunUntilIdle(0.1f, 60f);
		}
	}

	[Fact]
	public void RepliesFillOrKeepTheList()
	{
		// held is the list from before any request, so checking it after the first reply shows
		// that reply filled the same list in place.
		List<string> held = JsonCheck.Data;
		// "a,,b, " yields a, b and a single space: the empty entry is dropped, the blank one kept.
		Request(200, "a,,b, ");
		Assert.False(JsonCheck.IsError);
		Assert.Equal(new[] { "a", "b", " " }, held);
		Request(200, "");
		Assert.True(JsonCheck.IsError);
		Assert.Equal(new[] { "a", "b", " " }, JsonCheck.Data);
		Request(500, "x");
		Assert.True(JsonCheck.IsError);
		Assert.Equal(3, JsonCheck.Data.Count);
	}

	[Fact]
	public void NoServerIsAWarning()
	{
		// Nothing listens on the fresh port, so the connection fails and the game prints a
		// warning.
		string output = Play.Run("JsonCheck", "", new Dictionary<string, string> { { UnityWebRequest.HostVariable, "http://127.0.0.1:" + FreePort() } });
		Assert.Contains("warning: https://game-studio.example/beastfruit/json/jsoncheck.php?version=100&os=android\n0 :Cannot connect", output);
		Assert.Contains("IsError: True", output);
	}
}
