/*
 * Test host. It names TestApp as the Avalonia headless test application and builds the program's
 * services through App.BuildServices, with a fake HTTP handler in place of the real backend. It
 * also offers lookups by type. FakeBackend records each request and answers from a table keyed by
 * method and path.
 */
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Avalonia;
using Avalonia.Headless;
using Microsoft.Extensions.DependencyInjection;
using SRAFrontend.Desktop;

[assembly: AvaloniaTestApplication(typeof(SRAFrontend.Tests.TestApp))]

namespace SRAFrontend.Tests;

public static class TestApp
{
    /// <summary>
    /// The Avalonia headless xUnit runner builds the app through this method on the type named in
    /// the assembly attribute.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    /// <summary>
    /// The program's services over a new temporary data folder and the given fake backend.
    /// </summary>
    public static ServiceProvider Services(FakeBackend backend, string? dataFolder = null) =>
        App.BuildServices(dataFolder ?? Directory.CreateTempSubdirectory("sra-test").FullName, backend);

    /// <summary>
    /// GetRequiredService throws when the type is not registered.
    /// </summary>
    public static T Get<T>(this IServiceProvider services) where T : notnull => services.GetRequiredService<T>();

    /// <summary>
    /// Pages are registered as PageViewModel services; Single throws unless exactly one of them is
    /// a T.
    /// </summary>
    public static T Page<T>(this IServiceProvider services) =>
        services.GetServices<SRAFrontend.Desktop.ViewModels.PageViewModel>().OfType<T>().Single();
}

/// <summary>
/// Answers the backend calls with the JSON given for "METHOD path", and records each request.
/// </summary>
public class FakeBackend : HttpMessageHandler
{
    /// <summary>
    /// Keys take the form "METHOD path". Calling Answer again for the same call replaces the
    /// earlier answer.
    /// </summary>
    public Dictionary<string, (HttpStatusCode Status, string Body)> Answers { get; } = new();

    /// <summary>
    /// Requests are kept in arrival order, with the body parsed as JSON, or null when the request
    /// has no content.
    /// </summary>
    public List<(string Call, JsonNode? Body)> Requests { get; } = [];

    public FakeBackend Answer(string call, string json, HttpStatusCode status = HttpStatusCode.OK)
    {
        Answers[call] = (status, json);
        return this;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // AbsolutePath leaves out the query, so a GET of /extensions/auto/config becomes "GET
        // extensions/auto/config".
        var call = $"{request.Method} {request.RequestUri!.AbsolutePath.TrimStart('/')}";
        var body = request.Content is null ? null : JsonNode.Parse(await request.Content.ReadAsStringAsync(cancellationToken));
        Requests.Add((call, body));
        // A call with no answer gets 404 and the text "not found".
        var (status, json) = Answers.TryGetValue(call, out var answer) ? answer : (HttpStatusCode.NotFound, "not found");
        // Every response is labelled as JSON, including plain-text answers such as the 400
        // message.
        return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
    }
}
