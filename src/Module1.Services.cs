using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using superquick;

/// <summary>
/// The component's services: the list the module's start-up links them into, the player's services
/// it calls, the playback queue callback and the "Play after current" command.
/// </summary>
internal partial class Module1
{
    /// <summary>The queue's length after the last change the callback saw.</summary>
    private static uint queueCountBefore;

    internal unsafe static void ClearMemory(void* block, uint size)
    {
        for (uint i = 0U; i < size; i++)
        {
            ((byte*)block)[i] = 0;
        }
    }

    /// <summary>A zeroed block from the C runtime's heap, as C++'s value-initialising new.</summary>
    internal unsafe static void* NewZeroed(uint size)
    {
        void* block = malloc(size);
        if (block == null)
        {
            throw new OutOfMemoryException();
        }
        ClearMemory(block, size);
        return block;
    }

    /// <summary>Links a factory for each service the component offers into aah.</summary>
    internal unsafe static void OfferServices()
    {
        OfferService(initquit.class_guid);
        OfferService(contextmenu_item.class_guid);
        OfferService(preferences_page.class_guid);
        OfferService(ui_extension.window.class_guid);
        OfferService(playback_queue_callback.class_guid);
    }

    private unsafe static void OfferService(_GUID classGuid)
    {
        service_factory_base* factory = (service_factory_base*)NewZeroed((uint)sizeof(service_factory_base));
        ConstructServiceFactory(factory, &classGuid);
        factory->instance = (int)NewZeroed(4U);
    }

    /// <summary>The player's service of that class, as static_api_ptr_t gets it.</summary>
    internal unsafe static void* GetPlayerService(_GUID classGuid)
    {
        ay service;
        if (!TryCreateService(&service, &classGuid, 0U))
        {
            throw new InvalidOperationException("The player's service " + classGuid.Value + " was not found.");
        }
        return (void*)*(int*)&service;
    }

    /// <summary>
    /// Hands the origin to an open panel. It starts playback when the option is on, nothing is
    /// playing, and the change made a queue out of an empty one.
    /// </summary>
    internal unsafe static void PlaybackQueueChanged(queuemanager_playback_queue_callback* callback,
        playback_queue_callback.t_change_origin p_change_origin)
    {
        if (ManagerWin.instanceExists)
        {
            ManagerWin.instance.onQueueChanged(p_change_origin);
        }
        uint before = queueCountBefore;
        queueCountBefore = PlaylistManagerQueueGetCount((playlist_manager*)GetPlayerService(playlist_manager.class_guid));
        if (settings.GetValue(settings.startPlayback) != 0 && before == 0U && queueCountBefore != 0U)
        {
            playback_control* playback = (playback_control*)GetPlayerService(playback_control.class_guid);
            if (!PlaybackControlIsPlaying(playback))
            {
                PlaybackControlStart(playback);
            }
        }
    }

    internal unsafe static void ContextMenuGetItemName(queuemanager_contextmenu_addafterplaying* item,
        uint p_index,
        pfc.string_base* p_out)
    {
        SetStringText((pfc.er*)p_out, "Play after current");
    }

    /// <summary>
    /// "Play after current": puts the tracks selected in the active playlist right after the playing
    /// track, in its playlist and in their order. The settings choose whether the queue is emptied
    /// first, whether tracks from the playing playlist are moved rather than copied, and whether the
    /// result is selected and focused. With nothing playing, nothing changes.
    /// </summary>
    internal unsafe static void ContextMenuCommand(queuemanager_contextmenu_addafterplaying* item,
        uint p_index,
        pfc.an* p_data,
        _GUID* p_caller)
    {
        playlist_manager* playlists = (playlist_manager*)GetPlayerService(playlist_manager.class_guid);
        uint playlist, playing;
        if (!PlaylistManagerGetPlayingItemLocation(playlists, &playlist, &playing))
        {
            return;
        }
        uint active = PlaylistManagerGetActivePlaylist(playlists);
        uint activeCount = PlaylistManagerGetItemCount(playlists, active);
        List<uint> selected = new List<uint>();
        for (uint i = 0U; i < activeCount; i++)
        {
            if (PlaylistManagerIsItemSelected(playlists, active, i) && !(active == playlist && i == playing))
            {
                selected.Add(i);
            }
        }
        if (settings.GetValue(settings.emptyQueue) != 0)
        {
            PlaylistManagerQueueFlush(playlists);
        }
        uint first = playing + 1U;
        if (settings.GetValue(settings.moveFiles) != 0 && active == playlist)
        {
            uint[] order = new uint[activeCount];
            uint next = 0U;
            for (uint i = 0U; i < activeCount; i++)
            {
                if (selected.Contains(i))
                {
                    continue;
                }
                order[next++] = i;
                if (i == playing)
                {
                    first = next;
                    foreach (uint moved in selected)
                    {
                        order[next++] = moved;
                    }
                }
            }
            fixed (uint* orderItems = order)
            {
                PlaylistManagerReorderItems(playlists, playlist, orderItems, activeCount);
            }
        }
        else
        {
            // The handles are taken before inserting, which shifts the items of the same playlist.
            List<IntPtr> handles = selected.ConvertAll(i => (IntPtr)PlaylistManagerGetItemHandle(playlists, active, i));
            for (int k = 0; k < handles.Count; k++)
            {
                PlaylistManagerInsertItem(playlists, playlist, first + (uint)k, (metadb_handle*)handles[k]);
            }
        }
        if (settings.GetValue(settings.focusFiles) != 0 && selected.Count != 0)
        {
            FocusItems(playlists, playlist, first, (uint)selected.Count);
        }
    }

    /// <summary>Selects count items from first, focuses the first of them and shows the playlist.</summary>
    private unsafe static void FocusItems(playlist_manager* playlists, uint playlist, uint first, uint count)
    {
        uint total = PlaylistManagerGetItemCount(playlists, playlist);
        bit_array_bittable* affected = (bit_array_bittable*)NewZeroed((uint)sizeof(bit_array_bittable));
        bit_array_bittable* status = (bit_array_bittable*)NewZeroed((uint)sizeof(bit_array_bittable));
        ConstructBitTable(affected, total);
        ConstructBitTable(status, total);
        try
        {
            for (uint i = 0U; i < total; i++)
            {
                BitTableSet(affected, i, true);
                BitTableSet(status, i, i >= first && i < first + count);
            }
            PlaylistManagerSetActive(playlists, playlist);
            PlaylistManagerSetSelection(playlists, playlist, (bit_array_var*)affected, (bit_array_var*)status);
            PlaylistManagerSetFocus(playlists, playlist, first, true);
        }
        finally
        {
            DestroyBitTable(affected);
            DestroyBitTable(status);
            free(affected);
            free(status);
        }
    }
}
