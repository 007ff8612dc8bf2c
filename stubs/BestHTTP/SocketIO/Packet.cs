// Stands in for BestHTTP (Pro) Socket.IO: Packet, the Socket.IO packet that a handler is called for.
namespace BestHTTP.SocketIO
{
	public enum SocketIOEventTypes
	{
		Unknown = -1,
		Connect = 0,
		Disconnect = 1,
		Event = 2,
		Error = 4,
		BinaryEvent = 5,
	}

	public sealed class Packet
	{
		internal Packet(SocketIOEventTypes type, string eventName, string payload)
		{
			SocketIOEvent = type;
			EventName = eventName;
			Payload = payload;
		}

		public SocketIOEventTypes SocketIOEvent { get; private set; }
		public string EventName { get; private set; }
		/// <summary>The packet's JSON arguments as received (a JSON array), or empty.</summary>
		public string Payload { get; private set; }

		public override string ToString()
		{
			return (int)SocketIOEvent + "/" + EventName + " " + Payload;
		}
	}
}

namespace BestHTTP.SocketIO.Events
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
