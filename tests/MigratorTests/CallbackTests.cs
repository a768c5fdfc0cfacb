using System;
using System.IO;
using belnerix.ectools.migrator.ui;
using Xunit;

namespace MigratorTests
{
    public class CallbackTests : InTemporaryDirectory
    {
        /// <summary>A subclass whose override also runs the base method, and that leaves logging alone.</summary>
        private class CallingBase : ECMigratorCallback
        {
            public int Progressed;
            public string Message;

            public override void progress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser)
            {
                Progressed++;
                // Progressed ending at 1 shows the base progress does not dispatch back into this
                // override; if it did, this call would recurse.
                base.progress(currentMailbox, numOfMailboxes, storeName, targetUser);
            }

            public override void migrationFinnished(string szMessage)
            {
                Message = szMessage;
            }
        }

        [Fact]
        public void TheCallerForwardsEachCallToTheCallbackItHolds()
        {
            RecordingCallback callback = new RecordingCallback();
            using (ECMigratorCaller caller = new ECMigratorCaller())
            {
                // A new caller holds no callback until setCallback is called.
                Assert.Null(caller.GetCallback());
                caller.setCallback(callback);
                caller.callProgress(1, 2, "store", "user");
                caller.callLogging("line");
                caller.callFolderMigrationProgress(3, 1, "Inbox");
                caller.callMessageMigrationProgress(5, 4, "subject");
                caller.callMigrationFinnished("done");
                // The callback handed back by GetCallback reaches the recording callback too, so
                // this is recorded as the sixth call.
                caller.GetCallback().progress(2, 2, "other", "user2");
                Assert.Equal(new[] { "progress 1/2 store user", "logging line", "folder 1/3 Inbox",
                    "message 4/5 subject", "finished done", "progress 2/2 other user2" }, callback.Calls);

                caller.resetCallback();
                Assert.Null(caller.GetCallback());
                caller.callLogging("dropped");
                caller.setCallback(callback);
                caller.delCallback();
                Assert.Null(caller.GetCallback());
                caller.callLogging("dropped");
                // After resetCallback and after delCallback, calls are dropped silently, so the
                // count stays at six.
                Assert.Equal(6, callback.Calls.Count);
            }
            // Keeps the callback reachable until after the caller's Dispose has run.
            GC.KeepAlive(callback);
        }

        [Fact]
        public void BaseCallsRunTheNativeBaseWithoutComingBack()
        {
            CallingBase callback = new CallingBase();
            using (ECMigratorCaller caller = new ECMigratorCaller())
            {
                caller.setCallback(callback);
                caller.callProgress(1, 1, "store", "user");
                // CallingBase does not override logging, so this goes to the base method; the test
                // only needs it not to throw.
                caller.callLogging("not overridden");
                caller.callMigrationFinnished("done");
                Assert.Equal(1, callback.Progressed);
                Assert.Equal("done", callback.Message);
            }
            using (ECMigratorCallback plain = new ECMigratorCallback())
                plain.progress(1, 1, "store", "user");
            GC.KeepAlive(callback);
        }

        [Fact]
        public void NativeErrorsAreRethrownAsManagedExceptions()
        {
            RecordingCallback callback = new RecordingCallback();
            using (ECMigrator migrator = new ECMigrator())
            using (ECMigratorCaller caller = new ECMigratorCaller())
            {
                caller.setCallback(callback);
                // Null arguments fail with ArgumentNullException before anything reaches the
                // callback, which the empty Calls below confirms.
                Assert.Throws<ArgumentNullException>(() => migrator.setLogFile(null, "migrator.log"));
                Assert.Throws<ArgumentNullException>(() => migrator.SetHTMLReportFileName(null));
                Assert.Throws<ArgumentNullException>(() => caller.callProgress(1, 1, null, "user"));
                Assert.Throws<ArgumentNullException>(() => caller.GetCallback().logging(null));
                Assert.Empty(callback.Calls);

                Assert.Throws<ApplicationException>(() => migrator.setLogFile(Path.Combine(Dir, "missing"), "migrator.log"));
                // Nothing stays pending once an exception has been thrown.
                migrator.setLogFile(Dir, "migrator.log");
                caller.callLogging("line");
                Assert.Equal(new[] { "logging line" }, callback.Calls);
            }
            GC.KeepAlive(callback);
        }
    }
}
