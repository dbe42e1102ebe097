/*
 * Avalonia user control code-behind whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Controls;

public partial class AnnBoardView : UserControl
{
    public AnnBoardView()
    {
        InitializeComponent();
    }
}
