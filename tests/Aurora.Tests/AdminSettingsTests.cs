using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// The files behind the admin page: the storage mappings file and an incomplete settings file.
    /// </summary>
    public sealed class AdminSettingsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "aurora-admin-" + Guid.NewGuid().ToString("N"));

        public AdminSettingsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StorageMappings_SaveAndLoad_RoundTripsEveryMappingByAliasIgnoringCase()
        {
            string path = Path.Combine(dir, "StorageMappings.xml");
            Dictionary<string, AuroraStorageMapping> saved = new Dictionary<string, AuroraStorageMapping>
            {
                { "Projects", new AuroraStorageMapping("Projects", @"CORP\Project Team", @"\\fs\projects") },
                { "Sales & Co", new AuroraStorageMapping("Sales & Co", @"CORP\Sales", @"\\fs2\sales <2024>") },
            };

            AuroraStorageMapping.SaveToFile(path, saved);
            Dictionary<string, AuroraStorageMapping> loaded = AuroraStorageMapping.LoadFromFile(path);

            Assert.Equal(2, loaded.Count);
            foreach (AuroraStorageMapping mapping in saved.Values)
            {
                AuroraStorageMapping back = loaded[mapping.Alias.ToUpperInvariant()];
                Assert.Equal(new[] { mapping.Alias, mapping.Account, mapping.Path }, new[] { back.Alias, back.Account, back.Path });
            }
        }

        [Fact]
        public void StorageMappings_Load_SkipsAnEntryLackingAnAttribute_AndWrapsAFileWithoutMappings()
        {
            string path = Path.Combine(dir, "StorageMappings.xml");
            File.WriteAllText(path,
                "<Aurora><Mappings>" +
                "<StorageMapping Alias=\"NoAccount\" Path=\"\\\\fs\\a\" />" +
                "<StorageMapping Alias=\"Projects\" Acct=\"CORP\\Team\" Path=\"\\\\fs\\projects\" />" +
                "<StorageMapping Acct=\"CORP\\Team\" Path=\"\\\\fs\\b\" />" +
                "</Mappings></Aurora>");

            Dictionary<string, AuroraStorageMapping> loaded = AuroraStorageMapping.LoadFromFile(path);

            Assert.Equal(new[] { "Projects" }, loaded.Keys);
            Assert.Equal(@"CORP\Team", loaded["Projects"].Account);

            File.WriteAllText(path, "<Aurora />");
            Exception e = Assert.ThrowsAny<Exception>(() => AuroraStorageMapping.LoadFromFile(path));
            Assert.StartsWith("Unable to load Aurora storage mappings: ", e.Message);
        }

        [Fact]
        public void AuroraConfig_Load_FailsAtAMissingElement_KeepingWhatCameBeforeIt()
        {
            string path = Path.Combine(dir, "AuroraConfig.xml");
            // EnableFSFAuxStorage is missing: what follows it is not read, though it is there.
            File.WriteAllText(path,
                "<Aurora><AuthorizedGroup> CORP\\Aurora Users </AuthorizedGroup><BlackListGroup>CORP\\Denied</BlackListGroup>" +
                "<EnableFSFCollabStorage>0</EnableFSFCollabStorage>" +
                "<UploadTempPath>D:\\Upload</UploadTempPath><ProxyUser>CORP\\proxy</ProxyUser><ProxySalt /></Aurora>");
            AuroraConfig config = new AuroraConfig { ProxyUser = @"CORP\before", EnableFSFAuxStorage = false };

            Exception e = Assert.ThrowsAny<Exception>(() => config.LoadFromFile(path));

            Assert.StartsWith("Unable to load Aurora configuration: ", e.Message);
            Assert.Equal(@"CORP\Aurora Users", config.AuthorizedUsersGroup);
            Assert.Equal(@"CORP\Denied", config.BlacklistUsersGroup);
            Assert.False(config.EnableFSFCollabStorage);
            Assert.True(config.EnableFSFAuxStorage);
            Assert.Equal("", config.UploadTempPath);
            Assert.Equal("", config.ProxyUser);
            Assert.False(config.IsComplete());

            // Without an Aurora root the load fails with every setting at its default.
            File.WriteAllText(path, "<Settings><AuthorizedGroup>CORP\\Aurora Users</AuthorizedGroup></Settings>");
            Assert.ThrowsAny<Exception>(() => config.LoadFromFile(path));
            Assert.Equal("", config.AuthorizedUsersGroup);
            Assert.False(config.IsComplete());
        }
    }
}
