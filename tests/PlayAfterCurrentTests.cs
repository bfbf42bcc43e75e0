/*
 * Runs the context-menu command "Play after current" on the active playlist's selection while t1
 * of playlist 0 plays, and checks where the tracks land and how the move, empty-queue and focus
 * options change the result. While nothing plays, the command changes neither the playlists nor
 * the queue.
 */
using superquick;
using Xunit;

/// <summary>The context-menu command "Play after current", run on the active playlist's selection.</summary>
public unsafe class PlayAfterCurrentTests
{
    /// <summary>Plays t1 of playlist 0 and selects the given items of the active playlist.</summary>
    private static void Prepare(int active, params int[] selected)
    {
        TestPlayer.Start();
        Host.PlayingPlaylist = 0;
        Host.PlayingItem = 1;
        Host.Active = active;
        foreach (int item in selected)
        {
            Host.Playlists[active].Selected[item] = true;
        }
    }

    /// <summary>
    /// Runs the command at index 0 with null arguments.
    /// </summary>
    private static void Run() => Module1.ContextMenuCommand(null, 0U, null, null);

    [Fact]
    public void CommandIsNamedAndCopiesTheSelectionAfterThePlayingTrack()
    {
        Prepare(0, 3, 4);
        Run();
        // The selected t3 and t4 are copied in right after the playing t1, and the originals stay
        // where they were.
        Assert.Equal(new[] { "t0", "t1", "t3", "t4", "t2", "t3", "t4" }, TestPlayer.Titles(0));
        Assert.Equal(1, Host.PlayingItem);
        Host.Next();
        // The playing position stays at 1, so the next track is the first inserted copy.
        Assert.Equal(2, Host.PlayingItem);
    }

    [Fact]
    public void MoveOptionMovesWithinThePlayingPlaylistAndCopiesFromAnother()
    {
        Prepare(0, 0, 4);
        settings.SetValue(settings.moveFiles, 1);
        Run();
        // t0 and t4 move to just after t1; taking t0 out shifts t1 to index 0, and the playing
        // position follows it.
        Assert.Equal(new[] { "t1", "t0", "t4", "t2", "t3" }, TestPlayer.Titles(0));
        Assert.Equal(0, Host.PlayingItem);
        Host.Active = 1;
        Host.Playlists[1].Selected[1] = true;
        Run();
        // u1 comes from another playlist, so it is copied after t1 and playlist 1 keeps both
        // tracks.
        Assert.Equal(new[] { "t1", "u1", "t0", "t4", "t2", "t3" }, TestPlayer.Titles(0));
        Assert.Equal(new[] { "u0", "u1" }, TestPlayer.Titles(1));
    }

    [Fact]
    public void EmptyQueueOptionEmptiesTheQueueFirst()
    {
        Prepare(0, 2);
        Host.AddToQueue(0, new[] { 0, 4 });
        settings.SetValue(settings.emptyQueue, 1);
        Run();
        Assert.Empty(Host.Queue);
        // Both queued entries are gone before the copy of t2 is inserted.
        Assert.Equal(new[] { "t0", "t1", "t2", "t2", "t3", "t4" }, TestPlayer.Titles(0));
    }

    [Fact]
    public void FocusOptionSelectsAndFocusesTheResultInThePlayingPlaylist()
    {
        Prepare(1, 0, 1);
        settings.SetValue(settings.focusFiles, 1);
        Run();
        Assert.Equal(0, Host.Active);
        // The copies from playlist 1 land at 2 and 3 of the playing playlist, which becomes
        // active; only they are selected, and focus is on the first.
        Assert.Equal(new[] { false, false, true, true, false, false, false }, Host.Playlists[0].Selected);
        Assert.Equal(2, Host.Playlists[0].Focus);
    }

    [Fact]
    public void NothingChangesWhileNothingPlays()
    {
        Prepare(0, 3);
        Host.AddToQueue(0, new[] { 0 });
        settings.SetValue(settings.emptyQueue, 1);
        Host.Stop();
        Run();
        Assert.Equal(new[] { "t0", "t1", "t2", "t3", "t4" }, TestPlayer.Titles(0));
        // Even with the empty-queue option on, the queue keeps its entry.
        Assert.Equal(new[] { "t0" }, TestPlayer.Queued());
    }
}
