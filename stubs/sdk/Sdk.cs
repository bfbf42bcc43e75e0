// Stand-in for the player's SDK and the C runtime helpers that the component linked in statically:
// the functions Module1 declares as partial. It keeps the config registry and the player's side that
// the load entry hands over, and calls the player's services through the operations the player fills.
using System;
using System.IO;
using System.Threading;

internal partial class Module1
{
    private const int StringVariable = 1, IntegerVariable = 2;
    private const int BitTableKind = 1, BitValueKind = 2, BitTrueKind = 3;

    private static unsafe foobar2000_api* playerApi;
    private static unsafe c.foobar2000_client_impl* client;

    /// <summary>The first registered config variable; each links the next at 4.</summary>
    private static int configVariables;

    public unsafe static partial void ThrowModuleLoadException(string p0, Exception p1)
    {
        throw new ModuleLoadException(p0, p1);
    }

    public unsafe static partial void ThrowModuleLoadException(string p0)
    {
        throw new ModuleLoadException(p0, null);
    }

    public unsafe static partial void ThrowModuleLoadFailure()
    {
        throw new ModuleLoadException("The C++ module failed to load.\n", null);
    }

    public unsafe static partial void ThrowNestedModuleLoadException(Exception p0, Exception p1)
    {
        throw new ModuleLoadException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", p1 ?? p0);
    }

    /// <summary>The handler runs when the app domain unloads, or for the default domain, at process exit.</summary>
    public unsafe static partial void RegisterModuleUninitializer(EventHandler p0)
    {
        AppDomain.CurrentDomain.DomainUnload += p0;
        AppDomain.CurrentDomain.ProcessExit += p0;
    }

    /// <summary>The load entry: keeps the player's side and answers the component's client.</summary>
    public unsafe static partial c.foobar2000_client_impl* foobar2000_get_interface(foobar2000_api* p0, void* p1)
    {
        playerApi = p0;
        if (client == null)
        {
            client = (c.foobar2000_client_impl*)malloc(4U);
        }
        return client;
    }

    public unsafe static partial void ConstructServiceFactory(service_factory_base* p0, _GUID* p1)
    {
        p0->class_guid = *p1;
        p0->instance = 0;
        p0->next = (int)aah;
        aah = p0;
    }

    public unsafe static partial bool TryCreateService(ay* p0, void* p1, uint p2)
    {
        void* service = playerApi == null ? null : ((delegate*<_GUID*, uint, void*>)playerApi->service_enum_create)((_GUID*)p1, p2);
        *(int*)p0 = (int)service;
        return service != null;
    }

    private unsafe static void ConstructVariable(void* variable, int kind, _GUID* id)
    {
        *(int*)variable = kind;
        *(_GUID*)((nint)variable + 8) = *id;
        *(int*)((nint)variable + 4) = Interlocked.Exchange(ref configVariables, (int)variable);
    }

    public unsafe static partial void ConstructConfigString(cfg_string* p0, _GUID* p1, sbyte* p2)
    {
        ClearMemory(p0, (uint)sizeof(cfg_string));
        ConstructVariable(p0, StringVariable, p1);
        uint length = 0U;
        while (p2[length] != 0)
        {
            length++;
        }
        SetStringText((pfc.er*)((nint)p0 + 24), (byte*)p2, length);
    }

    public unsafe static partial void ConstructConfigInt(cfg_int* p0, _GUID* p1, int p2)
    {
        ConstructVariable(p0, IntegerVariable, p1);
        *(int*)((nint)p0 + 24) = p2;
    }

    public unsafe static partial void ConfigStringGetData(cfg_string* p0, foobar2000_io.stream_writer* p1, foobar2000_io.abort_callback* p2)
    {
        pfc.er* text = (pfc.er*)((nint)p0 + 24);
        Write(p1, (void*)*(int*)((nint)text + 4), GetStringBufferLength(text));
    }

    public unsafe static partial void ConfigStringSetData(cfg_string* p0, foobar2000_io.stream_reader* p1, uint p2, foobar2000_io.abort_callback* p3)
    {
        byte[] data = new byte[p2];
        fixed (byte* bytes = data)
        {
            ReadObject(p1, bytes, p2, p3);
            SetStringText((pfc.er*)((nint)p0 + 24), bytes, p2);
        }
    }

    private unsafe static void Write(foobar2000_io.stream_writer* writer, void* data, uint size)
    {
        ((delegate*<void*, uint, void>)writer->write)(data, size);
    }

