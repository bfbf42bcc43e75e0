/*
 * Opens the Queue Manager panel as a child of a WinForms form and drives the test player's queue
 * to check what the panel lists, how it reacts to each change origin, deletes, auto-start of
 * playback, and its availability and window styles. Only one panel can be open at a time, so each
 * test that opens one destroys it in a finally block; otherwise the next test could not create its
 * own.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using superquick;
using Xunit;

/// <summary>The Queue Manager panel as the player opens it, and the queue callback it follows.</summary>
public unsafe class PanelTests
{
    internal static ListBox OpenPanel(Form host)
    {
        // ManagerWin.instance holds the open panel, and its first control is the list of queue
        // entries.
        Module1.CreatePanelWindow(null, (HWND__*)host.Handle, null, null);
        return (ListBox)ManagerWin.instance.Controls[0];
    }

    internal static string[] Entries(ListBox list) => list.Items.Cast<string>().ToArray();

    /// <summary>
    /// Calls the queue callback directly, as the player would, without changing the queue itself.
    /// </summary>
    private static void Change(playback_queue_callback.t_change_origin origin) => Module1.PlaybackQueueChanged(null, origin);

    [Fact]
    public void PanelShowsTheQueueByTitleFormatAndFollowsEachOrigin()
    {
        TestPlayer.Start();
        settings.SetText(settings.titleFormat, "%title% by %artist%");
        using (Form host = new Form())
        {
            ListBox list = OpenPanel(host);
            try
            {
                Host.AddToQueue(0, new[] { 0, 2, 4, 1 });
                // Entries use the stored title format, so the artist follows the title here.
                Assert.Equal(new[] { "t0 by a0", "t2 by a2", "t4 by a4", "t1 by a1" }, Entries(list));
                Assert.Empty(list.SelectedIndices);
                Host.Next();
                // Playing the next track takes the first queued entry, and the panel drops it.
                Assert.Equal(new[] { "t2 by a2", "t4 by a4", "t1 by a1" }, Entries(list));
                Host.Queue.Reverse();
                Change(playback_queue_callback.t_change_origin.origin_alter_order);
                // After alter_order the list still shows the old order, even though the queue was
                // reversed.
                Assert.Equal(new[] { "t2 by a2", "t4 by a4", "t1 by a1" }, Entries(list));
                Change(playback_queue_callback.t_change_origin.origin_on_playback_edited);
                // An edit from playback makes the panel reload the reversed queue, and the first
                // entry becomes selected.
                Assert.Equal(new[] { "t1 by a1", "t4 by a4", "t2 by a2" }, Entries(list));
                Assert.Equal(0, list.SelectedIndex);
                Module1.PlaylistManagerQueueFlush(TestPlayer.Playlists);
                Assert.Empty(list.Items);
            }
            finally
            {
                Module1.DestroyPanelWindow(null);
            }
        }
    }

    [Fact]
    public void DeleteRemovesTheSelectedEntriesAndNothingWithoutASelection()
    {
        TestPlayer.Start();
        using (Form host = new Form())
        {
            ListBox list = OpenPanel(host);
            try
            {
                Host.AddToQueue(0, new[] { 0, 1, 2 });
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
                // OnKeyDown is protected, so it is called through reflection; with nothing
                // selected, Delete removes nothing from the queue.
                keyDown.Invoke(ManagerWin.instance, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Equal(new[] { "t0", "t1", "t2" }, TestPlayer.Queued());
                list.SetSelected(0, true);
                list.SetSelected(2, true);
                keyDown.Invoke(ManagerWin.instance, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Equal(new[] { "t1" }, TestPlayer.Queued());
                // Removing entries 0 and 2 leaves t1, which the panel shows in the default format
                // set by TestPlayer.Start.
                Assert.Equal(new[] { "a1 - t1" }, Entries(list));
            }
            finally
            {
                Module1.DestroyPanelWindow(null);
            }
        }
    }

    [Fact]
    public void PlaybackStartsOnlyWhenTheOptionIsOnNothingPlaysAndTheQueueWasEmpty()
    {
        TestPlayer.Start();
        Host.AddToQueue(0, new[] { 3 });
        // With the start option off, queueing a track does not start playback.
        Assert.False(Host.Playing);
        Module1.PlaylistManagerQueueFlush(TestPlayer.Playlists);
        settings.SetValue(settings.startPlayback, 1);
        Host.AddToQueue(0, new[] { 3 });
        // With the option on, nothing playing and an empty queue, queueing starts playback of that
        // track and takes it off the queue.
        Assert.Equal((true, 3), (Host.Playing, Host.PlayingItem));
        Host.AddToQueue(0, new[] { 4 });
        Host.Stop();
        Host.AddToQueue(0, new[] { 2 });
        // The queue still held t4, so queueing t2 after stopping does not start playback.
        Assert.False(Host.Playing);
        Assert.Equal(new[] { "t4", "t2" }, TestPlayer.Queued());
    }

    [Fact]
    public void PanelIsUnavailableWhileOpenAndAChildOfItsHost()
    {
        TestPlayer.Start();
        using (Form host = new Form())
        {
            Assert.True(Module1.IsPanelAvailable(null, null));
            HWND__* window = Module1.CreatePanelWindow(null, (HWND__*)host.Handle, null, null);
            Assert.False(Module1.IsPanelAvailable(null, null));
            Assert.True(Module1.GetPanelWindow(null) == window);
            // Index -16 is the window style and 0x40000000 the child flag; index -8 reads the
            // owner handle, which must be the host form.
            Assert.Equal(0x40000000, Module1.GetWindowLongW(window, -16) & 0x40000000);
            Assert.Equal((int)host.Handle, Module1.GetWindowLongW(window, -8));
            Module1.DestroyPanelWindow(null);
            Assert.True(Module1.IsPanelAvailable(null, null));
            // A second destroy with no panel open must not throw.
            Module1.DestroyPanelWindow(null);

            settings.SetValue(settings.borderStyle, 99);
            // A border style of 99 makes creation throw, and the panel stays available afterwards,
            // so a later create succeeds.
            Assert.ThrowsAny<Exception>(() => Module1.CreatePanelWindow(null, (HWND__*)host.Handle, null, null));
            Assert.True(Module1.IsPanelAvailable(null, null));
            settings.SetValue(settings.borderStyle, 2);
            Assert.True(Module1.CreatePanelWindow(null, (HWND__*)host.Handle, null, null) == Module1.GetPanelWindow(null));
            Module1.DestroyPanelWindow(null);
        }
    }
}
