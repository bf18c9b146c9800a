// Stand-in for the debug web service that DebugDBAccess and StoreDebugInfo talk to: on 127.0.0.1,
// "?action=SaveState" stores the posted form field "inv" (base64 inventory) under a new numeric id,
// "?action=Fetch&id=N" returns it. Answers are CML documents. Tokens are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

static class Program
{
	static readonly Dictionary<int, string> inventories = new Dictionary<int, string>();

	static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("DEBUG_SERVER_PORT") ?? "8085";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("debug server on http://127.0.0.1:" + port + "/");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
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
