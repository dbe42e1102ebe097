using System.Net.Http.Json;
using System.Text.Json;
using SRAFrontend.Models;

namespace SRAFrontend.Services;

/// <summary>
/// The backend's HTTP API. A failed call throws, and the caller shows a toast.
/// </summary>
public class BackendService(HttpClient httpClient)
{
    /// <summary>
    /// Web defaults: camelCase names and case-insensitive reading, for request bodies and responses
    /// alike.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Paths are relative, so httpClient must have a BaseAddress.
    /// </summary>
    public Task<List<Announcement>> GetAnnouncementsAsync() => GetAsync<List<Announcement>>("announcements");

    public Task<ActivityInfo> GetActivitiesAsync() => GetAsync<ActivityInfo>("activities");

    public Task<List<Strategy>> GetStrategiesAsync() => GetAsync<List<Strategy>>("strategies");

    public Task<TpConfig> GetTpConfigAsync() => GetAsync<TpConfig>("tp-config");

    /// <summary>
    /// Runs the enabled tasks of each config, or only the named task; answers when the run ends.
    /// </summary>
    public Task<TaskRunResult> RunTaskAsync(IEnumerable<Config> configs, string? task,
        Dictionary<string, string> hotkeys) =>
        SendAsync<TaskRunResult>(HttpMethod.Post, "task/run", new { configs, task, hotkeys });

    public Task StopTaskAsync() => SendAsync(HttpMethod.Post, "task/stop");

    public Task<List<Extension>> GetExtensionsAsync() => GetAsync<List<Extension>>("extensions");

    /// <summary>
    /// The id is escaped so a slash or space in it stays within one path segment.
    /// </summary>
    public Task RunExtensionAsync(string id) => SendAsync(HttpMethod.Post, $"extensions/{Uri.EscapeDataString(id)}/run");

    public Task StopExtensionAsync(string id) => SendAsync(HttpMethod.Post, $"extensions/{Uri.EscapeDataString(id)}/stop");

    public Task<List<ExtensionConfigField>> GetExtensionConfigAsync(string id) =>
        GetAsync<List<ExtensionConfigField>>($"extensions/{Uri.EscapeDataString(id)}/config");

    public Task SaveExtensionConfigAsync(string id, Dictionary<string, object?> values) =>
        SendAsync(HttpMethod.Put, $"extensions/{Uri.EscapeDataString(id)}/config", values);

    private Task<T> GetAsync<T>(string path) => SendAsync<T>(HttpMethod.Get, path);

    private async Task<T> SendAsync<T>(HttpMethod method, string path, object? body = null)
    {
        var response = await SendAsync(method, path, body);
        return (await response.Content.ReadFromJsonAsync<T>(Json))!;
    }

    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object? body = null)
    {
        // The request is disposed after sending; the response is returned undisposed for the
        // caller to read.
        using var request = new HttpRequestMessage(method, path);
        if (body is not null)
            request.Content = JsonContent.Create(body, options: Json);
        var response = await httpClient.SendAsync(request);
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException(
                $"{(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}".Trim(), null,
                response.StatusCode);
        return response;
    }
}
