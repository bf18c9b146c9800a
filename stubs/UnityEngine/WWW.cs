// Stand-in for Unity's WWW and WWWForm: a real HTTP request made on a background task; a coroutine yielding it holds its frame until the answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (var f in fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] result;
		string fault;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			byte[] body = form?.data;
			task = Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					using HttpResponseMessage response = await client.SendAsync(request);
					result = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) fault = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { fault = e.InnerException?.Message ?? e.Message; result = new byte[0]; }
			});
		}
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting { get { task.Wait(); return false; } }
		public byte[] bytes => isDone ? result : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(result) : "";
		public string error => isDone ? fault : null;
		/// <summary>
		/// Dispose does nothing here, so a running request carries on; Unity's WWW aborts a
		/// download still in progress when disposed.
		/// </summary>
		public void Dispose() { }
	}
}
