/*
 * Shared test scaffolding: a base class runs each test in a fresh temporary directory and builds
 * coupled PST-to-PST migrators, and a callback records every engine call as a string. The base
 * constructor makes the directory the process's working directory, so relative paths in tests
 * resolve there; Dispose restores the earlier directory and deletes the temporary one.
 * RecordingCallback registers itself with its own caller when built, so a test hands that caller
 * to the engine. Its Finished event is set by the finish call, and WaitFinished blocks on it for
 * up to 60 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using belnerix.ectools.migrator.ui;
using Xunit;

// Every test runs in a working directory of its own, and the working directory is the process's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MigratorTests
{
    public abstract class InTemporaryDirectory : IDisposable
    {
        /// <summary>
        /// Error codes the engine returns, as signed ints; unchecked is needed because these hex
        /// literals are above int.MaxValue.
        /// </summary>
        public const int MAPI_E_BUSY = unchecked((int)0x8004010B);
        public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        public const int MAPI_E_LOGON_FAILED = unchecked((int)0x80040111);
        public const int MAPI_E_NETWORK_ERROR = unchecked((int)0x80040115);
        public const int MAPI_E_INVALID_PARAMETER = unchecked((int)0x80070057);

        /// <summary>
        /// The field initializer runs before the constructor changes directory, so this holds the
        /// directory to go back to.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so each test instance gets its own
        /// directory name.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "migrator-" + Guid.NewGuid().ToString("N"));

        protected InTemporaryDirectory()
        {
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
        }

        public void Dispose()
        {
            // The previous directory is restored first, so the temporary one is no longer current
            // when it is deleted with its contents.
            Environment.CurrentDirectory = previous;
            Directory.Delete(Dir, true);
        }

        /// <summary>A PST source and destination over two folders, coupled automatically.</summary>
        protected static ECMigrator PstToPst(string source, string destination, params string[] mailboxes)
        {
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(destination);
            // Each mailbox name becomes an empty file such as "bob.pst" in the source folder.
            foreach (string mailbox in mailboxes)
                File.WriteAllText(Path.Combine(source, mailbox + ".pst"), "");
            ECMigrator migrator = new ECMigrator();
            migrator.changeConfigurationSetting("datasource_type", "PST");
            migrator.changeConfigurationSetting("destination_type", "PST");
            migrator.changeConfigurationSetting("pst_source_path", source);
            migrator.changeConfigurationSetting("pst_destination_path", destination);
            migrator.changeConfigurationSetting("coupling_type", "PST");
            // Coupling must follow the configuration settings; 0 means it succeeded.
            Assert.Equal(0, migrator.initDataMigratorCouple());
            return migrator;
        }
    }

    /// <summary>
    /// Records every call the engine makes, as the wizard's Progress page receives them, through the
    /// caller it holds.
    /// </summary>
    public class RecordingCallback : ECMigratorCallback
    {
        public readonly ECMigratorCaller Caller = new ECMigratorCaller();
        public readonly List<string> Calls = new List<string>();
        public readonly ManualResetEventSlim Finished = new ManualResetEventSlim();
        /// <summary>
        /// Defaults to doing nothing; tests replace it to act from inside the engine's progress
        /// call, such as stopping or blocking the run.
        /// </summary>
        public Action<int> OnProgress = delegate { };

        public RecordingCallback()
        {
            Caller.setCallback(this);
        }

        private void Record(string call)
        {
            // Calls are locked because the engine may call back from a thread other than the
            // test's.
            lock (Calls) Calls.Add(call);
        }

        public override void progress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser)
        {
            // For example, progress(1, 2, "alice", "alice") records "progress 1/2 alice alice",
            // and a call with empty names records "progress 3/2  ".
            Record("progress " + currentMailbox + "/" + numOfMailboxes + " " + storeName + " " + targetUser);
            OnProgress(currentMailbox);
        }

        public override void logging(string buffer)
        {
            Record("logging " + buffer);
        }

        public override void folderMigrationProgress(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated)
        {
            Record("folder " + currentlyMigrated + "/" + numberOfFoldersToMigrate + " " + szNameOfFolderBeingMigrated);
        }

        public override void messageMigrationProgress(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated)
        {
            Record("message " + currentlyMigrated + "/" + numberOfMessagesToMigrate + " " + szNameOfMessageBeingMigrated);
        }

        public override void migrationFinnished(string szMessage)
        {
            Record("finished " + szMessage);
            // The finish is recorded before the event is set, so Calls already holds it when
            // WaitFinished returns.
            Finished.Set();
        }

        public void WaitFinished()
        {
            // The timeout turns a run that never finishes into a failed assertion instead of a
            // hang.
            Assert.True(Finished.Wait(TimeSpan.FromSeconds(60)), "the run did not finish");
        }
    }
}
