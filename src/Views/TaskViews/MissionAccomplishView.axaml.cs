/*
 * Avalonia user control code-behind whose constructor only builds the layout declared in XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SRAFrontend.Desktop.Views.TaskViews;

public partial class MissionAccomplishView : UserControl
{
    public MissionAccomplishView()
    {
        // Without this call, the control shows nothing.
        InitializeComponent();
    }
}
