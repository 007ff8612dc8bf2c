// Stands in for the game's content server (the bundle store that AssetBundleManager's patch check and downloads read): answers
// GET /content/<path> with the file at <path> under one folder (the patch lists and the bundles), 404 for any other path.
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer.Content
{
	public sealed class ContentServer
	{
		public const string Prefix = "/content";

		// The folder whose files are served.
		public string Folder { get; private set; }

		public ContentServer(string folder)
		{
			Folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(Folder);
		}

		public void Map(IApplicationBuilder app)
		{
			app.Map(Prefix, branch => branch.Run(Handle));
		}

		async Task Handle(HttpContext ctx)
		{
			string file = Path.GetFullPath(Path.Combine(Folder, ctx.Request.Path.Value.TrimStart('/')));
			if (!HttpMethods.IsGet(ctx.Request.Method) || !File.Exists(file))
			{
				ctx.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}
			byte[] data = File.ReadAllBytes(file);
			ctx.Response.ContentType = "application/octet-stream";
			ctx.Response.ContentLength = data.Length;
			await ctx.Response.Body.WriteAsync(data, 0, data.Length);
		}
	}
}
