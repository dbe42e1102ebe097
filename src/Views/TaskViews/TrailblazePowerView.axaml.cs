/*
 * Avalonia user control whose constructor loads its layout from the paired axaml markup.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Views.TaskViews;

public partial class TrailblazePowerView : UserControl
{
    public TrailblazePowerView()
    {
        InitializeComponent();
    }
}
