// Stand-in for Prime31's Facebook plug-in (Android): sign-in kept here, Graph API and dialogs as HTTP requests.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using Prime31;

public static class FacebookAndroid
{
	static string accessToken;
	internal static bool loggingIn;

	static FacebookAndroid()
	{
		Engine.resetting += delegate
		{
			accessToken = null;
			loggingIn = false;
		};
	}

	/// <summary>
	/// Empty here; the plug-in initialises the Facebook SDK.
	/// </summary>
	public static void init(bool printDebug)
	{
	}

	/// <summary>
	/// Login always succeeds on a later frame with a random token and no dialog, unless loginFailed
	/// clears loggingIn first; the plug-in shows Facebook's login, which the user may cancel.
	/// </summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		loggingIn = true;
		Engine.Later(delegate
		{
			if (!loggingIn)
				return;
			loggingIn = false;
			accessToken = Guid.NewGuid().ToString("N");
			FacebookManager.sessionOpened();
		});
	}

	public static bool isSessionValid()
	{
		return accessToken != null;
	}

	public static string getAccessToken()
	{
		return accessToken;
	}

	public static void logout()
	{
		accessToken = null;
	}

	/// <summary>
	/// Instead of showing Facebook's dialog on screen as the plug-in does, this sends a GET to the
	/// dialog URL and reports the trimmed response body as the completed URL.
	/// </summary>
	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		string url = "http://www.facebook.com/dialog/" + dialogType + "?" + Facebook.query(parameters);
		Facebook.send(new HttpRequestMessage(HttpMethod.Get, url), delegate(string error, string body)
		{
			if (error != null)
				FacebookManager.dialogFailed(error);
			else
				FacebookManager.dialogCompletedWithUrl(body.Trim());
		});
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;

	static FacebookManager()
	{
		Engine.resetting += delegate
		{
			sessionOpenedEvent = null;
			loginFailedEvent = null;
			reauthorizationSucceededEvent = null;
			reauthorizationFailedEvent = null;
			dialogCompletedWithUrlEvent = null;
			dialogFailedEvent = null;
		};
	}

	internal static void sessionOpened()
	{
		if (sessionOpenedEvent != null)
			sessionOpenedEvent();
	}

	internal static void dialogCompletedWithUrl(string url)
	{
		raise(dialogCompletedWithUrlEvent, url);
	}

	static void raise(Action<string> handler, string text)
	{
		if (handler != null)
			handler(text);
	}

	public static void loginFailed(string error)
	{
		FacebookAndroid.loggingIn = false;
		raise(loginFailedEvent, error);
	}

	public static void dialogFailed(string error)
	{
		raise(dialogFailedEvent, error);
	}
}

namespace Prime31
{
	public enum HTTPVerb
	{
		GET
	}

	public class FacebookBatchRequest
	{
		internal readonly Dictionary<string, string> request = new Dictionary<string, string>();

		public FacebookBatchRequest(string relativeUrl, string method)
		{
			request["method"] = method;
			request["relative_url"] = relativeUrl;
		}
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		static readonly object gate = new object();
		static readonly List<Action> finished = new List<Action>();
		static int generation;
		static int pending;
		static bool pumping;

		static Facebook()
		{
			Engine.resetting += delegate
			{
				lock (gate)
				{
					generation++;
					finished.Clear();
				}
				pending = 0;
				pumping = false;
			};
		}

		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			graphRequest(path, verb, new Dictionary<string, object>(), completionHandler);
		}

		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string url = "http://graph.facebook.com/" + path + (parameters.Count > 0 ? "?" + query(parameters) : "");
			send(new HttpRequestMessage(new HttpMethod(verb.ToString()), url), delegate(string error, string body)
			{
				answer(completionHandler, error, body);
			});
		}

		public void graphRequestBatch(IEnumerable<FacebookBatchRequest> requests, Action<string, object> completionHandler)
		{
			List<Dictionary<string, string>> batch = new List<Dictionary<string, string>>();
			foreach (FacebookBatchRequest request in requests)
				batch.Add(request.request);
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["batch"] = JsonSerializer.Serialize(batch);
			HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, "http://graph.facebook.com/");
			message.Content = new FormUrlEncodedContent(form);
			send(message, delegate(string error, string body)
			{
				answer(completionHandler, error, body);
			});
		}

		static void answer(Action<string, object> completionHandler, string error, string body)
		{
			if (completionHandler != null)
				completionHandler(error, error == null ? Json.decode(body) : null);
		}

		internal static string query<T>(Dictionary<string, T> parameters)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, T> pair in parameters)
				pairs.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(Convert.ToString(pair.Value)));
			return string.Join("&", pairs);
		}

		// The request runs in the background; its answer is handed to the main loop, polled once a frame while any is pending.
		internal static void send(HttpRequestMessage request, Action<string, string> done)
		{
			int sent = generation;
			pending++;
			if (!pumping)
			{
				pumping = true;
				Engine.Later(pump);
			}
			Task.Run(async delegate
			{
				string error = null;
				string body = null;
				try
				{
					using (HttpClient client = new HttpClient())
					{
						HttpResponseMessage response = await client.SendAsync(request);
						body = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode)
							error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				lock (gate)
				{
					if (sent == generation)
						finished.Add(delegate { done(error, body); });
				}
			});
		}

		static void pump()
		{
			List<Action> ready;
			lock (gate)
			{
				ready = new List<Action>(finished);
				finished.Clear();
			}
			pending -= ready.Count;
			if (pending > 0)
				Engine.Later(pump);
			else
				pumping = false;
			foreach (Action action in ready)
				action();
		}
	}
}
