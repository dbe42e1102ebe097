/*
 * Once the task page loads, gives its view model the hosting top-level and starts loading the
 * config.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SRAFrontend.Desktop.ViewModels;

namespace SRAFrontend.Desktop.Views;

public partial class TaskPageView : UserControl
{
    public TaskPageView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        if (DataContext is TaskPageViewModel taskPageViewModel)
        {
            taskPageViewModel.TopLevelObject = TopLevel.GetTopLevel(this);
            // Not awaited, so OnLoaded returns before loading finishes.
            taskPageViewModel.GetTpConfigAsync();
        }
    }
}
