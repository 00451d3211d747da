// Stand-in for the bsDD data dictionary service, which can't be reached from these machines.
// It answers the two requests the editor's connector makes, looking the URI up in bsdd.json:
//   GET /api/Class/v1?Uri=...&IncludeClassProperties=true   a class with its class properties
//   GET /api/Property/v4?uri=...                            one property's details
// and 404 for a URI it doesn't hold. Start: dotnet run --project stubs/bsdd -- --urls http://127.0.0.1:5080
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

BsddStub.Build(args).Run();

public static class BsddStub
{
    /// <summary>
    /// Builds the service; "--urls" in the arguments gives its address.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "bsdd.json")));
        WebApplication app = WebApplication.CreateBuilder(args).Build();
        app.MapGet("/api/Class/v1", (string uri) => Find(data["classes"], uri));
        app.MapGet("/api/Property/v4", (string uri) => Find(data["properties"], uri));
        return app;
    }

    private static IResult Find(JsonNode records, string uri)
    {
        JsonNode record = records.AsArray().FirstOrDefault(e => (string)e["uri"] == uri);
        return record == null ? Results.NotFound() : Results.Json(record);
    }
}
