// Stand-in for the game's score server, which cannot be had here: a small HTTP server on 127.0.0.1 that the
// game's requests reach through the http_proxy setting. It matches the two score paths by their endings:
// a form POST to sql-connection.php stores a score (and its run, under a name of its own); a form POST to
// sql-get-scores.php answers OK and the level's ten best lines "name time level runname". A GET of a stored
// run's name answers that run; a GET of a file in files/ beside it answers that file. No hash check.
// Scores are kept in memory, starting from files/scores.txt. Usage: ScoreServer PORT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class ScoreServer
{
	private static string files = Path.Combine(AppContext.BaseDirectory, "files");

	private static List<string> scores = new List<string>(File.ReadAllLines(Path.Combine(ScoreServer.files, "scores.txt")));

	private static Dictionary<string, string> runs = new Dictionary<string, string>();

	public static void Main(string[] args)
	{
		ScoreServer.Start(int.Parse(args[0])).WaitForShutdown();
	}

	// Port 0 takes a free port; the started server's Urls name it.
	public static WebApplication Start(int port)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add("http://127.0.0.1:" + port);
		app.Run(ScoreServer.Answer);
		app.Start();
		return app;
	}

	private static async Task Answer(HttpContext context)
	{
		IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
		string path = context.Request.Path.Value;
		string name = Path.GetFileName(path);
		string answer;
		lock (ScoreServer.scores)
		{
			if (path.EndsWith("sql-connection.php"))
			{
				string run = "-";
				if (form.ContainsKey("run"))
				{
					run = "run" + (ScoreServer.runs.Count + 1) + ".xml";
					ScoreServer.runs[run] = form["run"];
				}
				ScoreServer.scores.Add(form["name"] + " " + form["score"] + " " + form["level"] + " " + run);
				answer = "OK";
			}
			else if (path.EndsWith("sql-get-scores.php"))
			{
				IEnumerable<string> best = ScoreServer.scores.Where((string line) => ScoreServer.Field(line, 2) == form["level"]).OrderBy((string line) => float.Parse(ScoreServer.Field(line, 3), CultureInfo.InvariantCulture)).Take(10);
				answer = "OK\n" + string.Join("\n", best);
			}
			else if (ScoreServer.runs.ContainsKey(name))
			{
				answer = ScoreServer.runs[name];
			}
			else if (File.Exists(Path.Combine(ScoreServer.files, name)))
			{
				answer = File.ReadAllText(Path.Combine(ScoreServer.files, name));
			}
			else
			{
				context.Response.StatusCode = 404;
				answer = "Not found: " + path;
			}
		}
		await context.Response.WriteAsync(answer);
	}

	// The field that stands that many places from a line's end (a name may hold spaces).
	private static string Field(string line, int fromEnd)
	{
		string[] fields = line.Split(' ');
		return fields[fields.Length - fromEnd];
	}
}
