using Markdown.Avalonia;

namespace SRAFrontend.Desktop.Controls;

/// <summary>
/// A Markdown viewer that draws again when the light/dark variant changes, so its text takes the
/// new variant's colours.
/// </summary>
public class ThemedMarkdownScrollViewer : MarkdownScrollViewer
{
    protected override Type StyleKeyOverride => typeof(MarkdownScrollViewer);

    public ThemedMarkdownScrollViewer()
    {
        ActualThemeVariantChanged += (_, _) =>
        {
            if (Markdown is not { } markdown)
                return;
            Markdown = null;
            Markdown = markdown;
        };
    }
}
