// Stand-in for the player that loads the component (the host program): its playlists, its playback
// queue and playback, and the services it hands the component (playlist_manager, playback_control,
// titleformat_compiler, track handles and config streams), whose operations it fills as function
// pointers, like vtables. It loads the component and calls its client and services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

internal static unsafe class Host
{
    internal sealed class Track
    {
        public Dictionary<string, string> Fields;
        public metadb_handle* Handle;

        public override string ToString() => string.Join(" - ", Fields.Values);
    }

    internal sealed class Playlist
    {
        public string Name;
        public List<Track> Tracks = new List<Track>();
        public List<bool> Selected = new List<bool>();
        public int Focus = -1;
    }

    internal sealed class QueueEntry
    {
        public Track Track;
        public int Playlist, Item;
    }

    internal static readonly List<Playlist> Playlists = new List<Playlist>();
    internal static readonly List<QueueEntry> Queue = new List<QueueEntry>();
    internal static int Active, PlayingPlaylist = -1, PlayingItem = -1;
    /// <summary>Raised after every change the window shows.</summary>
    internal static event Action Changed;

    private static readonly Dictionary<IntPtr, Track> handles = new Dictionary<IntPtr, Track>();
    private static readonly List<string> scripts = new List<string>();
    private static readonly Dictionary<Guid, IntPtr> playerServices = new Dictionary<Guid, IntPtr>();
    private static c.foobar2000_client_impl* client;
    private static MemoryStream configStream;

    /// <summary>The component's service instances by class, found by walking its service list.</summary>
    internal static readonly Dictionary<Guid, List<IntPtr>> Services = new Dictionary<Guid, List<IntPtr>>();

    internal static bool Playing => PlayingItem >= 0;

    internal static T* Service<T>(_GUID classGuid) where T : unmanaged => (T*)Services[classGuid.Value][0];

    /// <summary>Loads the component: hands it the player's services, checks its client and walks its
    /// service list, restores its config, then starts its services and their init.</summary>
    internal static void Load(string configPath)
    {
        foobar2000_api* api = (foobar2000_api*)Module1.NewZeroed((uint)sizeof(foobar2000_api));
        delegate*<_GUID*, uint, void*> create = &CreateService;
        api->service_enum_create = create;
        FillServices();
        client = Module1.foobar2000_get_interface(api, null);
        if (Module1.GetClientVersion(client) != 71U)
        {
            throw new InvalidOperationException("The component was built for another version of the SDK.");
        }
        for (service_factory_base* factory = Module1.GetServiceList(client); factory != null; factory = (service_factory_base*)factory->next)
        {
            if (!Services.TryGetValue(factory->class_guid.Value, out List<IntPtr> instances))
            {
                Services[factory->class_guid.Value] = instances = new List<IntPtr>();
            }
            instances.Add((IntPtr)factory->instance);
        }
        if (configPath != null && File.Exists(configPath))
        {
            SetConfig(File.ReadAllBytes(configPath));
        }
        Module1.ServicesInit(client, true);
        foreach (IntPtr initQuit in Services[initquit.class_guid.Value])
        {
            Module1.InitQuitDefault((initquit*)initQuit);
        }
    }

    /// <summary>Ends the component's services and saves its config.</summary>
    internal static void Quit(string configPath)
    {
        foreach (IntPtr initQuit in Services[initquit.class_guid.Value])
        {
            Module1.CollectGarbageOnQuit((queuemanager_initquit*)initQuit);
        }
        File.WriteAllBytes(configPath, GetConfig());
        Module1.ServicesInit(client, false);
    }

    internal static byte[] GetConfig()
    {
        configStream = new MemoryStream();
        foobar2000_io.stream_writer writer;
        delegate*<void*, uint, void> write = &StreamWrite;
        writer.write = write;
        Module1.GetClientConfig(client, &writer, null);
        return configStream.ToArray();
    }

    internal static void SetConfig(byte[] data)
    {
        configStream = new MemoryStream(data);
        foobar2000_io.stream_reader reader;
        delegate*<void*, uint, uint> read = &StreamRead;
        reader.read = read;
        Module1.SetClientConfig(client, &reader, null);
    }

