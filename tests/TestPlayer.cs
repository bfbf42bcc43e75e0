/*
 * Stands in for the player within the test process: the module is loaded once, and Start then
 * restores the same playlists, queue, playback state and settings for every test, so tests can run
 * in any order.
 */
using System.Collections.Generic;
using System.Linq;
using superquick;

/// <summary>The player's side in the test's own process: loaded once, then reset for each test.</summary>
internal static unsafe class TestPlayer
{
    private static bool loaded;

    /// <summary>
    /// Gets the player's playlist_manager service by class GUID, for module calls that need it,
    /// such as the queue flush.
    /// </summary>
    internal static playlist_manager* Playlists => (playlist_manager*)Module1.GetPlayerService(playlist_manager.class_guid);

    /// <summary>Playlist 0 holds tracks t0 to t4, playlist 1 holds u0 and u1; nothing plays or is queued.</summary>
    internal static void Start()
    {
        // The load runs once per process; later calls only reset the state.
        if (!loaded)
        {
            Host.Load(null);
            loaded = true;
        }
        // The queue is emptied through the module's own playlist_manager call before the playlists
        // are replaced.
        Module1.PlaylistManagerQueueFlush(Playlists);
        Host.Playlists.Clear();
        Host.Active = 0;
        // -1 as the playing item leaves nothing playing.
        Host.PlayingItem = -1;
        // Default format and border style 2; the four behaviour options are switched off.
        settings.SetText(settings.titleFormat, "%artist% - %title%");
        settings.SetValue(settings.borderStyle, 2);
        foreach (cfg_int* option in new[] { settings.emptyQueue, settings.moveFiles, settings.focusFiles, settings.startPlayback })
        {
            settings.SetValue(option, 0);
        }
        Host.AddPlaylist("A", Enumerable.Range(0, 5).Select(i => Fields("a" + i, "t" + i)));
        Host.AddPlaylist("B", Enumerable.Range(0, 2).Select(i => Fields("b" + i, "u" + i)));
    }

    private static Dictionary<string, string> Fields(string artist, string title) =>
        new Dictionary<string, string> { ["artist"] = artist, ["title"] = title, ["album"] = "album of " + title };

    internal static string[] Titles(int playlist) => Host.Playlists[playlist].Tracks.Select(track => track.Fields["title"]).ToArray();

    internal static string[] Queued() => Host.Queue.Select(entry => entry.Track.Fields["title"]).ToArray();
}