    private unsafe static uint Read(foobar2000_io.stream_reader* reader, void* buffer, uint size)
    {
        return ((delegate*<void*, uint, uint>)reader->read)(buffer, size);
    }

    /// <summary>Reads exactly p2 bytes, or fails when the stream ends first.</summary>
    public unsafe static partial void ReadObject(foobar2000_io.stream_reader* p0, void* p1, uint p2, foobar2000_io.abort_callback* p3)
    {
        // The abort callback p3 is ignored here, unlike the SDK, where it is handed to each read
        // and stops the read by throwing once it is set.
        uint done = 0U;
        while (done < p2)
        {
            uint read = Read(p0, (byte*)p1 + done, p2 - done);
            if (read == 0U)
            {
                throw new EndOfStreamException("The stream ended before the object it holds.");
            }
            done += read;
        }
    }

    /// <summary>Skips up to p1 bytes and answers how many it skipped.</summary>
    public unsafe static partial ulong SkipBytes(foobar2000_io.stream_reader* p0, ulong p1, foobar2000_io.abort_callback* p2)
    {
        byte* scratch = stackalloc byte[256];
        ulong done = 0UL;
        while (done < p1)
        {
            uint read = Read(p0, scratch, (uint)Math.Min(256UL, p1 - done));
            if (read == 0U)
            {
                break;
            }
            done += read;
        }
        return done;
    }

    public unsafe static partial void SkipObject(foobar2000_io.stream_reader* p0, ulong p1, foobar2000_io.abort_callback* p2)
    {
        if (SkipBytes(p0, p1, p2) != p1)
        {
            throw new EndOfStreamException("The stream ended before the object it holds.");
        }
    }

    /// <summary>Writes each registered variable as its GUID, its size and its data.</summary>
    public unsafe static partial void WriteConfiguration(foobar2000_io.stream_writer* p0, foobar2000_io.abort_callback* p1)
    {
        for (int variable = configVariables; variable != 0; variable = *(int*)(variable + 4))
        {
            Write(p0, (void*)(variable + 8), 16U);
            if (*(int*)variable == StringVariable)
            {
                uint size = GetStringBufferLength((pfc.er*)(variable + 24));
                Write(p0, &size, 4U);
                ConfigStringGetData((cfg_string*)variable, p0, p1);
            }
            else
            {
                uint size = 4U;
                Write(p0, &size, 4U);
                Write(p0, (void*)(variable + 24), 4U);
            }
        }
    }

    /// <summary>Restores the variables it knows and skips the others; a stream that ends inside a
    /// variable fails.</summary>
    public unsafe static partial void ReadConfiguration(foobar2000_io.stream_reader* p0, foobar2000_io.abort_callback* p1)
    {
        _GUID id;
        uint read;
        while ((read = Read(p0, &id, 16U)) != 0U)
        {
            ReadObject(p0, (byte*)&id + read, 16U - read, p1);
            uint size;
            ReadObject(p0, &size, 4U, p1);
            int variable = configVariables;
            while (variable != 0 && ((_GUID*)(variable + 8))->Value != id.Value)
            {
                variable = *(int*)(variable + 4);
            }
            if (variable != 0 && *(int*)variable == StringVariable)
            {
                ConfigStringSetData((cfg_string*)variable, p0, size, p1);
            }
            else if (variable != 0 && size == 4U)
            {
                ReadObject(p0, (void*)(variable + 24), 4U, p1);
            }
            else
            {
                SkipObject(p0, size, p1);
            }
        }
    }

    /// <summary>pfc's bit_array_bittable constructor: p1 bits, all clear.</summary>
    public unsafe static partial void ConstructBitTable(bit_array_bittable* p0, uint p1)
    {
        ClearMemory(p0, (uint)sizeof(bit_array_bittable));
        *(int*)p0 = BitTableKind;
        *(int*)((nint)p0 + 16) = (int)p1;
        uint bytes = (p1 + 7U) >> 3;
        SetBitBufferSize((pfc.bl*)((nint)p0 + 4), bytes, bytes);
        ClearMemory((void*)*(int*)((nint)p0 + 4), bytes);
    }

    /// <summary>bit_array::get, for the player: a bittable, a value or a true array.</summary>
    internal unsafe static bool BitArrayGet(bit_array_var* bits, uint index)
    {
        switch (*(int*)bits)
        {
            case BitTableKind:
                return index < (uint)*(int*)((nint)bits + 16)
                    && (*((byte*)*(int*)((nint)bits + 4) + (index >> 3)) & (1 << (int)(index & 7U))) != 0;
            case BitValueKind:
                return BitArrayValueGet((bit_array_val*)bits, index);
            default:
                return BitArrayTrueGet((bit_array_true*)bits, index);
        }
    }

