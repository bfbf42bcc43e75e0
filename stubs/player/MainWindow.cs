// Stand-in for the player's main window: the active playlist, a choice of playlist, playback
// buttons, a right-click menu with "Add to playback queue" and the component's context-menu
// commands, a Preferences button that shows the component's page, and an area with its panel.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

internal sealed unsafe class MainWindow : Form
{
    private readonly ComboBox playlistChoice = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
    private readonly ListBox trackList = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
    private readonly Label nowPlaying = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
    private readonly Panel panelArea = new Panel { Dock = DockStyle.Right, Width = 300 };
    private readonly string configPath;
    private bool refreshing;

    private MainWindow(string configPath)
    {
        this.configPath = configPath;
        Text = "Player";
        ClientSize = new Size(760, 360);
        FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32, WrapContents = false };
        bar.Controls.Add(playlistChoice);
        bar.Controls.Add(NewButton("Play", Host.Play));
        bar.Controls.Add(NewButton("Next", Host.Next));
        bar.Controls.Add(NewButton("Stop", Host.Stop));
        bar.Controls.Add(NewButton("Preferences", ShowPreferences));
        bar.Controls.Add(nowPlaying);
        Controls.Add(trackList);
        Controls.Add(panelArea);
        Controls.Add(bar);
        trackList.ContextMenuStrip = new ContextMenuStrip();
        trackList.ContextMenuStrip.Opening += (sender, e) => FillMenu();
        trackList.SelectedIndexChanged += (sender, e) => KeepSelection();
        playlistChoice.SelectedIndexChanged += (sender, e) =>
        {
            if (!refreshing)
            {
                Host.Active = playlistChoice.SelectedIndex;
                ShowPlaylists();
            }
        };
        Host.Changed += ShowPlaylists;
        ShowPlaylists();
        ShowPanel();
    }

    private static Button NewButton(string text, Action action)
    {
        Button button = new Button { Text = text, AutoSize = true };
        button.Click += (sender, e) => action();
        return button;
    }

    private void ShowPanel()
    {
        queuemanager_panel* panel = Host.Service<queuemanager_panel>(ui_extension.window.class_guid);
        if (Module1.IsPanelAvailable(panel, null))
        {
            HWND__* window = Module1.CreatePanelWindow(panel, (HWND__*)panelArea.Handle, null, null);
            Embed((Form)Control.FromHandle((IntPtr)window), panelArea);
        }
    }

    /// <summary>The host's part of reparenting, which user32 does on Windows.</summary>
    private static void Embed(Form form, Control area)
    {
        form.TopLevel = false;
        form.Dock = DockStyle.Fill;
        area.Controls.Add(form);
        form.Show();
    }

    private void ShowPreferences()
    {
        // Each click opens a new window that holds only the component's page; foobar2000's
        // Preferences dialog lists every page in a tree and has OK and Apply buttons.
        Form window = new Form { Text = "Preferences" };
        queuemanager_preferences_page* page = Host.Service<queuemanager_preferences_page>(preferences_page.class_guid);
        HWND__* pageWindow = Module1.CreatePreferencesPage(page, (HWND__*)window.Handle);
        Form pageForm = (Form)Control.FromHandle((IntPtr)pageWindow);
        window.ClientSize = pageForm.Size;
        Embed(pageForm, window);
        window.Show(this);
    }

    private void FillMenu()
    {
        ToolStripItemCollection items = trackList.ContextMenuStrip.Items;
        items.Clear();
        // The menu is one flat list holding the queue command and the component's own commands;
        // foobar2000's context menu also carries other commands and groups them into submenus.
        items.Add("Add to playback queue", null, (sender, e) => Host.AddToQueue(Host.Active, trackList.SelectedIndices.Cast<int>()));
        foreach (IntPtr instance in Host.Services[contextmenu_item.class_guid.Value])
        {
            queuemanager_contextmenu_addafterplaying* item = (queuemanager_contextmenu_addafterplaying*)instance;
            for (uint index = 0U; index < Module1.GetContextMenuCommandCount(item); index++)
            {
                if (!Module1.ContextMenuGetDisplay((contextmenu_item_simple*)item, index))
                {
                    continue;
                }
                uint command = index;
                items.Add(CommandName(item, index), null, (sender, e) => Module1.ContextMenuCommand(item, command, null, null)).Enabled =
                    Module1.ContextMenuGetEnabledState((contextmenu_item_simple*)item, index) >= contextmenu_item.t_enabled_state.DEFAULT_ON;
            }
        }
    }

    private static string CommandName(queuemanager_contextmenu_addafterplaying* item, uint index)
    {
        pfc.er* name = (pfc.er*)Module1.NewZeroed((uint)sizeof(pfc.er));
        try
        {
            Module1.ContextMenuGetItemName(item, index, (pfc.string_base*)name);
            return Module1.GetStringText(name);
        }
        finally
        {
            Module1.ClearStringBuffer((pfc.aw*)name);
            Module1.free(name);
        }
    }

    private void KeepSelection()
    {
        if (refreshing)
        {
            return;
        }
        Host.Playlist playlist = Host.Playlists[Host.Active];
        for (int i = 0; i < playlist.Selected.Count; i++)
        {
            playlist.Selected[i] = trackList.GetSelected(i);
        }
        playlist.Focus = trackList.SelectedIndex;
    }

    private void ShowPlaylists()
    {
        refreshing = true;
        playlistChoice.Items.Clear();
        playlistChoice.Items.AddRange(Host.Playlists.Select(playlist => playlist.Name).ToArray());
        playlistChoice.SelectedIndex = Host.Active;
        Host.Playlist active = Host.Playlists[Host.Active];
        trackList.BeginUpdate();
        trackList.Items.Clear();
        for (int i = 0; i < active.Tracks.Count; i++)
        {
            bool playing = Host.Playing && Host.PlayingPlaylist == Host.Active && Host.PlayingItem == i;
            trackList.Items.Add((playing ? "> " : "   ") + active.Tracks[i]);
            trackList.SetSelected(i, active.Selected[i]);
        }
        if (active.Focus >= 0 && active.Focus < active.Tracks.Count)
        {
            trackList.TopIndex = active.Focus;
        }
        trackList.EndUpdate();
        nowPlaying.Text = Host.Playing ? "Playing: " + Host.Playlists[Host.PlayingPlaylist].Tracks[Host.PlayingItem] : "Stopped";
        refreshing = false;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        Module1.DestroyPanelWindow(Host.Service<queuemanager_panel>(ui_extension.window.class_guid));
        Host.Quit(configPath);
        base.OnFormClosing(e);
    }

    /// <summary>Player.exe [--config file] playlist.tsv...</summary>
    [STAThread]
    private static void Main(string[] args)
    {
        string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QueueManager.cfg");
        int config = Array.IndexOf(args, "--config");
        if (config >= 0 && config + 1 < args.Length)
        {
            configPath = args[config + 1];
        }
        Application.EnableVisualStyles();
        Host.Load(configPath);
        foreach (string path in args.Where((arg, i) => config < 0 || (i != config && i != config + 1)))
        {
            Host.ReadPlaylist(path);
        }
        if (Host.Playlists.Count == 0)
        {
            Host.AddPlaylist("Default", Enumerable.Empty<System.Collections.Generic.Dictionary<string, string>>());
        }
        Application.Run(new MainWindow(configPath));
    }
}
