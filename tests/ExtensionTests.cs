/*
 * Tests the extension page: listing extensions, running one, editing its config in a dialog, and
 * the behaviour when the backend has no answers. The fake backend lists two extensions, accepts a
 * run of "auto", and returns a string, an integer and a boolean field. It refuses a config save
 * with status 400 and a plain-text message. ShowPage shows the page in a headless window and waits
 * until the list has loaded.
 */
using System.Net;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Desktop.Views;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Tests;

public class ExtensionTests
{
    /// <summary>
    /// Only the first extension has classes and a config. The refused save answers with plain text,
    /// which the config test expects to find inside a toast.
    /// </summary>
    private readonly FakeBackend _backend = new FakeBackend()
        .Answer("GET extensions", """
            [{"id":"auto","name":"自动对话","description":"d","classes":["自动化","工具"],"isRunning":false,"hasConfig":true},
             {"id":"shot","name":"截图","description":"","classes":[],"isRunning":true,"hasConfig":false}]
            """)
        .Answer("POST extensions/auto/run", "")
        .Answer("GET extensions/auto/config", """
            [{"key":"text","label":"文字","description":"","type":"string","value":"跳过"},
             {"key":"interval","label":"间隔","description":"毫秒","type":"integer","value":500,"minimum":100,"maximum":5000},
             {"key":"choose","label":"选择","type":"boolean","value":true}]
            """)
        .Answer("PUT extensions/auto/config", "interval: out of range 100..5000", HttpStatusCode.BadRequest);

    /// <summary>
    /// Nothing here starts the load explicitly, so once the view is shown the loop polls every 10
    /// ms until loading ends with at least one extension, with no time limit.
    /// </summary>
    private async Task<(ExtensionPageViewModel Page, IServiceProvider Services)> ShowPage()
    {
        var services = TestApp.Services(_backend);
        var page = services.Page<ExtensionPageViewModel>();
        new Window { Content = new ExtensionPageView { DataContext = page } }.Show();
        while (page.IsLoading || page.Extensions.Count == 0)
            await Task.Delay(10);
        return (page, services);
    }

    [AvaloniaFact]
    public async Task PageListsTheExtensionsAndRunTurnsACardToRunning()
    {
        var (page, _) = await ShowPage();
        Assert.Equal(2, page.ExtensionCount);
        Assert.False(page.IsEmpty);
        var card = page.Extensions[0];
        // The classes of a card are joined with " · ".
        Assert.Equal("自动化 · 工具", card.ClassSummary);

        await card.RunCommand.ExecuteAsync(null);

        Assert.Contains(_backend.Requests, r => r.Call == "POST extensions/auto/run");
        Assert.True(card.IsRunning);
        Assert.Equal("运行中", card.StatusText);
    }

    [AvaloniaFact]
    public async Task ConfigDialogHasOneTypedEditorPerFieldAndARefusedSaveShowsWhy()
    {
        var (page, services) = await ShowPage();
        // The first card is the extension marked hasConfig.
        await page.Extensions[0].ConfigureCommand.ExecuteAsync(null);
        var dialog = Assert.IsType<ExtensionConfigDialogViewModel>(services.Get<SukiDialogManager>().Content);

        Assert.Equal("跳过", Assert.IsType<StringFieldViewModel>(dialog.Fields[0]).Value);
        var interval = Assert.IsType<IntegerFieldViewModel>(dialog.Fields[1]);
        // Integer fields hold decimals: value 500 within 100..5000. The description "毫秒" is not
        // empty, so HasDescription is true.
        Assert.Equal((500m, 100m, 5000m), (interval.Value, interval.Minimum, interval.Maximum));
        Assert.True(interval.HasDescription);
        Assert.True(Assert.IsType<BooleanFieldViewModel>(dialog.Fields[2]).Value);

        // 9000 is above the maximum, yet the save still sends it; the backend's 400 refusal is
        // what the user sees, as a toast.
        interval.Value = 9000;
        await dialog.SaveAsync();
        Dispatcher.UIThread.RunJobs();

        var sent = Assert.Single(_backend.Requests, r => r.Call == "PUT extensions/auto/config").Body!;
        // The saved config is a flat object keyed by field key.
        Assert.Equal(9000, sent["interval"]!.GetValue<int>());
        Assert.Contains("out of range", Assert.Single(services.Get<SukiToastManager>().Toasts).Content);
    }

    [AvaloniaFact]
    public async Task UnreachableBackendShowsTheEmptyStateAndAToast()
    {
        // A fake backend with no answers returns 404 for every call.
        var services = TestApp.Services(new FakeBackend());
        var page = services.Page<ExtensionPageViewModel>();

        // No view is shown here, so the refresh is run directly.
        await page.RefreshExtensionsCommand.ExecuteAsync(null);
        Dispatcher.UIThread.RunJobs();

        Assert.True(page.IsEmpty);
        Assert.Single(services.Get<SukiToastManager>().Toasts);
    }
}
