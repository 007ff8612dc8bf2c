// Stands in for BestHTTP (Pro) Socket.IO: SocketOptions, the settings a SocketManager connects with.
namespace BestHTTP.SocketIO
{
	public sealed class SocketOptions
	{
		public SocketOptions()
		{
			AutoConnect = true;
			Reconnection = true;
			ConnectWith = Transports.TransportTypes.Polling;
		}

		/// <summary>When true the manager opens the connection as soon as it is made.</summary>
		public bool AutoConnect { get; set; }
		/// <summary>When true a lost connection is retried by the client itself.</summary>
		public bool Reconnection { get; set; }
		public Transports.TransportTypes ConnectWith { get; set; }
	}
}

namespace BestHTTP.SocketIO.Transports
{
	public enum TransportTypes
	{
		Polling,
		WebSocket,
	}
}
