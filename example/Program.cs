/*
 * Sends a report built from the first two arguments, prints the callback's outcome and exits with
 * the send result.
 */
using System;
using FeedBackReport;

class Program
{
    static int Main(string[] args)
    {
        var info = new ReportInfo { ReportEmail = args[0], ReportProblem = args[1] };
        return InfoReportDll.SendReport(info, (sent, error) =>
            Console.WriteLine(sent ? "Report sent." : "Report not sent."));
    }
}
