/*
 * Code-behind that only loads this task view's XAML layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Views.TaskViews;

public partial class StartGameView : UserControl
{
    public StartGameView()
    {
        InitializeComponent();
    }
}
