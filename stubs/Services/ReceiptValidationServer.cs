// Stand-in for the receipt validation server: a loopback listener at the ReceiptValidationUrl setting that answers every receipt "not valid".
using System.Net;
using System.Text;

public static class ReceiptValidationServer
{
	static HttpListener s_Listener;

	public static void Start()
	{
		if (s_Listener != null)
			return;
		s_Listener = new HttpListener();
		s_Listener.Prefixes.Add(GameSettings.Get("ReceiptValidationUrl").TrimEnd('/') + "/");
		s_Listener.Start();
		Serve();
	}

	static async void Serve()
	{
		while (true)
		{
			HttpListenerContext context = await s_Listener.GetContextAsync();
			byte[] body = Encoding.UTF8.GetBytes("not valid");
			context.Response.StatusCode = 400;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
