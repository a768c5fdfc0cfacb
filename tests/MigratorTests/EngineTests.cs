using System;
using System.IO;
using belnerix.ectools.migrator.ui;
using Xunit;

namespace MigratorTests
{
    public class EngineTests : InTemporaryDirectory
    {
        [Fact]
        public void SettingsAreChangedSavedToConfigAndReadByANewEngine()
        {
            // Relative paths resolve in the test's own directory, and a new engine reads
            // config.cfg when it is constructed.
            File.WriteAllText("config.cfg", "datasource_type = Exchange\n");
            using (ECMigrator migrator = new ECMigrator())
            {
                Assert.Equal("Exchange", migrator.getConfigurationSetting("datasource_type"));
                // A setting absent from the file reads as an empty string, not null.
                Assert.Equal("", migrator.getConfigurationSetting("exchange_source_host"));

                // Changes without the flag, or with false, stay in memory: the file check below
                // still finds no coupling_type.
                Assert.Equal(0, migrator.changeConfigurationSetting("coupling_type", "CSV"));
                Assert.Equal(0, migrator.changeConfigurationSetting("destination_type", "Belnerix", false));
                Assert.DoesNotContain("coupling_type", File.ReadAllText("config.cfg"));
                // Saving with true also writes the earlier unsaved changes, so coupling_type = CSV
                // shows up in the file.
                Assert.Equal(0, migrator.changeConfigurationSetting("exchange_source_host", "mail.local", true));
                Assert.Contains("coupling_type = CSV", File.ReadAllText("config.cfg"));

                File.AppendAllText("config.cfg", "pst_source_path = later\n");
                // initialize reads config.cfg again, so the line appended above becomes visible.
                Assert.Equal(0, migrator.initialize());
                Assert.Equal("later", migrator.getConfigurationSetting("pst_source_path"));
                Assert.Equal(0, migrator.changeConfigurationSetting("belnerix_destination_host", "server"));
                // The second engine below must see values saved before and after initialize,
                // including destination_type, which was changed without the flag.
                Assert.Equal(0, migrator.writeConfigurationSettingsToFile());
            }
            using (ECMigrator migrator = new ECMigrator())
            {
                Assert.Equal("mail.local", migrator.getConfigurationSetting("exchange_source_host"));
                Assert.Equal("Belnerix", migrator.getConfigurationSetting("destination_type"));
                Assert.Equal("server", migrator.getConfigurationSetting("belnerix_destination_host"));
            }

            // The shared engine outlives the wrappers handed out for it.
            ECIMigratorInterface shared = ECIMigratorInterface.CreateMigrator();
            shared.changeConfigurationSetting("shared_setting", "kept");
            shared.Dispose();
            Assert.Equal("kept", ECIMigratorInterface.CreateMigrator().getConfigurationSetting("shared_setting"));
        }

        [Fact]
        public void ReturnedStringsComeBackWhole()
        {
            // 100000 'x' characters, a space and two non-ASCII characters, 100003 characters in
            // all.
            string value = new string('x', 100000) + " \u00e9\u4e2d";
            using (ECMigrator migrator = new ECMigrator())
            {
                migrator.changeConfigurationSetting("long", value);
                // Reading 100 times checks that every call returns the full value, not only the
                // first.
                for (int i = 0; i < 100; i++)
                    Assert.Equal(value, migrator.getConfigurationSetting("long"));
            }
        }

        [Fact]
        public void SourcesAndDestinationsConnect()
        {
            using (ECMigrator migrator = new ECMigrator())
            {
                migrator.changeConfigurationSetting("datasource_type", "Exchange");
                migrator.changeConfigurationSetting("exchange_source_host", "exchange.local");
                migrator.changeConfigurationSetting("exchange_source_admin_user", "admin");
                migrator.changeConfigurationSetting("exchange_source_admin_password", "secret");
                Assert.Equal(0, migrator.initDataSource());

                migrator.changeConfigurationSetting("destination_type", "Belnerix");
                migrator.changeConfigurationSetting("belnerix_destination_host", "belnerix.local");
                migrator.changeConfigurationSetting("belnerix_destination_admin_user", "admin");
                migrator.changeConfigurationSetting("belnerix_destination_admin_password", "secret");
                migrator.changeConfigurationSetting("belnerix_destination_use_ssl", "True");
                Assert.Equal(0, migrator.initDataDestination());

                migrator.changeConfigurationSetting("destination_type", "PST");
                // An empty PST destination path is accepted, unlike a directory that does not
                // exist.
                migrator.changeConfigurationSetting("pst_destination_path", "");
                Assert.Equal(0, migrator.initDataDestination());
            }
        }

