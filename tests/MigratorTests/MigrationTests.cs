/*
 * End-to-end tests of PST-to-PST runs, each in its own temporary directory. They check the exact
 * sequence of callback strings and the PST files, log and HTML report a run writes. They also show
 * that a run works with a caller passed in, one set with setCaller, or none. Stopping from the
 * first progress call skips the later mailboxes, and a second start during a run returns
 * MAPI_E_BUSY. startMigration returns before the run ends, so each test waits on the callback's
 * finish signal or polls the report file.
 */
using System;
using System.IO;
using System.Threading;
using belnerix.ectools.migrator.ui;
using Xunit;

namespace MigratorTests
{
    public class MigrationTests : InTemporaryDirectory
    {
        [Fact]
        public void ARunReportsEachMailboxLogsAndWritesTheReport()
        {
            using (ECMigrator migrator = PstToPst("in", "out", "bob", "alice"))
            {
                RecordingCallback callback = new RecordingCallback();
                // The filter date is later expected in the report text.
                Assert.Equal(0, migrator.setDateTimeFilter("2021-06-01"));
                // The log is written into Dir, which is the working directory, so it is read back
                // below as plain "migrator.log".
                migrator.setLogFile(Dir, "migrator.log");
                migrator.SetHTMLReportFileName(Path.Combine(Dir, "report.htm"));

                Assert.Equal(0, migrator.startMigration(callback.Caller));
                callback.WaitFinished();

                // Mailboxes come out in name order (alice before bob, though given bob first),
                // each with one Inbox folder and one message. A last progress call has a count one
                // past the total and empty names, and the finish message is empty.
                Assert.Equal(new[] {
                    "progress 1/2 alice alice", "folder 1/1 Inbox", "message 1/1 alice", "logging Migrated mailbox alice to alice",
                    "progress 2/2 bob bob", "folder 1/1 Inbox", "message 1/1 bob", "logging Migrated mailbox bob to bob",
                    "progress 3/2  ", "finished " }, callback.Calls);
                Assert.True(File.Exists(Path.Combine("out", "alice.pst")));
                Assert.True(File.Exists(Path.Combine("out", "bob.pst")));
                // The log file holds exactly the text of the logging calls, one per line.
                Assert.Equal(new[] { "Migrated mailbox alice to alice", "Migrated mailbox bob to bob" }, File.ReadAllLines("migrator.log"));
                string report = File.ReadAllText("report.htm");
                Assert.Contains("2021-06-01", report);
                Assert.Contains("<td>alice</td><td>alice</td><td>yes</td>", report);
                Assert.Contains("<td>bob</td><td>bob</td><td>yes</td>", report);
            }
        }

        [Fact]
        public void ARunGoesThroughTheCallerSetOnTheEngineOrWithoutOne()
        {
            using (ECMigrator migrator = PstToPst("in", "out", "carol"))
            {
                RecordingCallback callback = new RecordingCallback();
                migrator.setCaller(callback.Caller);
                // With no argument, the run uses the caller set on the engine above.
                Assert.Equal(0, migrator.startMigration());
                callback.WaitFinished();
                Assert.Contains("progress 1/1 carol carol", callback.Calls);

                // Without a caller there are no callbacks to wait on, so the run's end is found by
                // polling the report.
                migrator.setCaller(null);
                migrator.SetHTMLReportFileName(Path.Combine(Dir, "report.htm"));
                int started = MAPI_E_BUSY;
                // Retries every 50 ms, up to 600 times (about 30 seconds), while the engine still
                // answers MAPI_E_BUSY just after the previous run's finish call.
                for (int i = 0; i < 600 && started == MAPI_E_BUSY; i++, Thread.Sleep(50))
                    started = migrator.startMigration(null);
                Assert.Equal(0, started);
                // Waits for the closing tag so a partly written report is not read.
                for (int i = 0; i < 600 && !(File.Exists("report.htm") && File.ReadAllText("report.htm").Contains("</html>")); i++)
                    Thread.Sleep(50);
                Assert.Contains("<td>carol</td><td>carol</td><td>yes</td>", File.ReadAllText("report.htm"));
            }
        }

        [Fact]
        public void AStopFromTheFirstProgressCallEndsTheRunBeforeTheNextMailbox()
        {
            using (ECMigrator migrator = PstToPst("in", "out", "a", "b", "c"))
            {
                RecordingCallback callback = new RecordingCallback();
                // The stop is requested from inside the first progress call, before any mailbox is
                // migrated.
                callback.OnProgress = mailbox => migrator.stopMigration(false);
                migrator.SetHTMLReportFileName("report.htm");

                Assert.Equal(0, migrator.startMigration(callback.Caller));
                callback.WaitFinished();

                // Only one progress line appears, so not even the final past-the-end progress call
                // is made.
                Assert.Single(callback.Calls, call => call.StartsWith("progress"));
                string finished = callback.Calls[callback.Calls.Count - 1];
                Assert.StartsWith("finished ", finished);
                // A stopped run finishes with a non-empty message, unlike the empty message of a
                // complete run.
                Assert.NotEqual("finished ", finished);
                Assert.False(File.Exists(Path.Combine("out", "b.pst")));
                string report = File.ReadAllText("report.htm");
                Assert.Contains("<td>a</td><td>a</td><td>yes</td>", report);
                // Mailboxes the run never reached still appear in the report, marked "no".
                Assert.Contains("<td>b</td><td>b</td><td>no</td>", report);
                Assert.Contains("<td>c</td><td>c</td><td>no</td>", report);
            }
        }

        [Fact]
        public void ASecondStartWhileARunIsGoingIsRefused()
        {
            using (ECMigrator migrator = PstToPst("in", "out", "a"))
            using (ManualResetEventSlim release = new ManualResetEventSlim())
            {
                RecordingCallback callback = new RecordingCallback();
                // Blocking inside the progress call keeps the run going, so the second start below
                // comes while it is still under way.
                callback.OnProgress = mailbox => release.Wait(TimeSpan.FromSeconds(60));

                Assert.Equal(0, migrator.startMigration(callback.Caller));
                Assert.Equal(MAPI_E_BUSY, migrator.startMigration(callback.Caller));
                // The run is released and awaited so it ends before the migrator and the event are
                // disposed.
                release.Set();
                callback.WaitFinished();
            }
        }
    }
}
