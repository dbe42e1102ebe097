/*
 * Code-behind that only loads this dialog's XAML layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Views;

public partial class TaskListControlView : UserControl
{
    public TaskListControlView()
    {
        InitializeComponent();
    }
}
