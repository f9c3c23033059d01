/*
 * Checks SendReport's return code, callback arguments and written text, choosing the outbox
 * through the INFOREPORT_OUTBOX environment variable. Most tests go through Send; the last
 * reflects into a separately loaded copy of the assembly.
 */
using System;
using System.IO;
using FeedBackReport;
using Xunit;

public class SendReportTests
{
    static int Send(string outbox, Action<bool, Exception> callback)
    {
        // This variable is process-wide; xUnit runs one class's tests in sequence, so each send
        // sets it first.
        Environment.SetEnvironmentVariable("INFOREPORT_OUTBOX", outbox);
        var info = new ReportInfo { ReportEmail = "ann@example.org", ReportProblem = "It hangs" };
        return InfoReportDll.SendReport(info, callback);
    }

    [Fact]
    public void ReportLandsInOutbox()
    {
        string outbox = Path.GetTempFileName();
        bool? sent = null;
        Assert.Equal(0, Send(outbox, (ok, error) => sent = ok));
        Assert.True(sent);
        string text = File.ReadAllText(outbox);
        Assert.Contains("From: ann@example.org\nEmail: ann@example.org\nProblem: It hangs\n", text);
    }

    [Fact]
    public void UnwritableOutboxReportsFailure()
    {
        bool? sent = null;
        // The temp folder is a directory, not a writable file, so the callback must receive false.
        Send(Path.GetTempPath(), (ok, error) => sent = ok);
        Assert.False(sent);
    }

    [Fact]
    public void ThrowingCallbackReturnsMinusOne()
    {
        bool called = false;
        Assert.Equal(-1, Send(Path.GetTempFileName(), (ok, error) => { called = true; throw new InvalidOperationException(); }));
        Assert.True(called);
    }

    [Fact]
    public void MissingLibraryReachesCallback()
    {
        string copy = Path.GetTempFileName();
        // The copy is loaded by LoadFile from the temp folder, and its SendReport is expected to
        // pass DllNotFoundException to the callback instead of throwing.
        File.Copy(typeof(ReportInfo).Assembly.Location, copy, true);
        var library = System.Reflection.Assembly.LoadFile(copy);
        Exception error = null;
        library.GetType("FeedBackReport.InfoReportDll").GetMethod("SendReport").Invoke(null, new object[]
            { Activator.CreateInstance(library.GetType("FeedBackReport.ReportInfo")), (Action<bool, Exception>)((ok, e) => error = e) });
        Assert.IsType<DllNotFoundException>(error);
    }
}