        [Fact]
        public void ConnectFailuresGiveTheCodesThePagesMark()
        {
            using (ECMigrator migrator = new ECMigrator())
            {
                migrator.changeConfigurationSetting("datasource_type", "Exchange");
                migrator.changeConfigurationSetting("exchange_source_admin_user", "admin");
                migrator.changeConfigurationSetting("exchange_source_admin_password", "secret");
                // Without a host and without a profile, the Exchange source fails with a network
                // error.
                Assert.Equal(MAPI_E_NETWORK_ERROR, migrator.initDataSource());
                migrator.changeConfigurationSetting("exchange_source_profile", "Outlook");
                // A profile alone is enough; the host is still unset.
                Assert.Equal(0, migrator.initDataSource());

                migrator.changeConfigurationSetting("datasource_type", "Belnerix");
                migrator.changeConfigurationSetting("belnerix_source_host", "belnerix.local");
                migrator.changeConfigurationSetting("belnerix_source_admin_user", "");
                // An empty Belnerix admin user fails the logon.
                Assert.Equal(MAPI_E_LOGON_FAILED, migrator.initDataSource());

                migrator.changeConfigurationSetting("destination_type", "PST");
                migrator.changeConfigurationSetting("pst_destination_path", Path.Combine(Dir, "missing"));
                Assert.Equal(MAPI_E_NOT_FOUND, migrator.initDataDestination());

                migrator.changeConfigurationSetting("destination_type", "IMAP");
                // IMAP is not a destination type the engine accepts.
                Assert.Equal(MAPI_E_INVALID_PARAMETER, migrator.initDataDestination());
            }
        }

        [Fact]
        public void CouplesAreBuiltFromACsvFileOrAutomatically()
        {
            using (ECMigrator migrator = new ECMigrator())
            {
                // Spaces around the fields are trimmed and the blank line is skipped, so there are
                // two couples, numbered 1/2 and 2/2.
                File.WriteAllText("users.csv", "alice@old; alice\n\n bob@old ;bob\n");
                migrator.changeConfigurationSetting("coupling_type", "CSV");
                migrator.changeConfigurationSetting("coupling_csv_file_path", "users.csv");
                migrator.changeConfigurationSetting("coupling_csv_delimeter", ";");
                Assert.Equal(0, migrator.initDataMigratorCouple());
                RecordingCallback callback = new RecordingCallback();
                // startMigration returns at once and the run reports through the callback, so the
                // test waits for the finish call.
                Assert.Equal(0, migrator.startMigration(callback.Caller));
                callback.WaitFinished();
                Assert.Contains("progress 1/2 alice@old alice", callback.Calls);
                Assert.Contains("progress 2/2 bob@old bob", callback.Calls);

                // A server source couples its administrator, or its profile, with the same name.
                migrator.changeConfigurationSetting("datasource_type", "Exchange");
                migrator.changeConfigurationSetting("exchange_source_admin_user", "administrator");
                migrator.changeConfigurationSetting("coupling_type", "Exchange");
                Assert.Equal(0, migrator.initDataMigratorCouple());
                migrator.changeConfigurationSetting("datasource_type", "Belnerix");
                // With the source switched to Belnerix and none of its settings given, coupling
                // finds nothing.
                Assert.Equal(MAPI_E_NOT_FOUND, migrator.initDataMigratorCouple());
            }
        }

        [Fact]
        public void CouplingFailures()
        {
            using (ECMigrator migrator = new ECMigrator())
            {
                migrator.changeConfigurationSetting("coupling_type", "CSV");
                migrator.changeConfigurationSetting("coupling_csv_file_path", "missing.csv");
                Assert.Equal(MAPI_E_NOT_FOUND, migrator.initDataMigratorCouple());
                // A start after a failed coupling is refused with a nonzero result.
                Assert.NotEqual(0, migrator.startMigration());

                // An empty delimiter is a comma.
                File.WriteAllText("users.csv", "alice@old,alice\n");
                migrator.changeConfigurationSetting("coupling_csv_file_path", "users.csv");
                migrator.changeConfigurationSetting("coupling_csv_delimeter", "");
                Assert.Equal(0, migrator.initDataMigratorCouple());
                File.WriteAllText("users.csv", "alice@old,alice\nbob@old\n");
                // One line with a single field fails the whole file, even after a valid line.
                Assert.Equal(MAPI_E_INVALID_PARAMETER, migrator.initDataMigratorCouple());
                File.WriteAllText("users.csv", "\n");
                // A file with nothing but blank lines gives the same code as a missing file.
                Assert.Equal(MAPI_E_NOT_FOUND, migrator.initDataMigratorCouple());
            }
        }

        [Fact]
        public void DateFilterTakesADateOrNothing()
        {
            using (ECMigrator migrator = new ECMigrator())
            {
                // The filter takes yyyy-MM-dd only; 29 February is accepted in a leap year.
                Assert.Equal(0, migrator.setDateTimeFilter("2020-02-29"));
                // An empty string clears the filter.
                Assert.Equal(0, migrator.setDateTimeFilter(""));
                Assert.Equal(MAPI_E_INVALID_PARAMETER, migrator.setDateTimeFilter("2020-13-01"));
                Assert.Equal(MAPI_E_INVALID_PARAMETER, migrator.setDateTimeFilter("29.02.2020"));
                // A time part is rejected as well.
                Assert.Equal(MAPI_E_INVALID_PARAMETER, migrator.setDateTimeFilter("2020-02-29T10:00"));
            }
        }
    }
}
