/*
 * Checks the module's start-up when it is loaded and its exit lists when its app domain unloads.
 * The unload test runs in a fresh app domain and records each exit list as it runs in a temp file,
 * because static state in that domain does not reach this one.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The module's start-up when it is loaded, and its exit lists when its domain unloads.</summary>
public unsafe class StartupTests
{
    [Fact]
    public void LoadingCompletesEveryStageAndFillsTheExitLists()
    {
        TestPlayer.Start();
        // All four load stages report Finished.
        Assert.Equal(new[] { b.Progress.State.Finished, b.Progress.State.Finished, b.Progress.State.Finished, b.Progress.State.Finished },
            new[] { Module1.vtablesProgress, Module1.nativeProgress, Module1.perProcessProgress, Module1.perAppDomainProgress });
        Assert.Equal((1, 0, __enative_startup_state.initialized), (Module1.initialized, Module1.uninitialized, Module1.__native_startup_state));
        Assert.True(Module1.fm && Module1.fs);
        Assert.Equal(AppDomain.CurrentDomain.IsDefaultAppDomain(), Module1.isDefaultDomain);
        // The test reads these fields as addresses, so the spans are counted in pointer sizes.
        Assert.Equal(3 * sizeof(void*), (byte*)Module1.fz - (byte*)Module1.ga);
        Assert.Equal(sizeof(void*), (byte*)Module1.__onexitend_app_domain - (byte*)Module1.__onexitbegin_app_domain);
    }

    [Fact]
    public void DomainUnloadRunsBothExitListsOnce()
    {
        // Whether the domain is unloaded only or DomainUnload is also called twice first, each
        // list runs once, the app domain list before the process list.
        Assert.Equal(new[] { "app domain", "process" }, RunInDomain(CallDomainUnloadTwice));
        Assert.Equal(new[] { "app domain", "process" }, RunInDomain(MarkExits));
    }

    private static string[] RunInDomain(CrossAppDomainDelegate work)
    {
        string log = Path.GetTempFileName();
        // The new domain shares this one's setup so it can load the test assembly; the log path
        // goes in as domain data.
        AppDomain domain = AppDomain.CreateDomain("unload", null, AppDomain.CurrentDomain.SetupInformation);
        domain.SetData("log", log);
        domain.DoCallBack(work);
        AppDomain.Unload(domain);
        string[] lines = File.ReadAllLines(log);
        File.Delete(log);
        return lines;
    }

    /// <summary>Mono runs a module initializer once a process, not once an app domain, so the new
    /// domain starts the module as the initializer does.</summary>
    private static void MarkExits()
    {
        Module1.LoadModule();
        // Each list gets a static method as its exit function.
        Module1._atexit_m(&MarkProcessExit);
        Module1._atexit_m_appdomain(&MarkAppDomainExit);
    }

    private static void CallDomainUnloadTwice()
    {
        MarkExits();
        Module1.DomainUnload(null, EventArgs.Empty);
        Module1.DomainUnload(null, EventArgs.Empty);
    }

    private static void MarkProcessExit() => Mark("process");

    private static void MarkAppDomainExit() => Mark("app domain");

    /// <summary>
    /// Reads the log path from the current domain's data, so it works inside the unloaded domain.
    /// </summary>
    private static void Mark(string list) => File.AppendAllText((string)AppDomain.CurrentDomain.GetData("log"), list + Environment.NewLine);
}
