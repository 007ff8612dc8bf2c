// Stands in for the game's servers: starts the lobby stand-in (HTTP routes, Lobby/), the battle stand-in (Socket.IO, Battle/) and the
// content stand-in (the bundle store, Content/, under ContentUrl) on one port of 127.0.0.1.
// Battle hook: the battle stand-in implements the partial method MapBattle in Battle/ (`partial class LocalServers { static partial void
// MapBattle(IApplicationBuilder app, LocalServers servers) { ... } }`) to map its "/socket.io/" path; it runs before the lobby routes
// (which answer everything else). servers.Lobby gives it the lobby's users (by session ident or user id).
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public sealed partial class LocalServers : IDisposable
	{
		// Implemented by the battle stand-in (Battle/): maps "/socket.io/" on the app.
		static partial void MapBattle(IApplicationBuilder app, LocalServers servers);

		WebApplication m_app;

		public string Url { get; private set; }
		public int Port { get; private set; }
		public Lobby.LobbyServer Lobby { get; private set; }
		public Content.ContentServer Content { get; private set; }
		// The content stand-in's base address (no trailing slash), as AssetBundleManager's bundle store addresses are written.
		public string ContentUrl { get { return Url + GameServer.Content.ContentServer.Prefix.TrimStart('/'); } }

		// contentFolder: the folder the content stand-in serves (null: none is served).
		public static LocalServers Start(int port = 0, string contentFolder = null)
		{
			var servers = new LocalServers();
			// No watching of configuration files: tests start many of these.
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
			builder.Logging.ClearProviders();
			builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
			servers.m_app = builder.Build();
			servers.Lobby = new Lobby.LobbyServer(servers);
			MapBattle(servers.m_app, servers);
			if (contentFolder != null)
			{
				servers.Content = new Content.ContentServer(contentFolder);
				servers.Content.Map(servers.m_app);
			}
			servers.m_app.Run(servers.Lobby.Handle);
			servers.m_app.StartAsync().GetAwaiter().GetResult();
			var address = servers.m_app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
				.Features.Get<IServerAddressesFeature>().Addresses.First();
			servers.Port = new Uri(address).Port;
			servers.Url = "http://127.0.0.1:" + servers.Port + "/";
			return servers;
		}

		public void Stop()
		{
			if (m_app == null)
				return;
			var app = m_app;
			m_app = null;
			Lobby.Shutdown();
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
