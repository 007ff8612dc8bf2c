// Stands in for the platform SDK (hive): remote push settings, kept in memory and answered with success.
namespace hive
{
	public class Push
	{
		public delegate void onRemotePush(ResultAPI result, RemotePush remotePush);

		static RemotePush s_remotePush = new RemotePush();

		public static void getRemotePush(onRemotePush listener)
		{
			RemotePush current = new RemotePush(s_remotePush.isAgreeNotice, s_remotePush.isAgreeNight);
			Callback.Post(() => listener(Callback.Success(), current));
		}

		public static void setRemotePush(RemotePush remotePush, onRemotePush listener)
		{
			if (remotePush != null)
				s_remotePush = new RemotePush(remotePush.isAgreeNotice, remotePush.isAgreeNight);
			RemotePush current = new RemotePush(s_remotePush.isAgreeNotice, s_remotePush.isAgreeNight);
			Callback.Post(() => listener(Callback.Success(), current));
		}
	}
}
