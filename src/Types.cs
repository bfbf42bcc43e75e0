using System.Runtime.InteropServices;

// The component's own types. Layouts are those of a 32-bit process, as in Module1.

namespace b
{
    public static class Progress
    {
        public enum State
        {
            None = 0,
            Started = 1,
            Finished = 2,
        }
    }

    /// <summary>The exit lists' lock: a GCHandle value in its first 4 bytes, 0 when there is none.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct j { }

    /// <summary>Holds the handle whose target names the start-up stage being attempted.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct LanguageSupport { }

    public class ThisModule { }
}

namespace c
{
    public struct foobar2000_client_impl { }
}

/// <summary>A GCHandle value in 4 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct f { }

// The component's services, one instance each; their functions are in Module1.
public struct queuemanager_initquit { }
public struct queuemanager_contextmenu_addafterplaying { }
public struct queuemanager_preferences_page { }
public struct queuemanager_panel { }
public struct queuemanager_playback_queue_callback { }

// Service bases and implementations that Module1's functions take.
public struct aj { }
public struct am { }
public struct aq { }
public struct at { }
public struct au { }
/// <summary>A service pointer, kept in 4 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct ay { }
public struct bb { }
public struct bg { }
public struct bj { }
public struct bk { }
public struct bn { }
public struct eb { }
public struct eo { }
public struct eq { }
