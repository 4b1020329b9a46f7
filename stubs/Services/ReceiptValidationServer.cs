// Stand-in for the receipt validation server: a loopback listener at the ReceiptValidationUrl setting that answers every receipt "not valid".
using System.Net;
using System.Text;
using System.Threading;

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
		new Thread(Serve) { IsBackground = true }.Start();
	}

	static void Serve()
	{
		byte[] body = Encoding.UTF8.GetBytes("not valid");
		while (true)
		{
			HttpListenerContext context = s_Listener.GetContext();
			context.Response.StatusCode = 400;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