    private static void StreamWrite(void* data, uint size)
    {
        byte[] bytes = new byte[size];
        Marshal.Copy((IntPtr)data, bytes, 0, (int)size);
        configStream.Write(bytes, 0, (int)size);
    }

    private static uint StreamRead(void* buffer, uint size)
    {
        byte[] data = new byte[size];
        int read = configStream.Read(data, 0, (int)size);
        Marshal.Copy(data, 0, (IntPtr)buffer, read);
        return (uint)read;
    }

    /// <summary>A playlist read from a tab-separated file whose first line names the fields.</summary>
    internal static void ReadPlaylist(string path)
    {
        string[] lines = File.ReadAllLines(path).Where(line => line.Length != 0).ToArray();
        string[] names = lines[0].Split('\t');
        AddPlaylist(Path.GetFileNameWithoutExtension(path), lines.Skip(1).Select(line =>
        {
            string[] values = line.Split('\t');
            return names.Select((name, i) => new { name, value = i < values.Length ? values[i] : "" })
                .ToDictionary(field => field.name, field => field.value);
        }));
    }

    internal static Playlist AddPlaylist(string name, IEnumerable<Dictionary<string, string>> tracks)
    {
        Playlist playlist = new Playlist { Name = name };
        foreach (Dictionary<string, string> fields in tracks)
        {
            Track track = new Track { Fields = fields, Handle = (metadb_handle*)Module1.NewZeroed((uint)sizeof(metadb_handle)) };
            delegate*<metadb_handle*, titleformat_object*, string> format = &FormatTitle;
            track.Handle->format_title = format;
            handles[(IntPtr)track.Handle] = track;
            playlist.Tracks.Add(track);
            playlist.Selected.Add(false);
        }
        Playlists.Add(playlist);
        Changed?.Invoke();
        return playlist;
    }

    /// <summary>Tells the component's playback_queue_callback services, then the window.</summary>
    private static void QueueChanged(playback_queue_callback.t_change_origin origin)
    {
        if (Services.TryGetValue(playback_queue_callback.class_guid.Value, out List<IntPtr> callbacks))
        {
            foreach (IntPtr callback in callbacks)
            {
                Module1.PlaybackQueueChanged((queuemanager_playback_queue_callback*)callback, origin);
            }
        }
        Changed?.Invoke();
    }

    internal static void AddToQueue(int playlist, IEnumerable<int> items)
    {
        foreach (int item in items)
        {
            Queue.Add(new QueueEntry { Track = Playlists[playlist].Tracks[item], Playlist = playlist, Item = item });
        }
        QueueChanged(playback_queue_callback.t_change_origin.origin_default);
    }

    /// <summary>Plays the first queued track if there is one, else the next in the playlist.</summary>
    internal static void Next()
    {
        if (Queue.Count != 0)
        {
            QueueEntry entry = Queue[0];
            Queue.RemoveAt(0);
            PlayingPlaylist = entry.Playlist;
            PlayingItem = entry.Item;
            QueueChanged(playback_queue_callback.t_change_origin.origin_offset_decrement);
            return;
        }
        // With the queue empty, playback just moves to the next row and stops after the last one;
        // foobar2000 instead follows its playback order setting, such as repeat or shuffle.
        if (Playing && PlayingItem + 1 < Playlists[PlayingPlaylist].Tracks.Count)
        {
            PlayingItem++;
        }
        else
        {
            PlayingItem = -1;
        }
        Changed?.Invoke();
    }

    /// <summary>Starts with the queue, or else the active playlist's focused or first track.</summary>
    internal static void Play()
    {
        if (Playing || (Queue.Count == 0 && Playlists[Active].Tracks.Count == 0))
        {
            return;
        }
        if (Queue.Count != 0)
        {
            Next();
            return;
        }
        PlayingPlaylist = Active;
        PlayingItem = Math.Max(Playlists[Active].Focus, 0);
        Changed?.Invoke();
    }

