using System.Collections.ObjectModel;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SukiUI.Controls;

namespace SRAFrontend.Desktop.ViewModels;

/// <summary>
/// An extension's config dialog: one typed editor per field; saving sends all values back.
/// </summary>
public partial class ExtensionConfigDialogViewModel(
    string extensionId,
    BackendService backendService,
    SukiToastManager toastManager) : ViewModelBase
{
    [ObservableProperty] private bool _isLoading;

    public ObservableCollection<ExtensionFieldViewModel> Fields { get; } = [];

    /// <summary>
    /// Appends without clearing, so it is meant to run once per dialog.
    /// </summary>
    public async Task LoadAsync()
    {
        IsLoading = true;
        try
        {
            foreach (var field in await backendService.GetExtensionConfigAsync(extensionId))
                Fields.Add(field.Type switch
                {
                    "integer" => new IntegerFieldViewModel(field),
                    "boolean" => new BooleanFieldViewModel(field),
                    _ => new StringFieldViewModel(field)
                });
        }
        catch (Exception e)
        {
            toastManager.Queue("读取扩展配置失败", e.Message);
        }
        finally
        {
            IsLoading = false;
        }
    }

    public async Task SaveAsync()
    {
        try
        {
            // Sends every field, changed or not; a repeated Key makes ToDictionary throw, which
            // ends in the failure toast.
            await backendService.SaveExtensionConfigAsync(extensionId,
                Fields.ToDictionary(field => field.Key, field => field.BoxedValue));
            toastManager.Queue("已保存", "扩展配置已保存");
        }
        catch (Exception e)
        {
            toastManager.Queue("保存扩展配置失败", e.Message);
        }
    }
}

public abstract class ExtensionFieldViewModel(ExtensionConfigField configField) : ViewModelBase
{
    public string Key => configField.Key;
    public string Label => configField.Label;
    public string Description => configField.Description;
    public bool HasDescription => !string.IsNullOrWhiteSpace(configField.Description);

    public abstract object? BoxedValue { get; }
}

public partial class StringFieldViewModel(ExtensionConfigField configField) : ExtensionFieldViewModel(configField)
{
    [ObservableProperty]
    private string _value = configField.Value.ValueKind == JsonValueKind.String ? configField.Value.GetString()! : string.Empty;

    public override object BoxedValue => Value;
}

public partial class IntegerFieldViewModel(ExtensionConfigField configField) : ExtensionFieldViewModel(configField)
{
    [ObservableProperty]
    private decimal? _value = configField.Value.ValueKind == JsonValueKind.Number ? configField.Value.GetDecimal() : null;

    /// <summary>
    /// A missing bound from the backend leaves the whole decimal range.
    /// </summary>
    public decimal Minimum { get; } = configField.Minimum ?? decimal.MinValue;
    public decimal Maximum { get; } = configField.Maximum ?? decimal.MaxValue;

    /// <summary>
    /// The cast drops any fraction: 3.7 is sent as 3. An empty box is sent as null.
    /// </summary>
    public override object? BoxedValue => Value is { } value ? (long)value : null;
}

public partial class BooleanFieldViewModel(ExtensionConfigField configField) : ExtensionFieldViewModel(configField)
{
    /// <summary>
    /// Only JSON true starts checked; false, null or the string "true" start unchecked.
    /// </summary>
    [ObservableProperty] private bool _value = configField.Value.ValueKind == JsonValueKind.True;

    public override object BoxedValue => Value;
}
