using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

public enum __enative_startup_state
{
    uninitialized = 0,
    initializing = 1,
    initialized = 2,
}

/// <summary>
/// The C runtime's start-up and exit, and the containers' capacity helpers.
/// </summary>
internal partial class Module1
{
    /// <summary>Per-process stage done, native stage done, native stage done from a constructor.</summary>
    internal static bool fm, fs, fo;

    /// <summary>References to the module's per-process state, one for each app domain that loaded it.</summary>
    internal static int fp;

    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;

    /// <summary>The process exit list: begin, end, and its size in 4-byte entries. Mono can't JIT a
    /// field typed as a pointer to a function pointer, so these and the app-domain list are void*.</summary>
    internal static unsafe void* ga, fz;
    internal static uint fy;

    /// <summary>The player's services are available (follows ServicesInit), and have ever been.</summary>
    internal static bool zs, zg;

    /// <summary>The head of the component's service list.</summary>
    internal static unsafe service_factory_base* aah;

    /// <summary>The player's start of the component: loading the assembly runs the module's start-up.</summary>
    [ModuleInitializer]
    internal unsafe static void LoadModule()
    {
        b.LanguageSupport languageSupport;
        ConstructLanguageSupport(&languageSupport);
        try
        {
            Initialize(&languageSupport);
        }
        finally
        {
            DestroyLanguageSupport(&languageSupport);
        }
    }

    /// <summary>Has per-process initializers.</summary>
    internal static bool aan() => true;

    /// <summary>Has native initializers.</summary>
    internal static bool aao() => true;

