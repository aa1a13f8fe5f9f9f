// Stand-in for the Unity engine's WWW and WWWForm, which cannot be had here: a real HTTP GET, or form POST,
// through HttpClient, which honours the http_proxy setting.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => this.fields.Add(new KeyValuePair<string, string>(fieldName, value));

		public void AddField(string fieldName, int i) => this.AddField(fieldName, i.ToString());
	}

	public class WWW
	{
		private static HttpClient client = new HttpClient();

		private Task<string> answer;

		public WWW(string url) : this(WWW.client.GetAsync(url))
		{
		}

		public WWW(string url, WWWForm form) : this(WWW.client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
		{
		}

		private WWW(Task<HttpResponseMessage> request)
		{
			this.answer = WWW.Read(request);
		}

		// Done once the answer, or a failure, is in.
		public bool isDone => this.answer.IsCompleted;

		public string text => this.answer.IsCompletedSuccessfully ? this.answer.Result : "";

		private static async Task<string> Read(Task<HttpResponseMessage> request) => await (await request).Content.ReadAsStringAsync();
	}
}
