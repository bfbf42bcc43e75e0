// Stand-in for the types of the player's SDK, of pfc and of the Windows and C++ runtime headers that
// the component uses. Layouts are those of a 32-bit process: a pointer kept in a structure takes 4
// bytes, and each type is at least as large as the offsets Module1 reads. A service's operations are
// function pointers (kept as void*, since Mono can't load a field typed as a function pointer) that
// the player fills, like a vtable.
using System;
using System.Runtime.InteropServices;

public struct HWND__ { }
public struct _EXCEPTION_POINTERS { }
public struct _s__ThrowInfo { }

public struct _GUID
{
    public Guid Value;

    public _GUID(string text)
    {
        Value = new Guid(text);
    }
}

/// <summary>A service factory: one link of a service list, with its class GUID and its instance.</summary>
public struct service_factory_base
{
    public int next;
    public _GUID class_guid;
    public int instance;
}

/// <summary>The player's side handed to the load entry: it creates the player's services by class.</summary>
public unsafe struct foobar2000_api
{
    /// <summary>void* (_GUID* class_guid, uint index): the service, or null.</summary>
    public void* service_enum_create;
}

public unsafe struct playlist_manager
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a01");
    public void* queue_get_count, queue_get_item, queue_remove_mask, queue_flush;
    public void* get_item_count, get_active_playlist, set_active_playlist, get_playing_item_location;
    public void* get_item_handle, is_item_selected, insert_item, reorder_items, set_selection, set_focus;
}

public unsafe struct playback_control
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a02");
    public void* is_playing, start;
}

public unsafe struct titleformat_compiler
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a03");
    /// <summary>titleformat_object* (string spec)</summary>
    public void* compile;
}

public struct titleformat_object { }

public unsafe struct metadb_handle
{
    /// <summary>string (metadb_handle* handle, titleformat_object* script)</summary>
    public void* format_title;
}

public struct t_playback_queue_item
{
    public int m_handle;
    public int m_playlist;
    public int m_item;
}

public struct playback_queue_callback
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a04");

    public enum t_change_origin
    {
        origin_default = 0,
        origin_alter_order = 1,
        origin_offset_decrement = 2,
        origin_on_playback_edited = 3,
    }
}

public struct initquit
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a05");
}

public struct preferences_page
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a06");
}

public struct contextmenu_item
{
    public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a07");

    public enum t_enabled_state
    {
        FORCE_OFF = 0,
        DEFAULT_OFF = 1,
        DEFAULT_ON = 2,
        FORCE_ON = 3,
    }
}

public struct contextmenu_item_simple { }
public struct contextmenu_item_node
{
    public enum t_type
    {
        TYPE_POPUP = 0,
        TYPE_COMMAND = 1,
        TYPE_SEPARATOR = 2,
    }
}
public struct contextmenu_item_node_root_leaf { }

/// <summary>A config variable: kind at 0, the next variable at 4, its GUID at 8; a cfg_string's text
/// (a pfc string) follows at 24, a cfg_int's value at 24.</summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
public struct cfg_string { }
[StructLayout(LayoutKind.Sequential, Size = 28)]
public struct cfg_int { }

/// <summary>A bit array: its kind is at 0 where C++ keeps the vtable.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct bit_array_var { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct bit_array_val { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct bit_array_true { }
[StructLayout(LayoutKind.Sequential, Size = 20)]
public struct bit_array_bittable { }

public struct exception_service_duplicated { }
public struct exception_service_not_found { }

public class ModuleLoadException : Exception
{
    public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
}

namespace std
{
    public struct exception { }
}

namespace ui_extension
{
    public struct window
    {
        public static readonly _GUID class_guid = new _GUID("6e2b1f39-1a51-4f3e-9a70-2b6d1c1f0a08");
    }
    public struct extension_base { }
    public struct menu_hook_t { }
}

namespace ui_helpers
{
    public struct window_position_t { }
}

namespace foobar2000_io
{
    public unsafe struct stream_reader
    {
        /// <summary>uint (void* buffer, uint size): the bytes read, fewer at the end of the stream.</summary>
        public void* read;
    }
    public unsafe struct stream_writer
    {
        /// <summary>void (void* buffer, uint size)</summary>
        public void* write;
    }
    public struct abort_callback { }
    public struct exception_io { }
    public struct exception_io_data { }
    public struct exception_io_data_truncation { }
}

namespace pfc
{
    /// <summary>An array of 12-byte items: base at 0, count at 4, capacity at 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ag { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct af { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct bf { }
    /// <summary>A list of queue items: its array at 4.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct w { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct ad { }
    /// <summary>A byte buffer: base at 0, count at 4, capacity at 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct bu { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ax { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct bo { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct bl { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct av { }
    /// <summary>A string: its buffer at 4, its length at 16.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)] public struct er { }
    [StructLayout(LayoutKind.Sequential, Size = 20)] public struct aw { }
    [StructLayout(LayoutKind.Sequential, Size = 20)] public struct string_base { }
    public struct an { }
    public struct sort_callback { }
    public unsafe struct reorder_callback
    {
        /// <summary>void (uint index1, uint index2)</summary>
        public void* swap;
    }
    public struct exception_overflow { }
    public struct exception_bug_check { }

    namespace stringcvt
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ej { }
        [StructLayout(LayoutKind.Sequential, Size = 12)] public struct x { }
    }
}