    internal static void Stop()
    {
        PlayingItem = -1;
        Changed?.Invoke();
    }

    private static void* CreateService(_GUID* classGuid, uint index)
    {
        return index == 0U && playerServices.TryGetValue(classGuid->Value, out IntPtr service) ? (void*)service : null;
    }

    private static void FillServices()
    {
        // Only the operations set below are filled, and every other playlist_manager entry stays
        // zeroed, so calling one here goes through a null pointer, whereas foobar2000 implements
        // the whole interface.
        playlist_manager* playlists = (playlist_manager*)Module1.NewZeroed((uint)sizeof(playlist_manager));
        delegate*<uint> queueGetCount = &QueueGetCount;
        delegate*<uint, t_playback_queue_item*, void> queueGetItem = &QueueGetItem;
        delegate*<bit_array_var*, void> queueRemoveMask = &QueueRemoveMask;
        delegate*<void> queueFlush = &QueueFlush;
        delegate*<uint, uint> getItemCount = &GetItemCount;
        delegate*<uint> getActivePlaylist = &GetActivePlaylist;
        delegate*<uint, void> setActivePlaylist = &SetActivePlaylist;
        delegate*<uint*, uint*, bool> getPlayingItemLocation = &GetPlayingItemLocation;
        delegate*<uint, uint, metadb_handle*> getItemHandle = &GetItemHandle;
        delegate*<uint, uint, bool> isItemSelected = &IsItemSelected;
        delegate*<uint, uint, metadb_handle*, uint> insertItem = &InsertItem;
        delegate*<uint, uint*, uint, void> reorderItems = &ReorderItems;
        delegate*<uint, bit_array_var*, bit_array_var*, void> setSelection = &SetSelection;
        delegate*<uint, uint, bool, void> setFocus = &SetFocus;
        playlists->queue_get_count = queueGetCount;
        playlists->queue_get_item = queueGetItem;
        playlists->queue_remove_mask = queueRemoveMask;
        playlists->queue_flush = queueFlush;
        playlists->get_item_count = getItemCount;
        playlists->get_active_playlist = getActivePlaylist;
        playlists->set_active_playlist = setActivePlaylist;
        playlists->get_playing_item_location = getPlayingItemLocation;
        playlists->get_item_handle = getItemHandle;
        playlists->is_item_selected = isItemSelected;
        playlists->insert_item = insertItem;
        playlists->reorder_items = reorderItems;
        playlists->set_selection = setSelection;
        playlists->set_focus = setFocus;
        playerServices[playlist_manager.class_guid.Value] = (IntPtr)playlists;

        // Only is_playing and start are filled here; the other playback_control operations, such
        // as stop and pause, stay null, while foobar2000 provides all of them and actually plays
        // audio.
        playback_control* playback = (playback_control*)Module1.NewZeroed((uint)sizeof(playback_control));
        delegate*<bool> isPlaying = &IsPlaying;
        delegate*<void> start = &Play;
        playback->is_playing = isPlaying;
        playback->start = start;
        playerServices[playback_control.class_guid.Value] = (IntPtr)playback;

        titleformat_compiler* compiler = (titleformat_compiler*)Module1.NewZeroed((uint)sizeof(titleformat_compiler));
        delegate*<string, titleformat_object*> compile = &Compile;
        compiler->compile = compile;
        playerServices[titleformat_compiler.class_guid.Value] = (IntPtr)compiler;
    }

    private static uint QueueGetCount() => (uint)Queue.Count;

    private static void QueueGetItem(uint index, t_playback_queue_item* item)
    {
        QueueEntry entry = Queue[(int)index];
        item->m_handle = (int)entry.Track.Handle;
        item->m_playlist = entry.Playlist;
        item->m_item = entry.Item;
    }

