// Stands in for BestHTTP (Pro): HTTPRequest, a real HTTP request handed on to System.Net.Http.HttpClient.
// The finished callback runs on the engine's frame loop, and the request can be yielded until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public enum HTTPMethods
	{
		Get,
		Post,
	}

	public enum HTTPRequestStates
	{
		Initial,
		Processing,
		Finished,
		Error,
		ConnectionTimedOut,
		TimedOut,
	}

	public sealed class HTTPRequest : IEnumerator
	{
		static readonly TimeSpan s_ConnectTimeout = TimeSpan.FromSeconds(20);
		static readonly TimeSpan s_Timeout = TimeSpan.FromSeconds(60);
		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler {
			ConnectTimeout = s_ConnectTimeout,
			AutomaticDecompression = DecompressionMethods.All,
		}) { Timeout = Timeout.InfiniteTimeSpan };

		readonly HTTPMethods m_Method;
		readonly OnRequestFinishedDelegate m_Callback;
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			m_Method = methodType;
			m_Callback = callback;
		}

		public Uri Uri { get; private set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		/// <summary>
		/// Nothing in this stub reads this setting: added fields are always sent url-encoded,
		/// whereas the library picks its form encoder by it.
		/// </summary>
		public Forms.HTTPFormUsage FormUsage { get; set; }
		// The alternate TLS stack of the library; HttpClient always uses the system's.
		public bool UseAlternateSSL { get; set; }

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddHeader(string name, string value)
		{
			m_Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>Starts the request; a finished request may be sent again as it is.</summary>
		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			Response = null;
			Exception = null;
			Task.Run(RunAsync);
			return this;
		}

		async Task RunAsync()
		{
			HTTPRequestStates state;
			HTTPResponse response = null;
			Exception exception = null;
			using (var cts = new CancellationTokenSource(s_Timeout))
			{
				try
				{
					using (HttpRequestMessage message = BuildMessage())
					using (HttpResponseMessage reply = await s_Client.SendAsync(message, cts.Token).ConfigureAwait(false))
					{
						byte[] data = await reply.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
						response = new HTTPResponse((int)reply.StatusCode, data);
						state = HTTPRequestStates.Finished;
					}
				}
				catch (OperationCanceledException e) when (cts.IsCancellationRequested)
				{
					state = HTTPRequestStates.TimedOut;
					exception = new TimeoutException("Request timed out", e);
				}
				catch (TaskCanceledException e) when (e.InnerException is TimeoutException)
				{
					state = HTTPRequestStates.ConnectionTimedOut;
					exception = e.InnerException;
				}
				catch (Exception e)
				{
					state = HTTPRequestStates.Error;
					exception = e;
				}
			}
			UnityEngine.EngineLoop.Post(() => Finish(state, response, exception));
		}

		HttpRequestMessage BuildMessage()
		{
			var message = new HttpRequestMessage(m_Method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
			if (m_Fields.Count > 0)
			{
				message.Content = new FormUrlEncodedContent(m_Fields);
			}
			foreach (var header in m_Headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}

		void Finish(HTTPRequestStates state, HTTPResponse response, Exception exception)
		{
			State = state;
			Response = response;
			Exception = exception;
			if (m_Callback == null)
			{
				return;
			}
			try
			{
				m_Callback(this, response);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		// Yielded as a coroutine, the request keeps it waiting until its callback has run.
		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return State < HTTPRequestStates.Finished; }
		void IEnumerator.Reset() { throw new NotSupportedException(); }
	}
}

namespace BestHTTP.Forms
{
	public enum HTTPFormUsage
	{
		Automatic,
		UrlEncoded,
	}
}
