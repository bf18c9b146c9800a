// Stand-in for the debug web service that DebugDBAccess and StoreDebugInfo talk to: on 127.0.0.1,
// "?action=SaveState" stores the posted form field "inv" (base64 inventory) under a new numeric id,
// "?action=Fetch&id=N" returns it. Answers are CML documents. Tokens are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace DebugServer
{
public static class Program
{
	static readonly Dictionary<int, string> inventories = new Dictionary<int, string>();
	static HttpListener listener;

	static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("DEBUG_SERVER_PORT") ?? "8085").Join();
	}

	// Starts listening on 127.0.0.1:port, serving on a background thread until Stop.
	public static Thread Start(string port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("debug server on http://127.0.0.1:" + port + "/");
		Thread serving = new Thread(Serve) { IsBackground = true };
		serving.Start(listener);
		return serving;
	}

	public static void Stop()
	{
		listener.Close();
	}

	static void Serve(object from)
	{
		HttpListener listener = (HttpListener)from;
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			string answer = Answer(context.Request.QueryString, HttpUtility.ParseQueryString(body));
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.Query + " -> " + answer.Replace("\n", " "));
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static string Answer(System.Collections.Specialized.NameValueCollection query, System.Collections.Specialized.NameValueCollection form)
	{
		switch (query["action"])
		{
			case "SaveState":
				if (string.IsNullOrEmpty(form["inv"]))
					return "<response>\nsuccess=false\nmessage=no inventory posted\n";
				int id = inventories.Count + 1;
				inventories[id] = form["inv"];
				return "<response>\nsuccess=true\nid=" + id + "\nmessage=stored as " + id + "\n";
			case "Fetch":
				int wanted;
				string inv;
				if (int.TryParse(query["id"], out wanted) && inventories.TryGetValue(wanted, out inv))
					return "<response>\nsuccess=true\nid=" + wanted + "\ninv=" + inv + "\n";
				return "<response>\nsuccess=false\nmessage=no inventory with id " + query["id"] + "\n";
		}
		return "<response>\nsuccess=false\nmessage=unknown action\n";
	}
}
}