    private static void QueueRemoveMask(bit_array_var* mask)
    {
        int count = Queue.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (Module1.BitArrayGet(mask, (uint)i))
            {
                Queue.RemoveAt(i);
            }
        }
        if (Queue.Count != count)
        {
            QueueChanged(playback_queue_callback.t_change_origin.origin_on_playback_edited);
        }
    }

    private static void QueueFlush()
    {
        if (Queue.Count != 0)
        {
            Queue.Clear();
            QueueChanged(playback_queue_callback.t_change_origin.origin_default);
        }
    }

    private static uint GetItemCount(uint playlist) => (uint)Playlists[(int)playlist].Tracks.Count;

    private static uint GetActivePlaylist() => (uint)Active;

    private static void SetActivePlaylist(uint playlist)
    {
        Active = (int)playlist;
        Changed?.Invoke();
    }

    private static bool GetPlayingItemLocation(uint* playlist, uint* item)
    {
        *playlist = (uint)PlayingPlaylist;
        *item = (uint)PlayingItem;
        return Playing;
    }

    private static metadb_handle* GetItemHandle(uint playlist, uint item) => Playlists[(int)playlist].Tracks[(int)item].Handle;

    private static bool IsItemSelected(uint playlist, uint item) => Playlists[(int)playlist].Selected[(int)item];

    /// <summary>Inserts the track at index, unselected; the playing track keeps playing.</summary>
    private static uint InsertItem(uint playlist, uint index, metadb_handle* handle)
    {
        Playlist target = Playlists[(int)playlist];
        target.Tracks.Insert((int)index, handles[(IntPtr)handle]);
        target.Selected.Insert((int)index, false);
        if (PlayingPlaylist == (int)playlist && Playing && PlayingItem >= (int)index)
        {
            PlayingItem++;
        }
        Changed?.Invoke();
        return index;
    }

    /// <summary>Item i of the new order is old item order[i]; selection and playing follow.</summary>
    private static void ReorderItems(uint playlist, uint* order, uint count)
    {
        Playlist target = Playlists[(int)playlist];
        List<Track> tracks = new List<Track>(target.Tracks);
        List<bool> selected = new List<bool>(target.Selected);
        int playing = -1;
        for (int i = 0; i < count; i++)
        {
            target.Tracks[i] = tracks[(int)order[i]];
            target.Selected[i] = selected[(int)order[i]];
            if (PlayingPlaylist == (int)playlist && order[i] == PlayingItem)
            {
                playing = i;
            }
        }
        if (playing >= 0)
        {
            PlayingItem = playing;
        }
        Changed?.Invoke();
    }

    private static void SetSelection(uint playlist, bit_array_var* affected, bit_array_var* status)
    {
        Playlist target = Playlists[(int)playlist];
        for (int i = 0; i < target.Selected.Count; i++)
        {
            if (Module1.BitArrayGet(affected, (uint)i))
            {
                target.Selected[i] = Module1.BitArrayGet(status, (uint)i);
            }
        }
        Changed?.Invoke();
    }

    private static void SetFocus(uint playlist, uint item, bool ensureVisible)
    {
        Playlists[(int)playlist].Focus = (int)item;
        Changed?.Invoke();
    }

    private static bool IsPlaying() => Playing;

    /// <summary>
    /// Any text compiles here, and its 1-based index in scripts serves as the object pointer, so
    /// the call never answers null; foobar2000's compiler fails on a script with bad syntax.
    /// </summary>
    private static titleformat_object* Compile(string spec)
    {
        if (!scripts.Contains(spec))
        {
            scripts.Add(spec);
        }
        return (titleformat_object*)(scripts.IndexOf(spec) + 1);
    }

    /// <summary>%field% takes the track's field, or "?" where it has none; other text stays.</summary>
    private static string FormatTitle(metadb_handle* handle, titleformat_object* script)
    {
        // Only %field% is replaced here; unlike foobar2000's title formatting, $functions and
        // [...] sections are not evaluated and stay in the text as written.
        Track track = handles[(IntPtr)handle];
        return Regex.Replace(scripts[(int)script - 1], "%([^%]+)%",
            match => track.Fields.TryGetValue(match.Groups[1].Value, out string value) ? value : "?");
    }
}
