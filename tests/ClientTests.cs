/*
 * Checks the component's client as the player loads it: the version it reports, the service
 * factories it chains into a list, and how its config is saved and loaded. Each test starts with
 * TestPlayer.Start, which loads the module once and resets playlists and settings, so no test
 * depends on another's changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using superquick;
using Xunit;

/// <summary>The component's client as the player loads it: its version, its services and its config.</summary>
public unsafe class ClientTests
{
    [Fact]
    public void ClientAnswersVersion71AndListsTheFiveServices()
    {
        TestPlayer.Start();
        Assert.Equal(71U, Module1.GetClientVersion(null));
        List<Guid> classes = new List<Guid>();
        // The factories form a singly linked chain: each one's next field holds the following
        // factory's address as an int, and a null pointer ends the walk.
        for (service_factory_base* factory = Module1.GetServiceList(null); factory != null; factory = (service_factory_base*)factory->next)
        {
            Assert.NotEqual(0, factory->instance);
            classes.Add(factory->class_guid.Value);
        }
        // Both sides are sorted, so the test checks that the five classes are present but not
        // their order in the chain.
        Assert.Equal(new[] { initquit.class_guid, contextmenu_item.class_guid, preferences_page.class_guid, ui_extension.window.class_guid, playback_queue_callback.class_guid }
            .Select(id => id.Value).OrderBy(id => id), classes.OrderBy(id => id));
    }

    [Fact]
    public void ConfigRoundTripRestoresChangedSettings()
    {
        TestPlayer.Start();
        settings.SetText(settings.titleFormat, "%album% / %title%");
        settings.SetValue(settings.backgroundColor, unchecked((int)0xFF123456));
        // GetConfig gives the saved bytes; the values are then changed so that SetConfig has to
        // bring back the saved ones.
        byte[] saved = Host.GetConfig();
        settings.SetText(settings.titleFormat, "changed");
        settings.SetValue(settings.backgroundColor, 0);
        Host.SetConfig(saved);
        Assert.Equal(("%album% / %title%", unchecked((int)0xFF123456)), (settings.GetText(settings.titleFormat), settings.GetValue(settings.backgroundColor)));
    }

    [Fact]
    public void UnknownVariablesAreSkippedAndATruncatedStreamFails()
    {
        TestPlayer.Start();
        settings.SetValue(settings.startPlayback, 1);
        byte[] saved = Host.GetConfig();
        settings.SetValue(settings.startPlayback, 0);
        // One record for a variable the module does not know: a 16-byte GUID, a 4-byte length of 3
        // and 3 payload bytes, 23 bytes in all, which loading must skip by its length.
        byte[] unknown = Guid.NewGuid().ToByteArray().Concat(BitConverter.GetBytes(3)).Concat(new byte[] { 1, 2, 3 }).ToArray();
        Host.SetConfig(unknown.Concat(saved).ToArray());
        Assert.Equal(1, settings.GetValue(settings.startPlayback));
        // Cutting two bytes off the end leaves the last value short, and loading throws instead of
        // stopping early.
        Assert.Throws<EndOfStreamException>(() => Host.SetConfig(saved.Take(saved.Length - 2).ToArray()));
        // 21 of the 23 bytes keep the GUID and the length but only 1 of the 3 payload bytes, so
        // skipping the record runs past the end.
        Assert.Throws<EndOfStreamException>(() => Host.SetConfig(unknown.Take(21).ToArray()));
    }
}
