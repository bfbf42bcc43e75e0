/*
 * Handles startup and teardown bookkeeping for a mixed native and managed module, binds to C
 * runtime, Win32 and host functions, and supplies small managed bodies for host callbacks.
 * Initialize counts the module in through fp and then runs abe. A failure is reported with the
 * stage message kept in a GCHandle inside the language-support struct. Cleanup and DomainUnload
 * undo that count and call abh when it reaches zero. The resizing helpers work on native
 * containers by raw offsets: a count at offset 4 and a capacity at offset 8, with queue arrays
 * keeping their data pointer at offset 0 and 12-byte items. The window callbacks create the
 * managed prefPage or ManagerWin form and reparent its handle into a host window.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Once-flag for DomainUnload: the first unload that finds the module initialized swaps it to
    /// 1, so the unload work runs at most once until InitializeUninitialized puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;

    /// <summary>
    /// Reset to None by InitializePerAppDomainProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress.State perAppDomainProgress;

    /// <summary>
    /// Reset to false by InitializeIsDefaultDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isDefaultDomain;

    /// <summary>
    /// Reset to None by InitializeNativeProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress.State nativeProgress;

    /// <summary>
    /// DomainUnload does nothing while this is 0, and InitializeInitialized writes 0 into it.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;

    /// <summary>
    /// Reset to None by InitializeVtablesProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress.State vtablesProgress;

    /// <summary>
    /// Reset to None by InitializePerProcessProgress.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress.State perProcessProgress;

    // void*, as ga and fz: Mono can't JIT a field typed as a pointer to a function pointer.
    [FixedAddressValueType]
    internal static unsafe void* __onexitbegin_app_domain;

    /// <summary>
    /// End pointer of the per-domain exit list; _initatexit_app_domain sets it equal to the begin
    /// pointer, so a fresh list is empty when begin equals end.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* __onexitend_app_domain;

    /// <summary>
    /// Slot count of the per-domain exit list, 32 after _initatexit_app_domain, because its 128
    /// allocated bytes hold 32 four-byte pointers.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Has type b.j, the same lock type GetLockHandle reads as a 32-bit GCHandle value in which 0
    /// means no handle.
    /// </summary>
    [FixedAddressValueType]
    internal static b.j atExitLock;

    /// <summary>
    /// Has no DllImport; MethodImplOptions.Unmanaged with PreserveSig marks it as a native routine
    /// called with its signature unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* _getFiberPtrId();

    /// <summary>
    /// Imports from the C runtime DLL with cdecl; SetLastError = true makes the marshaller save the
    /// Win32 error code after each call, as it does for every DllImport here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
    public unsafe static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void __security_init_cookie();

    /// <summary>
    /// Uses StdCall, the Win32 API convention, unlike the cdecl C runtime imports around it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
    public unsafe static extern void Sleep(uint p0);

    /// <summary>
    /// Initialize calls this to raise a load failure, passing the stage message read from the
    /// language-support handle and the caught exception, or null when the thrown object was not an
    /// Exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ThrowModuleLoadException(string p0, Exception p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ThrowModuleLoadException(string p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ThrowModuleLoadFailure();

    /// <summary>
    /// Cleanup calls this when undoing a failed load throws again: the original load exception
    /// comes first and the cleanup exception, or null, second.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    /// <summary>
    /// InitializeUninitializer hands DomainUnload to this, so that method runs on the unload events
    /// it registers.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void RegisterModuleUninitializer(EventHandler p0);

    /// <summary>
    /// UninitializeDefaultDomain calls this only while fs is set, and then marks native startup as
    /// uninitialized.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    public unsafe static extern void _cexit();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ", SetLastError = true)]
    public unsafe static extern void terminate();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
    public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Takes the window handle as a native HWND__ pointer, the same handle type the reparenting
    /// helpers below pass to SetParent.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SendMessageW", SetLastError = true)]
    public unsafe static extern int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern bool PreferencesPageGetHelpUrl(preferences_page* p0, pfc.string_base* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint StringLengthMax(sbyte* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConfigStringSetData(cfg_string* p0, foobar2000_io.stream_reader* p1, uint p2, foobar2000_io.abort_callback* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConfigStringGetData(cfg_string* p0, foobar2000_io.stream_writer* p1, foobar2000_io.abort_callback* p2);

    /// <summary>
    /// ThisCall passes p0 as the object being constructed, as with the other std.exception bindings
    /// that follow.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0exception@std@@QAE@ABQBDH@Z", SetLastError = true)]
    public unsafe static extern std.exception* ConstructException(std.exception* p0, sbyte** p1, int p2);

    /// <summary>
    /// Every Destroy*Exception helper in this class casts its object to std.exception and calls
    /// this, so all of them run the same base destructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1exception@std@@UAE@XZ", SetLastError = true)]
    public unsafe static extern void DestructException(std.exception* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?what@exception@std@@UBEPBDXZ", SetLastError = true)]
    public unsafe static extern sbyte* ExceptionWhat(std.exception* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0exception@std@@QAE@ABV01@@Z", SetLastError = true)]
    public unsafe static extern std.exception* ConstructException(std.exception* p0, std.exception* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
    public unsafe static extern void free(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", SetLastError = true)]
    public unsafe static extern void* malloc(uint p0);

    /// <summary>
    /// Resizes a heap block in place and returns null when it cannot; TryExpandBlock,
    /// TryExpandMemory and TryExpandQueueItems turn that null into false.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_expand", SetLastError = true)]
    public unsafe static extern void* _expand(void* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "realloc", SetLastError = true)]
    public unsafe static extern void* realloc(void* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void SortItems(pfc.sort_callback* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void SortItemsStable(pfc.sort_callback* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void ReorderItems(pfc.reorder_callback* p0, uint* p1, uint p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint ConvertUtf8ToWide(sbyte* p0, uint p1, char* p2, uint p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint EstimateWideToUtf8(char* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial bool TryCreateService(ay* p0, void* p1, uint p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* FindServiceFactory(_GUID* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint ReleaseServiceReference(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", SetLastError = true)]
    public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// CreatePreferencesPage and CreatePanelWindow use this to move a managed form's window under a
    /// host-supplied parent.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetParent", SetLastError = true)]
    public unsafe static extern HWND__* SetParent(HWND__* p0, HWND__* p1);

    /// <summary>
    /// Read together with SetWindowLongW to add one style bit to a window while keeping its other
    /// bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetWindowLongW", SetLastError = true)]
    public unsafe static extern int GetWindowLongW(HWND__* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetWindowLongW", SetLastError = true)]
    public unsafe static extern int SetWindowLongW(HWND__* p0, int p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??2@YAPAXI@Z", SetLastError = true)]
    public unsafe static extern void* @new(uint p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerSetActive(playlist_manager* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern bool PlaylistManagerQueueFind(playlist_manager* p0, uint* p1, uint p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial uint PlaylistManagerGetItemCount(playlist_manager* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerQueueRemoveMask(playlist_manager* p0, bit_array_var* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial uint PlaylistManagerQueueGetCount(playlist_manager* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerSetFocus(playlist_manager* p0, uint p1, uint p2, [MarshalAs(UnmanagedType.U1)] bool p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial c.foobar2000_client_impl* foobar2000_get_interface(foobar2000_api* p0, void* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConstructServiceFactory(service_factory_base* p0, _GUID* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConstructConfigString(cfg_string* p0, _GUID* p1, sbyte* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConstructConfigInt(cfg_int* p0, _GUID* p1, int p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ConstructBitTable(bit_array_bittable* p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerQueueGetContents(playlist_manager* p0, pfc.w* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerQueueFlush(playlist_manager* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial uint PlaylistManagerGetActivePlaylist(playlist_manager* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial bool PlaylistManagerGetPlayingItemLocation(playlist_manager* p0, uint* p1, uint* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial bool PlaylistManagerIsItemSelected(playlist_manager* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial metadb_handle* PlaylistManagerGetItemHandle(playlist_manager* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial uint PlaylistManagerInsertItem(playlist_manager* p0, uint p1, uint p2, metadb_handle* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerReorderItems(playlist_manager* p0, uint p1, uint* p2, uint p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaylistManagerSetSelection(playlist_manager* p0, uint p1, bit_array_var* p2, bit_array_var* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial bool PlaybackControlIsPlaying(playback_control* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void PlaybackControlStart(playback_control* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial bool TitleformatCompilerCompile(titleformat_compiler* p0, ay* p1, sbyte* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void MetadbHandleFormatTitle(metadb_handle* p0, pfc.string_base* p1, titleformat_object* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void ConsolePrint(sbyte* p0);

    /// <summary>
    /// Array delete and scalar delete come from the same C runtime DLL, so a block must be freed by
    /// the operator that matches its allocation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??_V@YAXPAX@Z", SetLastError = true)]
    public unsafe static extern void DeleteArray(void* p0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* NewArray(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z", SetLastError = true)]
    public unsafe static extern void delete(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
    public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
    public unsafe static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
    public unsafe static extern int __CxxDetectRethrow(void* p0);

    /// <summary>
    /// The __Cxx* imports work with native C++ exception objects; the size, register, rethrow and
    /// filter calls take raw pointers and int codes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
    public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
    public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ReadObject(foobar2000_io.stream_reader* p0, void* p1, uint p2, foobar2000_io.abort_callback* p3);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial ulong SkipBytes(foobar2000_io.stream_reader* p0, ulong p1, foobar2000_io.abort_callback* p2);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void SkipObject(foobar2000_io.stream_reader* p0, ulong p1, foobar2000_io.abort_callback* p2);

    /// <summary>
    /// Takes the reserved pointer and the apartment flags as raw values; the returned int is the
    /// COM result code.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("ole32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CoInitializeEx", SetLastError = true)]
    public unsafe static extern int CoInitializeEx(void* p0, uint p1);

    /// <summary>
    /// SetClientConfig forwards to this, and GetClientConfig forwards to WriteConfiguration below,
    /// so host configuration reads and writes pass straight through.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void ReadConfiguration(foobar2000_io.stream_reader* p0, foobar2000_io.abort_callback* p1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static partial void WriteConfiguration(foobar2000_io.stream_writer* p0, foobar2000_io.abort_callback* p1);

    /// <summary>
    /// Decides from the two native reason fields whether initialization should go ahead. A dllmain
    /// reason of uint.MaxValue counts as unset and returns true at once. Next, any vcclrit reason
    /// other than uint.MaxValue returns true. Only when both checks pass does the dllmain value
    /// decide: 0 or 1 gives false and any other value, for example 2, gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        bool flag;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            flag = false;
        }
        else
        {
            flag = true;
        }
        // flag is false only when the dllmain reason still holds uint.MaxValue.
        if (!flag)
        {
            return true;
        }
        bool flag2;
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            flag2 = false;
        }
        else
        {
            flag2 = true;
        }
        // A recorded vcclrit reason forces initialization whatever the dllmain reason is.
        if (flag2)
        {
            return true;
        }
        bool result;
        if (__native_dllmain_reason != 1U && __native_dllmain_reason != 0U)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Cookie callback that ignores its argument and always returns 0; keeping a boxed int alive
    /// has no effect on the result.
    /// </summary>
    internal unsafe static int DoNothing(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when aan() holds while fm is clear, or when aao() holds while fo is clear and native
    /// startup is back at uninitialized. UninitializeDefaultDomain is the method here that clears
    /// fm and fo and resets that state.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUnload()
    {
        bool result;
        if ((aan() && !fm) || (aao() && !fo && __native_startup_state == __enative_startup_state.uninitialized))
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Each Initialize* field helper from here on writes the zero value, 0, false or None, into
    /// exactly one field.
    /// </summary>
    internal static void InitializeInitialized()
    {
        initialized = 0;
    }

    internal static void InitializeUninitialized()
    {
        uninitialized = 0;
    }

    internal static void InitializeIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    internal static void InitializeVtablesProgress()
    {
        vtablesProgress = b.Progress.State.None;
    }

    internal static void InitializeNativeProgress()
    {
        nativeProgress = b.Progress.State.None;
    }

    internal static void InitializePerProcessProgress()
    {
        perProcessProgress = b.Progress.State.None;
    }

    internal static void InitializePerAppDomainProgress()
    {
        perAppDomainProgress = b.Progress.State.None;
    }

    /// <summary>
    /// Stores the default-appdomain message in the handle before calling aaq, so a failure reported
    /// afterwards through GetHandleTarget names this stage.
    /// </summary>
    internal unsafe static void InitializeDefaultAppDomain(b.LanguageSupport* languageSupport)
    {
        SetHandleTarget((f*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        aaq();
    }

    /// <summary>
    /// Stores the unload-registration message first, so if registering DomainUnload fails, the
    /// reported text names that step.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void InitializeUninitializer(b.LanguageSupport* languageSupport)
    {
        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    /// <summary>
    /// Cleanup calls this to run the per-domain exit callbacks when undoing a failed load.
    /// </summary>
    internal static void UninitializeAppDomain()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Cookie callback for default-domain teardown: it runs the exit callbacks and clears fm. If fs
    /// is set, it also shuts down the C runtime and returns native startup to uninitialized, and
    /// then clears fo. After it runs, NeedsUnload sees both flags clear.
    /// </summary>
    internal unsafe static int UninitializeDefaultDomain(void* cookie)
    {
        _exit_callback();
        fm = false;
        if (fs)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.uninitialized;
            fs = false;
        }
        fo = false;
        return 0;
    }

    /// <summary>
    /// Runs on unload events. Interlocked.Exchange lets only one caller pass, and only while
    /// initialized is nonzero. fp is decremented before the exit callbacks run, and abh runs only
    /// for the caller that brought fp to zero. PrePrepareMethod and the reliability contract let
    /// the method be prepared ahead of time for use in a constrained region.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            bool lastReference = Interlocked.Decrement(ref fp) == 0;
            _app_exit_callback();
            if (lastReference)
            {
                abh();
            }
        }
    }

    /// <summary>
    /// Undoes the fp count taken by Initialize and runs the per-domain exit callbacks, with abh
    /// when the count reaches zero. If this itself throws, the original load exception and the new
    /// one are raised together as a nested load exception, so neither is lost.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void Cleanup(b.LanguageSupport* languageSupport, Exception innerException)
    {
        try
        {
            bool lastReference = Interlocked.Decrement(ref fp) == 0;
            UninitializeAppDomain();
            if (lastReference)
            {
                abh();
            }
        }
        catch (Exception exception)
        {
            ThrowNestedModuleLoadException(innerException, exception);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Loads the module in the current domain. It sets the generic failure message, counts the
    /// module in through fp, and then runs abe. On any failure it undoes the count only if it was
    /// taken, and raises a load exception with whatever message the handle holds at that moment.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void Initialize(b.LanguageSupport* languageSupport)
    {
        bool flag = false;
        // Prepares the constrained region, so the finally block below cannot be skipped by an
        // asynchronous abort between the increment and setting flag.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((f*)languageSupport, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // The increment and flag = true sit in a finally so they happen together; Cleanup
                // must run exactly when fp was raised.
                Interlocked.Increment(ref fp);
                flag = true;
            }
            // abe runs only after the count is taken, so any failure from it is unwound by
            // Cleanup.
            abe(languageSupport);
        }
        catch (Exception exception)
        {
            if (flag)
            {
                Cleanup(languageSupport, exception);
            }
            // The message read here is the one in the handle at the time of failure, so a later
            // stage that overwrote it changes the stage named in the error.
            ThrowModuleLoadException(GetHandleTarget((f*)languageSupport), exception);
        }
        catch
        {
            if (flag)
            {
                Cleanup(languageSupport, null);
            }
            ThrowModuleLoadException(GetHandleTarget((f*)languageSupport), null);
        }
    }

    /// <summary>
    /// Sets up the GCHandle slot that the message helpers need; it must come before Initialize or
    /// any SetHandleTarget call on the same struct.
    /// </summary>
    internal unsafe static b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* languageSupport)
    {
        AllocateHandle((f*)languageSupport);
        return languageSupport;
    }

    /// <summary>
    /// Frees the GCHandle; GetHandleTarget and SetHandleTarget must not be used on the struct after
    /// this.
    /// </summary>
    internal unsafe static void DestroyLanguageSupport(b.LanguageSupport* languageSupport)
    {
        FreeHandle((f*)languageSupport);
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its 32-bit value in the first word of
    /// the given memory. Any string later set as its target stays alive until FreeHandle.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static f* AllocateHandle(f* handle)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = intPtr.ToInt32();
        return handle;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeHandle(f* handle)
    {
        // Rebuilds the GCHandle from the stored word, frees it, and then zeroes the word so the
        // struct no longer refers to the freed handle.
        IntPtr intPtr = new IntPtr(*(int*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)handle = 0;
    }

    /// <summary>
    /// Replaces the handle's target with the given string and returns the same pointer, so calls
    /// can be chained.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static f* SetHandleTarget(f* handle, string value)
    {
        IntPtr intPtr = new IntPtr(*(int*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = value;
        return handle;
    }

    /// <summary>
    /// Reads the stored target back as a string; a handle whose target was never set yields null.
    /// </summary>
    internal unsafe static string GetHandleTarget(f* handle)
    {
        IntPtr intPtr = new IntPtr(*(int*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Adds abu to the per-domain exit list through _atexit_m_appdomain.
    /// </summary>
    internal unsafe static void RegisterAppDomainExit()
    {
        _atexit_m_appdomain(&abu);
    }

    /// <summary>
    /// Calls abr only when abs() reports false, then checks abs() again, so the caller learns
    /// whether the lock exists after the attempt.
    /// </summary>
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AllocateGlobalLock()
    {
        if (!abs())
        {
            abr();
        }
        return abs();
    }

    /// <summary>
    /// Sets up the module exit list only if the global lock exists: 128 bytes from the unmanaged
    /// heap, begin and end pointers both at the start so the list is empty, and room for 32
    /// entries. Returns 1 on success and 0 when the lock could not be made.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (AllocateGlobalLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            ga = (delegate*<void>*)intPtr.ToPointer();
            fz = ga;
            fy = 32U;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the per-domain exit list, except that it returns 1 whether or not the lock
    /// was obtained.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        if (AllocateGlobalLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)intPtr.ToPointer();
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32U;
        }
        return 1;
    }

    /// <summary>
    /// Reads the lock's first word as a GCHandle value: 0 gives null, and any other value gives the
    /// boxed GCHandle.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static ValueType GetLockHandle(b.j* lockObject)
    {
        uint handleValue = (uint)(*(int*)lockObject);
        if (handleValue != 0U)
        {
            IntPtr intPtr = new IntPtr(handleValue);
            return (ValueType)GCHandle.FromIntPtr(intPtr);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer's value as a metadata token, resolves it to a method in this module and
    /// returns that method's native entry point.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Scans for the terminating zero byte to get the length, then decodes that many bytes as
    /// UTF-8. The encoding is built with throwOnInvalidBytes false, so bad sequences become
    /// replacement characters rather than exceptions. For example, bytes 'h','i',0 give length 2
    /// and the string "hi".
    /// </summary>
    internal unsafe static string convertUTF8toUTF16(sbyte* lpMultiByteStr)
    {
        int length = 0;
        while (lpMultiByteStr[length] != 0)
        {
            length++;
        }
        return new string(lpMultiByteStr, 0, length, new UTF8Encoding(true, false));
    }

    /// <summary>
    /// Sets count and capacity to zero through SetBufferSize, which empties the conversion buffer.
    /// </summary>
    internal unsafe static void ClearConvertBuffer(pfc.stringcvt.x* buffer)
    {
        SetBufferSize((pfc.bu*)buffer, 0U, 0U);
    }

    /// <summary>
    /// Empty initializers; each EmptyInitializer has no body and does nothing when called.
    /// </summary>
    internal static void EmptyInitializer1()
    {
    }

    internal static void EmptyInitializer2()
    {
    }

    internal static void EmptyInitializer3()
    {
    }

    internal static void EmptyInitializer4()
    {
    }

    internal static void EmptyInitializer5()
    {
    }

    internal static void EmptyInitializer6()
    {
    }

    internal static void EmptyInitializer7()
    {
    }

    internal static void EmptyInitializer8()
    {
    }

    /// <summary>
    /// The item array starts at offset 4 of the list. Setting the size to 0 first destroys every
    /// live item, and then agj receives capacity 0, the same argument ResizeQueueArray gives it for
    /// a new capacity.
    /// </summary>
    internal unsafe static void ClearQueueItemArray(pfc.ad* list)
    {
        pfc.af* items = (pfc.af*)((nint)list + 4);
        SetQueueArraySize((pfc.bf*)items, 0U);
        agj((pfc.bf*)items, 0U);
    }

    /// <summary>
    /// Same steps as ClearQueueItemArray, with the item array at offset 4 of this list type.
    /// </summary>
    internal unsafe static void ClearQueueItemList(pfc.w* list)
    {
        pfc.af* items = (pfc.af*)((nint)list + 4);
        SetQueueArraySize((pfc.bf*)items, 0U);
        agj((pfc.bf*)items, 0U);
    }

    internal static void EmptyInitializer9()
    {
    }

    /// <summary>
    /// Forces a full garbage collection when the host quits, so managed objects still reachable
    /// only through finalizers are collected then.
    /// </summary>
    internal unsafe static void CollectGarbageOnQuit(queuemanager_initquit* initQuit)
    {
        GC.Collect();
    }

    internal static void EmptyInitializer10()
    {
    }

    internal static void EmptyInitializer11()
    {
    }

    /// <summary>
    /// The bit storage sits at offset 4 of the table; setting its count and capacity to 0 empties
    /// it.
    /// </summary>
    internal unsafe static void DestroyBitTable(bit_array_bittable* table)
    {
        pfc.av* bits = (pfc.av*)((nint)table + 4);
        SetBitBufferSize((pfc.bl*)bits, 0U, 0U);
    }

    /// <summary>
    /// Reports exactly one command for this context-menu item.
    /// </summary>
    internal unsafe static uint GetContextMenuCommandCount(queuemanager_contextmenu_addafterplaying* item)
    {
        return 1U;
    }

    internal static void EmptyInitializer12()
    {
    }

    /// <summary>
    /// Creates a new prefPage form each time; reading Handle makes the window exist. It sets the
    /// child-window bit (WS_CHILD, 0x40000000) in the style at index -16 (GWL_STYLE) before
    /// SetParent, so the form embeds in the host page instead of staying a top-level window.
    /// </summary>
    internal unsafe static HWND__* CreatePreferencesPage(
        queuemanager_preferences_page* page,
        HWND__* p_parent)
    {
        IntPtr handle = new prefPage().Handle;
        HWND__* ptr = (HWND__*)handle.ToPointer();
        SetWindowLongW(ptr, -16, GetWindowLongW(ptr, -16) | 1073741824);
        SetParent(ptr, p_parent);
        return ptr;
    }

    /// <summary>
    /// The page offers no reset, and PreferencesPageReset does nothing to match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool PreferencesPageCanReset(queuemanager_preferences_page* page)
    {
        return false;
    }

    internal unsafe static void PreferencesPageReset(queuemanager_preferences_page* page)
    {
    }

    internal static void EmptyInitializer13()
    {
    }

    /// <summary>
    /// Returns the fixed panel type 1.
    /// </summary>
    internal unsafe static uint GetPanelType(queuemanager_panel* panel)
    {
        return 1U;
    }

    /// <summary>
    /// The panel can be added only while no ManagerWin instance exists, which keeps it to a single
    /// live window.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsPanelAvailable(queuemanager_panel* panel,
        au* p_host)
    {
        return !ManagerWin.instanceExists;
    }

    /// <summary>
    /// Shows the shared ManagerWin, sets the same child style bit as CreatePreferencesPage and
    /// reparents it into wnd_parent. The handle returned is the one GetPanelWindow later reads from
    /// ManagerWin.instance.
    /// </summary>
    internal unsafe static HWND__* CreatePanelWindow(queuemanager_panel* panel,
        HWND__* wnd_parent,
        au* p_host,
        ui_helpers.window_position_t* p_position)
    {
        ManagerWin.show();
        IntPtr handle = ManagerWin.instance.Handle;
        HWND__* ptr = (HWND__*)handle.ToPointer();
        SetWindowLongW(ptr, -16, GetWindowLongW(ptr, -16) | 1073741824);
        SetParent(ptr, wnd_parent);
        return ptr;
    }

    /// <summary>
    /// Closes the shared window only if it exists, so destroying a panel that never created one
    /// does nothing.
    /// </summary>
    internal unsafe static void DestroyPanelWindow(queuemanager_panel* panel)
    {
        if (ManagerWin.instanceExists)
        {
            ManagerWin.instance.Close();
        }
    }

    internal unsafe static HWND__* GetPanelWindow(queuemanager_panel* panel)
    {
        IntPtr handle = ManagerWin.instance.Handle;
        return (HWND__*)handle.ToPointer();
    }

    /// <summary>
    /// The list keeps its item array at offset 4, a data pointer followed by the count, so the
    /// count is read from offset 8.
    /// </summary>
    internal unsafe static uint GetQueueCount(pfc.w* list)
    {
        return (uint)(*(int*)((nint)list + 8));
    }

    /// <summary>
    /// Computes the address of item p_index from the data pointer at offset 4 with 12-byte items,
    /// then passes it with p_item to agq. For example, index 3 gives data + 36.
    /// </summary>
    internal unsafe static void GetQueueItem(
        pfc.w* list,
        uint p_index,
        t_playback_queue_item* p_item)
    {
        agq((int)(p_index * 12U) + *(int*)((nint)list + 4), p_item);
    }

    /// <summary>
    /// Computes both 12-byte item addresses from the same data pointer and hands them to agq; no
    /// bounds check is made on either index.
    /// </summary>
    internal unsafe static void SwapQueueItems(
        pfc.w* list,
        uint p_index1,
        uint p_index2)
    {
        int items = *(int*)((nint)list + 4);
        agq((int)(p_index1 * 12U) + items, (int)(p_index2 * 12U) + items);
    }

    /// <summary>
    /// Reference counting does nothing for these service types: add and release each return 1
    /// without touching any counter, so a release never frees the object here.
    /// </summary>
    internal unsafe static int ServiceAddRef(aj* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(aj* service)
    {
        return 1;
    }

    internal unsafe static int ServiceAddRef(am* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(am* service)
    {
        return 1;
    }

    internal unsafe static int ServiceAddRef(aq* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(aq* service)
    {
        return 1;
    }

    internal unsafe static int ServiceAddRef(at* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(at* service)
    {
        return 1;
    }

    internal unsafe static int ServiceAddRef(bj* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(bj* service)
    {
        return 1;
    }

    /// <summary>
    /// Every service of this type reports itself valid.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsServiceValid(bk* service)
    {
        return true;
    }

    /// <summary>
    /// Picks a capacity for p_size items and resizes storage and item count in a safe order.
    /// Starting from the current capacity, with 0 treated as 1, it grows through aks until it holds
    /// p_size, then halves while a quarter of it still exceeds p_size. For example, capacity 64 and
    /// p_size 10 gives 32, because 32 &gt;&gt; 2 = 8 is no longer above 10.
    /// </summary>
    internal unsafe static void ResizeQueueArray(
        pfc.ag* array,
        uint p_size)
    {
        uint capacity = (uint)(*(int*)((nint)array + 8));
        if (capacity == 0U)
        {
            capacity = 1U;
        }
        if (capacity < p_size)
        {
            do
            {
                capacity = aks(capacity, 1U);
            } while (capacity < p_size);
        }
        if (capacity >> 2 > p_size)
        {
            do
            {
                capacity >>= 1;
            } while (capacity >> 2 > p_size);
        }
        // When storage grows, agj runs before new items are constructed so they have room.
        // Otherwise the surplus items are destroyed first, while their storage still exists.
        if (capacity > (uint)(*(int*)((nint)array + 8)))
        {
            agj((pfc.bf*)array, capacity);
            SetQueueArraySize((pfc.bf*)array, p_size);
        }
        else
        {
            SetQueueArraySize((pfc.bf*)array, p_size);
            agj((pfc.bf*)array, capacity);
        }
    }

    /// <summary>
    /// Changes the live item count of a queue array whose data pointer is at offset 0 and count at
    /// offset 4. Growing constructs each new 12-byte item in turn and stores the count after every
    /// step. Shrinking calls ahg on each item from p_size to the old end; for example, going from 5
    /// to 2 destroys items at offsets 24, 36 and 48. Equal sizes touch nothing.
    /// </summary>
    internal unsafe static void SetQueueArraySize(
        pfc.bf* array,
        uint p_size)
    {
        uint count = (uint)(*(int*)((nint)array + 4));
        uint remaining;
        if (p_size > count)
        {
            if (count < p_size)
            {
                do
                {
                    // The count is raised after each construction, so it always equals the number
                    // of constructed items.
                    ConstructQueueItem((t_playback_queue_item*)(*(int*)((nint)array + 4) * 12 + *(int*)array));
                    *(int*)((nint)array + 4) = *(int*)((nint)array + 4) + 1;
                } while ((uint)(*(int*)((nint)array + 4)) < p_size);
            }
        }
        else if (p_size < count)
        {
            t_playback_queue_item* item = (t_playback_queue_item*)((int)(p_size * 12U) + *(int*)array);
            remaining = count - p_size;
            if (remaining != 0U)
            {
                do
                {
                    ahg(item);
                    item = (t_playback_queue_item*)((nint)item + 12);
                    remaining--;
                } while (remaining != 0U);
            }
        }
        *(int*)((nint)array + 4) = (int)p_size;
    }

    /// <summary>
    /// Plain pointer casts; these as-base helpers assume the base part starts at the same address
    /// as the derived object.
    /// </summary>
    internal unsafe static bb* AsPlaylistManagerBase(playlist_manager* p_source)
    {
        return (bb*)p_source;
    }

    internal unsafe static bg* AsPlaybackControlBase(playback_control* p_source)
    {
        return (bg*)p_source;
    }

    /// <summary>
    /// A queue item is constructed by zeroing its first word; a null pointer is ignored.
    /// </summary>
    internal unsafe static void ConstructQueueItem(t_playback_queue_item* p_item)
    {
        if (p_item != null)
        {
            *(int*)p_item = 0;
        }
    }

    /// <summary>
    /// Calls ahg on each of p_count consecutive 12-byte items; a count of 0 does nothing.
    /// </summary>
    internal unsafe static void DestroyQueueItems(t_playback_queue_item* p_items, uint p_count)
    {
        t_playback_queue_item* item = p_items;
        uint remaining = p_count;
        if (remaining != 0U)
        {
            do
            {
                ahg(item);
                item = (t_playback_queue_item*)((nint)item + 12);
                remaining--;
            } while (remaining != 0U);
        }
    }

    /// <summary>
    /// Converts the item count to bytes with ahh and tries an in-place resize. A null block
    /// succeeds only when 0 bytes are wanted, a live block asked for 0 bytes fails, and otherwise
    /// the result is whether _expand succeeded.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryExpandQueueItems(t_playback_queue_item* p_block,
        uint p_size)
    {
        uint bytes = ahh(p_size);
        if (p_block == null)
        {
            return bytes == 0U;
        }
        if (bytes == 0U)
        {
            return false;
        }
        return _expand(p_block, bytes) != null;
    }

    /// <summary>
    /// Copies p_copyfrom into p_item through agg, unless p_item is null.
    /// </summary>
    internal unsafe static void CopyConstructQueueItem(t_playback_queue_item* p_item, t_playback_queue_item* p_copyfrom)
    {
        if (p_item != null)
        {
            agg(p_item, p_copyfrom);
        }
    }

    /// <summary>
    /// Default UI-extension answers: single instance only, no short name, no description, no menu
    /// items and no config popup. The config get and set methods ignore their streams.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WindowPrefersMultipleInstances(ui_extension.window* window)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WindowGetShortName(ui_extension.window* window,
        pfc.string_base* @out)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WindowGetDescription(ui_extension.window* window,
        pfc.string_base* @out)
    {
        return false;
    }

    internal unsafe static void ExtensionGetMenuItems(ui_extension.extension_base* extension,
        ui_extension.menu_hook_t* p_hook)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ExtensionShowConfigPopup(ui_extension.extension_base* extension,
        HWND__* wnd_parent)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ExtensionHasConfigPopup(ui_extension.extension_base* extension)
    {
        return false;
    }

    internal unsafe static void ExtensionGetConfig(ui_extension.extension_base* extension,
        foobar2000_io.stream_writer* p_writer,
        foobar2000_io.abort_callback* p_abort)
    {
    }

    internal unsafe static void ExtensionSetConfig(ui_extension.extension_base* extension,
        foobar2000_io.stream_reader* p_reader,
        uint p_size,
        foobar2000_io.abort_callback* p_abort)
    {
    }

    /// <summary>
    /// Host init/quit callback with no work to do.
    /// </summary>
    internal unsafe static void InitQuitDefault(initquit* initQuit)
    {
    }

    /// <summary>
    /// Sets a plain buffer's count, at offset 4, and capacity, at offset 8. When the capacity
    /// grows, aij enlarges the storage before the count is set to p_size. Otherwise the count is
    /// set first and aij runs afterwards, so the count never exceeds storage at any step. The
    /// elements need no construction, so the loop only steps the counter, and the count always ends
    /// at p_size.
    /// </summary>
    internal unsafe static void SetBufferSize(
        pfc.bu* buffer,
        uint p_size,
        uint p_size_total)
    {
        if (p_size_total > (uint)(*(int*)((nint)buffer + 8)))
        {
            aij(buffer, p_size_total);
            uint count = (uint)(*(int*)((nint)buffer + 4));
            if (p_size > count && count < p_size)
            {
                do
                {
                    *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 1;
                } while ((uint)(*(int*)((nint)buffer + 4)) < p_size);
            }
            *(int*)((nint)buffer + 4) = (int)p_size;
            return;
        }
        uint currentCount = (uint)(*(int*)((nint)buffer + 4));
        if (p_size > currentCount && currentCount < p_size)
        {
            do
            {
                *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 1;
            } while ((uint)(*(int*)((nint)buffer + 4)) < p_size);
        }
        *(int*)((nint)buffer + 4) = (int)p_size;
        aij(buffer, p_size_total);
    }

    /// <summary>
    /// The string length is kept at offset 16 of the string object.
    /// </summary>
    internal unsafe static uint GetStringLength(pfc.aw* text)
    {
        return (uint)(*(int*)((nint)text + 16));
    }

    /// <summary>
    /// Every command index is shown and enabled by default.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ContextMenuGetDisplay(contextmenu_item_simple* item,
        uint p_index)
    {
        return true;
    }

    internal unsafe static contextmenu_item.t_enabled_state ContextMenuGetEnabledState(contextmenu_item_simple* item,
        uint p_index)
    {
        return contextmenu_item.t_enabled_state.DEFAULT_ON;
    }

    internal unsafe static eb* AsContextMenuItemBase(contextmenu_item_simple* p_source)
    {
        return (eb*)p_source;
    }

    /// <summary>
    /// A root leaf node is a single command with no children, so it reports no data, a child count
    /// of 0 and a null child for any index.
    /// </summary>
    internal unsafe static contextmenu_item_node.t_type GetNodeType(contextmenu_item_node_root_leaf* node)
    {
        return contextmenu_item_node.t_type.TYPE_COMMAND;
    }

    internal unsafe static void* NodeGetData(contextmenu_item_node* node,
        pfc.an* p_data,
        _GUID* p_caller)
    {
        return null;
    }

    internal unsafe static uint GetChildCount(contextmenu_item_node_root_leaf* node)
    {
        return 0U;
    }

    internal unsafe static contextmenu_item_node* GetChild(contextmenu_item_node_root_leaf* node,
        uint index)
    {
        return null;
    }

    internal unsafe static int ServiceAddRef(bn* service)
    {
        return 1;
    }

    internal unsafe static int ServiceRelease(bn* service)
    {
        return 1;
    }

    /// <summary>
    /// Each Destroy*Exception helper runs the shared std.exception destructor on its object.
    /// </summary>
    internal unsafe static void DestroyOverflowException(pfc.exception_overflow* exception)
    {
        DestructException((std.exception*)exception);
    }

    internal unsafe static void FreeBlock(void* p_block)
    {
        free(p_block);
    }

    /// <summary>
    /// Same rules as TryExpandQueueItems but with a byte size: a null block succeeds only for 0, a
    /// live block fails for 0, and otherwise the result is whether _expand resized the block in
    /// place.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryExpandBlock(void* p_block, uint p_size)
    {
        if (p_block == null)
        {
            return p_size == 0;
        }
        if (p_size == 0)
        {
            return false;
        }
        return _expand(p_block, p_size) != null;
    }

    internal unsafe static void DestroyServiceDuplicatedException(exception_service_duplicated* exception)
    {
        DestructException((std.exception*)exception);
    }

    internal unsafe static void DestroyServiceNotFoundException(exception_service_not_found* exception)
    {
        DestructException((std.exception*)exception);
    }

    internal unsafe static void DestroyBugCheckException(pfc.exception_bug_check* exception)
    {
        DestructException((std.exception*)exception);
    }

    /// <summary>
    /// Same two-order resize as SetBufferSize, but aky adjusts the storage of the bit buffer.
    /// </summary>
    internal unsafe static void SetBitBufferSize(
        pfc.bl* buffer,
        uint p_size,
        uint p_size_total)
    {
        if (p_size_total > (uint)(*(int*)((nint)buffer + 8)))
        {
            aky(buffer, p_size_total);
            uint count = (uint)(*(int*)((nint)buffer + 4));
            if (p_size > count && count < p_size)
            {
                do
                {
                    *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 1;
                } while ((uint)(*(int*)((nint)buffer + 4)) < p_size);
            }
            *(int*)((nint)buffer + 4) = (int)p_size;
            return;
        }
        uint currentCount = (uint)(*(int*)((nint)buffer + 4));
        if (p_size > currentCount && currentCount < p_size)
        {
            do
            {
                *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 1;
            } while ((uint)(*(int*)((nint)buffer + 4)) < p_size);
        }
        *(int*)((nint)buffer + 4) = (int)p_size;
        aky(buffer, p_size_total);
    }

    /// <summary>
    /// Sets the character buffer's count and capacity to 0.
    /// </summary>
    internal unsafe static void ClearCharBuffer(pfc.ax* buffer)
    {
        SetBufferSize((pfc.bu*)buffer, 0U, 0U);
    }

    internal unsafe static void ClearBitBuffer(pfc.av* buffer)
    {
        SetBitBufferSize((pfc.bl*)buffer, 0U, 0U);
    }

    /// <summary>
    /// Holds one shared value in the byte at offset 4, so every index returns the same bit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool BitArrayValueGet(bit_array_val* bits,
        uint index)
    {
        return *(byte*)((nint)bits + 4) != 0;
    }

    /// <summary>
    /// Since every bit has the same value, the first match is start when the stored value equals
    /// p_val, and otherwise start + count, which means none found. For example, start 3 and count 5
    /// with true stored, searching for false, gives 8.
    /// </summary>
    internal unsafe static uint BitArrayValueFind(
        bit_array_val* bits,
        [MarshalAs(UnmanagedType.U1)] bool p_val,
        uint start,
        int count)
    {
        return (*(byte*)((nint)bits + 4) == (p_val ? 1 : 0)) ? start : (start + (uint)count);
    }

    /// <summary>
    /// Writes bit n only when n is below the bit count at offset 16; larger n is ignored. The byte
    /// is n &gt;&gt; 3 past the data pointer at offset 4, and the mask is 1 &lt;&lt; (n &amp; 7).
    /// For example, n = 13 sets byte 1 with mask 0x20.
    /// </summary>
    internal unsafe static void BitTableSet(bit_array_bittable* table,
        uint n,
        [MarshalAs(UnmanagedType.U1)] bool val)
    {
        if (n < (uint)(*(int*)((nint)table + 16)))
        {
            byte* cell = (byte*)((int)(n >> 3) + *(int*)((nint)table + 4));
            int value;
            byte mask = (byte)(1U << ((int)n & 7));
            if (val)
            {
                value = *cell | mask;
            }
            else
            {
                value = ~mask & *cell;
            }
            *cell = (byte)value;
        }
    }

    /// <summary>
    /// Every index is true, so a search for true finds start, and a search for false returns start
    /// + count.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool BitArrayTrueGet(bit_array_true* bits,
        uint index)
    {
        return true;
    }

    internal unsafe static uint BitArrayTrueFind(
        bit_array_true* bits,
        [MarshalAs(UnmanagedType.U1)] bool val,
        uint start,
        int count)
    {
        return val ? start : (start + (uint)count);
    }

    internal unsafe static eo* AsMetadbHandleBase(metadb_handle* p_source)
    {
        return (eo*)p_source;
    }

    /// <summary>
    /// The text keeps its character buffer at offset 4; setting that buffer's count and capacity to
    /// 0 releases the contents.
    /// </summary>
    internal unsafe static void ClearStringBuffer(pfc.aw* text)
    {
        pfc.ax* buffer = (pfc.ax*)((nint)text + 4);
        SetBufferSize((pfc.bu*)buffer, 0U, 0U);
    }

    /// <summary>
    /// The string held inside the config object starts at offset 24, and its character buffer at
    /// offset 4 of that.
    /// </summary>
    internal unsafe static void DestroyConfigString(cfg_string* configString)
    {
        cfg_string* target;
        if (configString != null)
        {
            target = (cfg_string*)((nint)configString + 24);
        }
        else
        {
            target = null;
        }
        pfc.ax* buffer = (pfc.ax*)((nint)target + 4);
        SetBufferSize((pfc.bu*)buffer, 0U, 0U);
    }

    internal unsafe static eq* AsTitleformatCompilerBase(titleformat_compiler* p_source)
    {
        return (eq*)p_source;
    }

    internal unsafe static void ClearWideBuffer(pfc.stringcvt.ej* buffer)
    {
        SetBufferSize((pfc.bu*)buffer, 0U, 0U);
    }

    internal unsafe static void FreeMemory(void* p_block)
    {
        free(p_block);
    }

    /// <summary>
    /// Same null and zero-size rules as TryExpandBlock.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryExpandMemory(void* p_block, uint p_size)
    {
        if (p_block == null)
        {
            return p_size == 0;
        }
        if (p_size == 0)
        {
            return false;
        }
        return _expand(p_block, p_size) != null;
    }

    internal unsafe static void DestroyIoException(foobar2000_io.exception_io* exception)
    {
        DestructException((std.exception*)exception);
    }

    internal unsafe static void DestroyIoDataException(foobar2000_io.exception_io_data* exception)
    {
        DestructException((std.exception*)exception);
    }

    internal unsafe static void DestroyIoTruncationException(foobar2000_io.exception_io_data_truncation* exception)
    {
        DestructException((std.exception*)exception);
    }

    /// <summary>
    /// Reads the length kept at offset 16.
    /// </summary>
    internal unsafe static uint GetStringBufferLength(pfc.er* text)
    {
        return (uint)(*(int*)((nint)text + 16));
    }

    /// <summary>
    /// Makes room for p_size characters with slack. The count read at offset 8 is the buffer's
    /// count, since the buffer itself starts at offset 4. If it is already big enough, it is cut
    /// down to p_size only when it exceeds p_size by more than 32: for p_size 100, a count of 200
    /// shrinks and 120 stays. Otherwise the count becomes p_size + 16, so 100 gives 116, with the
    /// capacity grown through aks until it holds that.
    /// </summary>
    internal unsafe static void PrepareStringBuffer(
        pfc.er* text,
        uint p_size)
    {
        uint current = (uint)(*(int*)((nint)text + 8));
        if (current >= p_size)
        {
            if (current > p_size + 32)
            {
                GrowStringBuffer((pfc.bo*)((nint)text + 4), p_size);
            }
            return;
        }
        uint wanted = p_size + 16;
        pfc.bo* buffer = (pfc.bo*)((nint)text + 4);
        uint capacity = (uint)(*(int*)((nint)buffer + 8));
        if (capacity == 0)
        {
            capacity = 1U;
        }
        if (capacity < wanted)
        {
            do
            {
                capacity = aks(capacity, 1U);
            } while (capacity < wanted);
        }
        SetBufferSize((pfc.bu*)buffer, wanted, capacity);
    }

    /// <summary>
    /// Grows the capacity, with 0 treated as 1, through aks until it holds p_size, but never lowers
    /// it. It then sets the count to exactly p_size, so a shrinking call keeps its larger storage.
    /// </summary>
    internal unsafe static void GrowStringBuffer(pfc.bo* buffer,
        uint p_size)
    {
        uint capacity = (uint)(*(int*)((nint)buffer + 8));
        if (capacity == 0U)
        {
            capacity = 1U;
        }
        if (capacity < p_size)
        {
            do
            {
                capacity = aks(capacity, 1U);
            } while (capacity < p_size);
        }
        SetBufferSize((pfc.bu*)buffer, p_size, capacity);
    }

    /// <summary>
    /// Adds an exit handler to the module exit list prepared by _initatexit_m.
    /// </summary>
    internal unsafe static void RegisterExitHandler1()
    {
        _atexit_m(&anr);
    }

    internal unsafe static void RegisterExitHandler2()
    {
        _atexit_m(&anq);
    }

    /// <summary>
    /// Reflects the last value passed to ServicesInit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ServicesAvailable()
    {
        return zs;
    }

    /// <summary>
    /// Reports the fixed client version 71 to the host.
    /// </summary>
    internal unsafe static uint GetClientVersion(c.foobar2000_client_impl* client)
    {
        return 71U;
    }

    /// <summary>
    /// Returns the head of the module's service factory list, aah.
    /// </summary>
    internal unsafe static service_factory_base* GetServiceList(c.foobar2000_client_impl* client)
    {
        return aah;
    }

    internal unsafe static void GetClientConfig(c.foobar2000_client_impl* client,
        foobar2000_io.stream_writer* p_stream,
        foobar2000_io.abort_callback* p_abort)
    {
        WriteConfiguration(p_stream, p_abort);
    }

    internal unsafe static void SetClientConfig(c.foobar2000_client_impl* client,
        foobar2000_io.stream_reader* p_stream,
        foobar2000_io.abort_callback* p_abort)
    {
        ReadConfiguration(p_stream, p_abort);
    }

    /// <summary>
    /// Records whether services are available. zg is set on the first true value and is not cleared
    /// here when val is false.
    /// </summary>
    internal unsafe static void ServicesInit(c.foobar2000_client_impl* client,
        [MarshalAs(UnmanagedType.U1)] bool val)
    {
        if (val)
        {
            zg = true;
        }
        zs = val;
    }

    /// <summary>
    /// Always reports a non-debug build to the host.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsDebug(c.foobar2000_client_impl* client)
    {
        return false;
    }

    /// <summary>
    /// Registers a handler that does nothing.
    /// </summary>
    internal unsafe static void RegisterExitHandler3()
    {
        _atexit_m(&EmptyExitHandler);
    }

    internal static void EmptyExitHandler()
    {
    }
}
