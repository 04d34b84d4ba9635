// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient (its default proxy), file:// reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW
	{
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			Task.Run(async delegate
			{
				try
				{
					if (url.StartsWith("file://"))
					{
						data = File.ReadAllBytes(url.Substring(7));
					}
					else
					{
						using (HttpClient client = new HttpClient())
						{
							client.Timeout = TimeSpan.FromSeconds(15);
							HttpResponseMessage r = form == null ? await client.GetAsync(url)
								: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
							data = await r.Content.ReadAsByteArrayAsync();
							if (!r.IsSuccessStatusCode)
							{
								err = (int)r.StatusCode + " " + r.ReasonPhrase;
							}
						}
					}
				}
				catch (Exception e)
				{
					err = e.Message;
				}
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }

		public Texture2D texture
		{
			get
			{
				// Builds one Texture2D on first read and returns it on every later read, unlike
				// Unity's WWW, whose texture property allocates a new Texture2D each time.
				if (tex == null)
				{
					tex = new Texture2D(data);
				}
				return tex;
			}
		}
	}
}
