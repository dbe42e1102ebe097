/*
 * Avalonia user control code-behind whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Controls;

public partial class ControlPanelView : UserControl
{
    public ControlPanelView()
    {
        // Generated from the paired markup; without it the control stays empty.
        InitializeComponent();
    }
}
