// Stands in for BestHTTP (Pro) Socket.IO: Socket, one namespace of a SocketManager's connection.
// Handlers are called on the engine's frame loop, several per event, in the order they were added.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
	public sealed class Socket
	{
		readonly SocketManager m_Manager;
		readonly Dictionary<string, List<SocketIOCallback>> m_Handlers = new Dictionary<string, List<SocketIOCallback>>();

		internal Socket(SocketManager manager)
		{
			m_Manager = manager;
		}

		public bool IsOpen { get; internal set; }

		public void On(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (!m_Handlers.TryGetValue(eventName, out list))
			{
				list = new List<SocketIOCallback>();
				m_Handlers.Add(eventName, list);
			}
			list.Add(callback);
		}

		public void On(SocketIOEventTypes type, SocketIOCallback callback)
		{
			On(NameOf(type), callback);
		}

		/// <summary>Removes every handler.</summary>
		public void Off()
		{
			m_Handlers.Clear();
		}

		/// <summary>Removes every handler of the event.</summary>
		public void Off(string eventName)
		{
			m_Handlers.Remove(eventName);
		}

		/// <summary>Sends the event with its arguments, each as JSON; before the connection is open it waits in a queue.</summary>
		public Socket Emit(string eventName, params object[] args)
		{
			m_Manager.Emit(eventName, args ?? new object[0]);
			return this;
		}

		internal static string NameOf(SocketIOEventTypes type)
		{
			return type.ToString().ToLowerInvariant();
		}

		internal void Fire(SocketIOEventTypes type, string eventName, string payload, object[] args)
		{
			List<SocketIOCallback> list;
			if (!m_Handlers.TryGetValue(eventName, out list))
			{
				return;
			}
			var packet = new Packet(type, eventName, payload);
			foreach (SocketIOCallback callback in list.ToArray())
			{
				try
				{
					callback(this, packet, args);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}
}
