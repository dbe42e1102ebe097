/*
 * Avalonia user control code-behind whose constructor loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace SRAFrontend.Desktop.Controls;

public partial class AnnouncementBoardView : UserControl
{
    public AnnouncementBoardView()
    {
        InitializeComponent();
    }
}
