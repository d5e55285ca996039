using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using CALMENO.Win32;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// The file browser's rules that run without a login: hint paths, name checks, sizes and
    /// extensions, and the refusal of every file operation without an impersonated user.
    /// </summary>
    public class FSOpsTests
    {
        private static FSOps WithRootHints()
        {
            // As the login page builds it: the root hints compared case-insensitively.
            FSOps fs = new FSOps(true, true);
            fs.SetRootHints(new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                { FSOps.GetHomeFolderRootHint(), @"\\fs\home\ann" },
                { FSOps.GetCollabRootHint("Staff"), @"\\fs\groups\staff" },
                { FSOps.GetAuxRootHint("srv2"), @"\\srv2\aux" },
                { FSOps.GetStorageMappingRootHint("Projects"), @"\\fs\projects" },
            });
            return fs;
        }

        [Theory]
        [InlineData(@"[Home]", @"\\fs\home\ann")]
        [InlineData(@"[home]\Docs\a.txt", @"\\fs\home\ann\Docs\a.txt")]
        [InlineData(@"[Group:Staff]\x/y.txt", @"\\fs\groups\staff\x\y.txt")]
        [InlineData(@"[Auxiliary:srv2]\b", @"\\srv2\aux\b")]
        [InlineData(@"[SM-Group:Projects]\p..q", @"\\fs\projects\p..q")]
        public void GetRealPathFromHintPath_ReplacesTheRootHintWithItsFolder(string hintPath, string realPath)
        {
            Assert.Equal(realPath, WithRootHints().GetRealPathFromHintPath(hintPath));
        }

        [Theory]
        [InlineData(@"[Profile]\x", "is invalid")]
        [InlineData(@"\\fs\home\ann\x", "is invalid")]
        [InlineData(@"[Home]\..\bob", "is not allowed")]
        [InlineData(@"[Home]\Docs\..", "is not allowed")]
        [InlineData(@"[Home]\Docs/../../bob", "is not allowed")]
        public void GetRealPathFromHintPath_RefusesUnknownRootsAndParentSteps(string hintPath, string message)
        {
            Exception e = Assert.ThrowsAny<Exception>(() => WithRootHints().GetRealPathFromHintPath(hintPath));
            Assert.Contains(message, e.Message);
        }

        [Fact]
        public void GetRealPathFromHintPath_WithoutRootHints_IsThePathItself()
        {
            Assert.Equal(@"[Home]\..\x", new FSOps().GetRealPathFromHintPath(@"[Home]\..\x"));
        }

        [Theory]
        [InlineData("a/b")]
        [InlineData(@"a\b")]
        [InlineData("c:x")]
        [InlineData("what?")]
        [InlineData("*.txt")]
        [InlineData("say \"hi\"")]
        [InlineData("<a>")]
        [InlineData("a|b")]
        [InlineData("CON")]
        [InlineData("lpt1")]
        [InlineData("Nul")]
        public void VerifyPathName_RefusesSeparatorsWildcardsAndDeviceNames(string name)
        {
            Assert.Throws<ArgumentException>(() => new FSOps().VerifyPathName(name));
        }

        [Fact]
        public void VerifyPathName_AcceptsOrdinaryNames_AndDeviceNamesOnlyAsWholeNames()
        {
            FSOps fs = new FSOps();
            fs.VerifyPathName("Report 2024 (final).docx");
            fs.VerifyPathName("CONSOLE");
            fs.VerifyPathName("con.txt");
        }

        [Theory]
        [InlineData(@"\\server\share\folder", true)]
        [InlineData(@"C:\folder", false)]
        [InlineData(@"folder\sub", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsPathUNC_IsTrueOnlyForServerShares(string path, bool unc)
        {
            Assert.Equal(unc, FSOps.IsPathUNC(path));
        }

        [Theory]
        [InlineData(1023UL, "1023 bytes")]
        [InlineData(1024UL, "1 KB")]
        [InlineData(1536UL, "1.5 KB")]
        [InlineData(1048576UL, "1 MB")]
        [InlineData(1342177280UL, "1.25 GB")]
        [InlineData(1099511627776UL, "1 TB")]
        [InlineData(1125899906842624UL, "1024 TB")]
        public void GetByteSizeString_StepsBy1024WithUpToTwoDecimals(ulong size, string text)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(text, FSOps.GetByteSizeString(size));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExtensionClasses_MatchBareExtensionsIgnoringCase()
        {
            // The file grid picks the audio, movie or image icon from these.
            FSOps fs = new FSOps();
            Assert.True(fs.IsImageExtension("JPG"));
            Assert.True(fs.IsImageExtension("png"));
            Assert.False(fs.IsImageExtension(".png"));
            Assert.True(fs.IsAudioExtension("Mp3"));
            Assert.True(fs.IsAudioExtension("mp4"));
            Assert.False(fs.IsVideoExtension("mp4"));
            Assert.True(fs.IsVideoExtension("MOV"));
            Assert.False(fs.IsImageExtension("txt") || fs.IsAudioExtension("txt") || fs.IsVideoExtension("txt"));
        }

        [Fact]
        public void CreateFolderAndClearPathCacheWithoutThePathCache_AndGetFileInfo_GiveTheFolderAndTheFilesOwnHintPath()
        {
            string dir = Path.Combine(Path.GetTempPath(), "aurora-fsops-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "abc");
            // A user in the middle of an impersonation, as after BeginImpersonation, which needs
            // Windows' logon.
            UserImpersonation user = (UserImpersonation)FormatterServices.GetUninitializedObject(typeof(UserImpersonation));
            typeof(UserImpersonation).GetField("_impersonatedUser", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(user, FormatterServices.GetUninitializedObject(typeof(WindowsImpersonationContext)));
            try
            {
                FSOps fs = new FSOps(false);
                fs.CreateFolder(user, Path.Combine(dir, "new"));
                Assert.True(Directory.Exists(Path.Combine(dir, "new")));
                fs.ClearPathCache(null);
                fs.ClearPathCache(dir);

                Assert.Equal(file, fs.GetFileInfo(user, file).Path);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EveryOperation_RefusesToRunWithoutAnImpersonatedUser()
        {
            string dir = Path.Combine(Path.GetTempPath(), "aurora-fsops-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "a");
            string other = Path.Combine(dir, "b.txt");
            string folder = Path.Combine(dir, "sub");
            try
            {
                // A user whose logon was never impersonated (built without LogonUserW).
                UserImpersonation notImpersonating = (UserImpersonation)FormatterServices.GetUninitializedObject(typeof(UserImpersonation));
                foreach (UserImpersonation user in new[] { null, notImpersonating })
                {
                    FSOps fs = new FSOps(false);
                    List<Action> operations = new List<Action>
                    {
                        () => fs.GetFolders(user, dir),
                        () => fs.CreateFolder(user, folder),
                        () => fs.RenameFolder(user, dir, "renamed"),
                        () => fs.DeleteFolder(user, dir),
                        () => fs.RenameFile(user, file, "c.txt"),
                        () => fs.CopyFile(user, file, other),
                        () => fs.MoveFile(user, file, other),
                        () => fs.DeleteFile(user, file),
                        () => fs.GetFileInfo(user, file),
                        () => fs.GetFiles(user, dir),
                        () => fs.GetFileDownloadTicket(user, new[] { file }),
                        () => FSOps.ProvisionUploadTempDirectory(user, folder, "IIS APPPOOL\\Aurora"),
                    };
                    foreach (Action operation in operations)
                    {
                        ArgumentException e = Assert.Throws<ArgumentException>(operation);
                        Assert.Equal("No user account has been impersonated.", e.Message);
                    }
                }

                Assert.Equal(new[] { file }, Directory.GetFileSystemEntries(dir));
                Assert.Equal("a", File.ReadAllText(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