    public unsafe static partial void PlaylistManagerQueueGetContents(playlist_manager* p0, pfc.w* p1)
    {
        uint count = PlaylistManagerQueueGetCount(p0);
        pfc.ag* items = (pfc.ag*)((nint)p1 + 4);
        ResizeQueueArray(items, count);
        for (uint i = 0U; i < count; i++)
        {
            ((delegate*<uint, t_playback_queue_item*, void>)p0->queue_get_item)(i, (t_playback_queue_item*)(*(int*)items + i * 12U));
        }
    }

    public unsafe static partial uint PlaylistManagerQueueGetCount(playlist_manager* p0)
        => ((delegate*<uint>)p0->queue_get_count)();

    public unsafe static partial void PlaylistManagerQueueRemoveMask(playlist_manager* p0, bit_array_var* p1)
        => ((delegate*<bit_array_var*, void>)p0->queue_remove_mask)(p1);

    public unsafe static partial void PlaylistManagerQueueFlush(playlist_manager* p0)
        => ((delegate*<void>)p0->queue_flush)();

    public unsafe static partial uint PlaylistManagerGetItemCount(playlist_manager* p0, uint p1)
        => ((delegate*<uint, uint>)p0->get_item_count)(p1);

    public unsafe static partial uint PlaylistManagerGetActivePlaylist(playlist_manager* p0)
        => ((delegate*<uint>)p0->get_active_playlist)();

    public unsafe static partial void PlaylistManagerSetActive(playlist_manager* p0, uint p1)
        => ((delegate*<uint, void>)p0->set_active_playlist)(p1);

    public unsafe static partial bool PlaylistManagerGetPlayingItemLocation(playlist_manager* p0, uint* p1, uint* p2)
        => ((delegate*<uint*, uint*, bool>)p0->get_playing_item_location)(p1, p2);

    public unsafe static partial bool PlaylistManagerIsItemSelected(playlist_manager* p0, uint p1, uint p2)
        => ((delegate*<uint, uint, bool>)p0->is_item_selected)(p1, p2);

    public unsafe static partial metadb_handle* PlaylistManagerGetItemHandle(playlist_manager* p0, uint p1, uint p2)
        => ((delegate*<uint, uint, metadb_handle*>)p0->get_item_handle)(p1, p2);

    public unsafe static partial uint PlaylistManagerInsertItem(playlist_manager* p0, uint p1, uint p2, metadb_handle* p3)
        => ((delegate*<uint, uint, metadb_handle*, uint>)p0->insert_item)(p1, p2, p3);

    public unsafe static partial void PlaylistManagerReorderItems(playlist_manager* p0, uint p1, uint* p2, uint p3)
        => ((delegate*<uint, uint*, uint, void>)p0->reorder_items)(p1, p2, p3);

    public unsafe static partial void PlaylistManagerSetSelection(playlist_manager* p0, uint p1, bit_array_var* p2, bit_array_var* p3)
        => ((delegate*<uint, bit_array_var*, bit_array_var*, void>)p0->set_selection)(p1, p2, p3);

    public unsafe static partial void PlaylistManagerSetFocus(playlist_manager* p0, uint p1, uint p2, bool p3)
        => ((delegate*<uint, uint, bool, void>)p0->set_focus)(p1, p2, p3);

    public unsafe static partial bool PlaybackControlIsPlaying(playback_control* p0)
        => ((delegate*<bool>)p0->is_playing)();

    public unsafe static partial void PlaybackControlStart(playback_control* p0)
        => ((delegate*<void>)p0->start)();

    public unsafe static partial bool TitleformatCompilerCompile(titleformat_compiler* p0, ay* p1, sbyte* p2)
    {
        // The player's compile never answers null, so this always reports success here; in the
        // SDK, compile returns false for a script it cannot parse.
        titleformat_object* script = ((delegate*<string, titleformat_object*>)p0->compile)(convertUTF8toUTF16(p2));
        *(int*)p1 = (int)script;
        return script != null;
    }

    public unsafe static partial void MetadbHandleFormatTitle(metadb_handle* p0, pfc.string_base* p1, titleformat_object* p2)
    {
        // The text comes from the player's simplified formatting, which replaces only %field% and
        // gives "?" for a missing field, not from foobar2000's full title-formatting engine.
        SetStringText((pfc.er*)p1, ((delegate*<metadb_handle*, titleformat_object*, string>)p0->format_title)(p0, p2));
    }
}
