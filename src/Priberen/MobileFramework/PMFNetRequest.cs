/*
 * Sends one server action and turns its answer into a PMFNetResponse for the callback. Send builds
 * the JSON envelope and starts the Post coroutine on PMF, which counts the action as pending until
 * the WWW finishes. Read yields null for transport errors or unreadable answers; Post then reports
 * a network error and passes a default, unsuccessful response instead. Otherwise the returned
 * session is kept, a failed answer is reported, and error code 1 triggers PMF.Relog after the
 * callback ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// One server action: Send posts {Action, Session, Data} as JSON to PMF.ServerAddress and hands
	/// the answer {Success, Error, Data, Session} to the callback.
	/// </summary>
	public class PMFNetRequest<TRequest, TResponse>
		where TRequest : PMFNetRequestData
		where TResponse : PMFNetResponseData
	{
		/// <summary>
		/// Post calls PMF.Relog for an answer that fails with this code.
		/// </summary>
		const int NoSessionError = 1;

		readonly string m_action;
		readonly Action<PMFNetResponse<TResponse, TRequest>> m_callback;
		readonly TRequest m_data;

		public PMFNetRequest(string action, Action<PMFNetResponse<TResponse, TRequest>> callback, TRequest data = null)
		{
			m_action = action;
			m_callback = callback;
			m_data = data;
		}

		public void Send()
		{
			// PMF.Instance has to exist here, since it hosts the coroutine and counts pending
			// requests.
			PMF pmf = PMF.Instance;
			JObject body = new JObject();
			body["Action"] = m_action;
			// Without a token the envelope carries a JSON null session.
			body["Session"] = pmf.HasSession ? pmf.ActiveSession.Token : null;
			body["Data"] = m_data != null ? JToken.FromObject(m_data) : null;

			// Post lowers this count again once the WWW is done, however the answer turns out.
			pmf.RequestStarted(m_action);
			pmf.StartCoroutine(Post(pmf, body.ToString(Formatting.None)));
		}

		IEnumerator Post(PMF pmf, string body)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			WWW www = new WWW(PMF.ServerAddress, Encoding.UTF8.GetBytes(body), headers);
			while (!www.isDone)
			{
				yield return null;
			}
			pmf.RequestEnded(m_action);

			PMFNetResponse<TResponse, TRequest> response = Read(www);
			if (response == null)
			{
				PMF.Log("Request '" + m_action + "' failed: " + www.error, PMFLogLevel.Error);
				pmf.NotifyNetworkError(m_action);
				// This default response has Success false and Error 0, so no relog follows.
				response = new PMFNetResponse<TResponse, TRequest>();
			}
			else
			{
				// KeepSession skips a null or empty session, so the current token stays.
				pmf.KeepSession(response.Session);
				if (!response.Success)
				{
					pmf.NotifyRequestError(m_action, response.Error);
				}
			}

			if (m_callback != null)
			{
				m_callback(response);
			}

			// A lost session is renewed after the error went to the listeners and the caller.
			if (!response.Success && response.Error == NoSessionError)
			{
				pmf.Relog();
			}
		}

		/// <summary>
		/// Null when no answer arrived or it is not an answer envelope.
		/// </summary>
		static PMFNetResponse<TResponse, TRequest> Read(WWW www)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				return null;
			}
			try
			{
				JObject answer = JObject.Parse(www.text);
				if (answer["Success"] == null)
				{
					return null;
				}
				PMFNetResponse<TResponse, TRequest> response = new PMFNetResponse<TResponse, TRequest>();
				response.Success = (bool)answer["Success"];
				// A missing or non-integer Error reads as 0.
				response.Error = answer["Error"] != null && answer["Error"].Type == JTokenType.Integer ? (int)answer["Error"] : 0;
				response.Session = (string)answer["Session"];
				JToken data = answer["Data"];
				// Data stays null when it is absent or JSON null, even on success.
				if (data != null && data.Type != JTokenType.Null)
				{
					response.Data = data.ToObject<TResponse>();
				}
				return response;
			}
			catch (JsonException e)
			{
				PMF.Log("Unreadable answer: " + e.Message, PMFLogLevel.Error);
				return null;
			}
		}
	}

	public class PMFNetResponse<TResponse, TRequest>
		where TResponse : PMFNetResponseData
	{
		public bool Success { get; internal set; }

		public int Error { get; internal set; }

		public TResponse Data { get; internal set; }

		/// <summary>
		/// The session token the server answered with.
		/// </summary>
		public string Session { get; internal set; }
	}
}
