/*
 * Avalonia user control that, once loaded into the visual tree, runs its ActivityPageViewModel's
 * load command.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace SRAFrontend.Desktop.Controls;

public partial class ActivityPageView : UserControl
{
    public ActivityPageView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // With a null or differently typed DataContext, nothing loads.
        if (DataContext is ActivityPageViewModel viewModel)
            viewModel.LoadCommand.Execute(null);
    }
}
