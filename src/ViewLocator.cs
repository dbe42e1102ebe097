using Avalonia.Controls;
using Avalonia.Controls.Templates;
using SRAFrontend.Desktop.ViewModels;

namespace SRAFrontend.Desktop;

/// <summary>
/// Shows a view model through the view of the same name: …ViewModel → …View.
/// </summary>
public class ViewLocator : IDataTemplate
{
    public Control Build(object? data)
    {
        var name = data!.GetType().FullName!.Replace("ViewModel", "View");
        return Type.GetType(name) is { } type
            ? (Control)Activator.CreateInstance(type)!
            : new TextBlock { Text = "Not Found: " + name };
    }

    public bool Match(object? data) => data is ViewModelBase;
}
