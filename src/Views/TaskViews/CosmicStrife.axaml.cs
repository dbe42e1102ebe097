/*
 * Code-behind for an Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Platform.Storage;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Desktop.Views.TaskViews;

public partial class CosmicStrife : UserControl
{
    public CosmicStrife()
    {
        InitializeComponent();
    }
}