    internal static void aaq()
    {
        isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>
    /// Runs the start-up stages in turn. Each sets its message first, since a failure reports it,
    /// then marks its progress Started, runs its initializers and marks it Finished.
    /// </summary>
    internal unsafe static void abe(b.LanguageSupport* languageSupport)
    {
        InitializeInitialized();
        InitializeUninitialized();
        InitializeIsDefaultDomain();
        InitializeVtablesProgress();
        InitializeNativeProgress();
        InitializePerProcessProgress();
        InitializePerAppDomainProgress();

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during vtable initialization.\n");
        vtablesProgress = b.Progress.State.Started;
        vtablesProgress = b.Progress.State.Finished;

        InitializeDefaultAppDomain(languageSupport);

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during native initialization.\n");
        nativeProgress = b.Progress.State.Started;
        if (aao())
        {
            __native_startup_state = __enative_startup_state.initializing;
            __native_startup_state = __enative_startup_state.initialized;
            fs = true;
        }
        nativeProgress = b.Progress.State.Finished;

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during process initialization.\n");
        perProcessProgress = b.Progress.State.Started;
        _initatexit_m();
        EmptyInitializer1();
        superquick.settings.ConstructTitleFormat();
        RegisterExitHandler1();
        EmptyInitializer2();
        superquick.settings.ConstructFont();
        RegisterExitHandler2();
        EmptyInitializer3();
        superquick.settings.ConstructIntegers();
        RegisterExitHandler3();
        EmptyInitializer4();
        EmptyInitializer5();
        EmptyInitializer6();
        EmptyInitializer7();
        OfferServices();
        EmptyInitializer8();
        EmptyInitializer9();
        EmptyInitializer10();
        EmptyInitializer11();
        EmptyInitializer12();
        EmptyInitializer13();
        fm = true;
        perProcessProgress = b.Progress.State.Finished;

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during appdomain initialization.\n");
        perAppDomainProgress = b.Progress.State.Started;
        _initatexit_app_domain();
        RegisterAppDomainExit();
        perAppDomainProgress = b.Progress.State.Finished;

        initialized = 1;
        InitializeUninitializer(languageSupport);
    }

    /// <summary>Runs the process exit list once, through UninitializeDefaultDomain, if the
    /// per-process or native stage ran.</summary>
    internal unsafe static void abh()
    {
        if (fm || fs)
        {
            UninitializeDefaultDomain(null);
        }
    }

    /// <summary>Allocates the exit lists' lock.</summary>
    internal unsafe static void abr()
    {
        fixed (b.j* lockObject = &atExitLock)
        {
            *(int*)lockObject = GCHandle.ToIntPtr(GCHandle.Alloc(new object())).ToInt32();
        }
    }

    /// <summary>Whether the exit lists' lock exists.</summary>
    internal unsafe static bool abs()
    {
        fixed (b.j* lockObject = &atExitLock)
        {
            return GetLockHandle(lockObject) != null;
        }
    }

    /// <summary>The app-domain exit handler that frees the exit lists' lock.</summary>
    internal unsafe static void abu()
    {
        fixed (b.j* lockObject = &atExitLock)
        {
            ValueType handle = GetLockHandle(lockObject);
            if (handle != null)
            {
                ((GCHandle)handle).Free();
                *(int*)lockObject = 0;
            }
        }
    }

    internal unsafe static void anr()
    {
        DestroyConfigString(superquick.settings.titleFormat);
    }

    internal unsafe static void anq()
    {
        DestroyConfigString(superquick.settings.font);
    }

    internal unsafe static int _atexit_m(delegate*<void> function)
    {
        return AddExitHandler(ref ga, ref fz, ref fy, function);
    }

    internal unsafe static int _atexit_m_appdomain(delegate*<void> function)
    {
        return AddExitHandler(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain, function);
    }

    internal unsafe static void _exit_callback()
    {
        RunExitHandlers(ref ga, ref fz);
    }

    internal unsafe static void _app_exit_callback()
    {
        RunExitHandlers(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    /// <summary>
    /// Appends under the lock, doubling the list when it is full. size counts 4-byte entries, and a
    /// function pointer takes IntPtr.Size bytes. Returns 0, or -1 when the list doesn't exist.
    /// </summary>
    private unsafe static int AddExitHandler(ref void* begin, ref void* end, ref uint size, delegate*<void> function)
    {
        if (begin == null)
        {
            return -1;
        }
        object lockTarget = ((GCHandle)GetLockHandleOfExitLists()).Target;
        lock (lockTarget)
        {
            long used = (byte*)end - (byte*)begin;
            if (used + sizeof(void*) > size * 4L)
            {
                begin = Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(size * 8L)).ToPointer();
                end = (byte*)begin + used;
                size *= 2;
            }
            *(void**)end = function;
            end = (byte*)end + sizeof(void*);
        }
        return 0;
    }

    private unsafe static ValueType GetLockHandleOfExitLists()
    {
        fixed (b.j* lockObject = &atExitLock)
        {
            return GetLockHandle(lockObject);
        }
    }

    /// <summary>Calls the list's handlers newest first, then frees it, so it runs once.</summary>
    private unsafe static void RunExitHandlers(ref void* begin, ref void* end)
    {
        void* list = begin;
        if (list == null)
        {
            return;
        }
        void** entry = (void**)end;
        begin = null;
        end = null;
        while (entry > list)
        {
            entry--;
            ((delegate*<void>)*entry)();
        }
        Marshal.FreeHGlobal((IntPtr)list);
    }

    /// <summary>Doubles a capacity (shifts it left by shift bits); fails when it overflows.</summary>
    internal static uint aks(uint capacity, uint shift)
    {
        uint raised = capacity << (int)shift;
        if (raised >> (int)shift != capacity)
        {
            throw new OverflowException("pfc: the capacity overflows.");
        }
        return raised;
    }

    /// <summary>The byte count of count 12-byte queue items.</summary>
    internal static uint ahh(uint count)
    {
        return checked(count * 12U);
    }

    /// <summary>Sets a queue-item array's capacity (at 8) through realloc; its base is at 0.</summary>
    internal unsafe static void agj(pfc.bf* array, uint capacity)
    {
        *(int*)array = (int)Reallocate(*(int*)array, ahh(capacity));
        *(int*)((nint)array + 8) = (int)capacity;
    }

    /// <summary>Sets a byte buffer's capacity (at 8) through realloc; its base is at 0.</summary>
    internal unsafe static void aij(pfc.bu* buffer, uint capacity)
    {
        *(int*)buffer = (int)Reallocate(*(int*)buffer, capacity);
        *(int*)((nint)buffer + 8) = (int)capacity;
    }

    /// <summary>Sets a bit buffer's capacity in bytes (at 8) through realloc; its base is at 0.</summary>
    internal unsafe static void aky(pfc.bl* buffer, uint capacity)
    {
        *(int*)buffer = (int)Reallocate(*(int*)buffer, capacity);
        *(int*)((nint)buffer + 8) = (int)capacity;
    }

    private unsafe static void* Reallocate(int block, uint bytes)
    {
        void* moved = realloc((void*)block, bytes);
        if (moved == null && bytes != 0U)
        {
            throw new OutOfMemoryException();
        }
        return moved;
    }

    /// <summary>Copies the queue item at source to destination.</summary>
    internal unsafe static void agq(int source, t_playback_queue_item* destination)
    {
        *destination = *(t_playback_queue_item*)source;
    }

    /// <summary>Swaps the queue items at first and second.</summary>
    internal unsafe static void agq(int first, int second)
    {
        t_playback_queue_item item = *(t_playback_queue_item*)first;
        *(t_playback_queue_item*)first = *(t_playback_queue_item*)second;
        *(t_playback_queue_item*)second = item;
    }

    /// <summary>Copy-constructs a queue item. The player holds its track handles for its lifetime, so
    /// an item holds no reference of its own.</summary>
    internal unsafe static void agg(t_playback_queue_item* item, t_playback_queue_item* source)
    {
        *item = *source;
    }

    internal unsafe static void ahg(t_playback_queue_item* item)
    {
        item->m_handle = 0;
    }

    /// <summary>pfc's string set from a managed string, in UTF-8.</summary>
    internal unsafe static void SetStringText(pfc.er* text, string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        fixed (byte* data = bytes)
        {
            SetStringText(text, data, (uint)bytes.Length);
        }
    }

    /// <summary>The text of a pfc string, whose buffer is at 4.</summary>
    internal unsafe static string GetStringText(pfc.er* text)
    {
        return convertUTF8toUTF16((sbyte*)*(int*)((nint)text + 4));
    }

    /// <summary>pfc's string set: the text (its buffer at 4) gets length bytes and a terminator, and
    /// its length at 16.</summary>
    internal unsafe static void SetStringText(pfc.er* text, byte* data, uint length)
    {
        PrepareStringBuffer(text, length + 1U);
        byte* chars = (byte*)*(int*)((nint)text + 4);
        Buffer.MemoryCopy(data, chars, length, length);
        chars[length] = 0;
        *(int*)((nint)text + 16) = (int)length;
    }
}
