/*
 * Invoke does all the work: it posts the stored form's bytes as URL-encoded content, blocks until
 * the reply is parsed, then calls back once.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using SimpleJSON;
using UnityEngine;
namespace CGame.Utils {
	/// <summary>
	/// Posts a form to the game server and hands the parsed reply to the callback; any failure calls
	/// back with false.
	/// </summary>
	public class ServerCall {
		public delegate void ServerCallCallback(bool callstatus, JSONNode data, object objectReference);
		static readonly HttpClient client = new HttpClient();
		readonly WWWForm form;
		readonly string url;
		readonly ServerCallCallback callback;

		public ServerCall(WWWForm form, string url, ServerCallCallback callback, bool unused) {
			this.form = form;
			this.url = url;
			this.callback = callback;
		}
		public void Invoke(bool unused) {
			JSONNode data;
			try {
				ByteArrayContent content = new ByteArrayContent(form.data);
				content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				// .Result blocks the calling thread, so the callback has run before Invoke
				// returns.
				HttpResponseMessage reply = client.PostAsync(url, content).Result;
				// A non-success status throws, so it reaches the catch like a network error.
				reply.EnsureSuccessStatusCode();
				data = JSON.Parse(reply.Content.ReadAsStringAsync().Result);
			} catch (Exception e) {
				Debug.Log("ServerCall failed: " + e.Message);
				callback(false, null, null);
				return;
			}
			// The callback runs outside the try, so an exception thrown in it is not turned into a
			// false callback.
			callback(true, data, null);
		}
	}
}
