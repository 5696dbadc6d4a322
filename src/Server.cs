using System;
using System.IO;
using System.Net.Http;
using System.Text;

/// <summary>
/// Talks to the game server, whose address comes from the GAME_SERVER_URL setting (this machine's
/// port 8080 when it is not set).
/// </summary>
public static class Server
{
	private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	public static string Address
	{
		get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/"; }
	}

	public static AbstractRequest WrapRequest(AbstractRequest request)
	{
		return request;
	}

	/// <summary>
	/// Posts the request's JSON to its path on the server and hands the answer, or the error, to
	/// the callback.
	/// </summary>
	public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> callback)
	{
		WWWRequest result = new WWWRequest { url = Address + request.url };
		try
		{
			HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Post, result.url)
			{
				Content = new StringContent(request.Serialize(), Encoding.UTF8, "application/json")
			});
			result.text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
			if (!response.IsSuccessStatusCode)
			{
				result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}
		catch (Exception e)
		{
			result.error = e.Message;
		}
		callback(result);
	}
}
