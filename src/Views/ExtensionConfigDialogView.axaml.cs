/*
 * Avalonia user control code-behind whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Views;

public partial class ExtensionConfigDialogView : UserControl
{
    public ExtensionConfigDialogView()
    {
        InitializeComponent();
    }
}
