/*
 * Keeps an announcement list and exposes the selected item's text for binding; assigning the list
 * selects its first entry, whose Content the change hook then copies.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Models;

namespace SRAFrontend.Desktop.Controls;

public partial class AnnBoardViewModel : ViewModelBase
{
    private readonly List<Announcement> _announcements;

    [ObservableProperty] private Announcement? _selectedAnnouncement;

    [ObservableProperty] private string _content = string.Empty;

    public List<Announcement> Announcements
    {
        get => _announcements;
        init
        {
            _announcements = value;
            // A null or empty list leaves the selection null, so Content stays empty.
            SelectedAnnouncement = value?.FirstOrDefault();
        }
    }

    public bool IsLoading { get; set; }

    partial void OnSelectedAnnouncementChanged(Announcement? value)
    {
        // Clearing the selection resets Content to an empty string, not null.
        Content = value?.Content ?? string.Empty;
    }
}
