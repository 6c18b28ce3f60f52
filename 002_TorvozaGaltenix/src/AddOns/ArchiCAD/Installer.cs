/*
 * Finds the current user's ArchiCAD instances in the GRAPHISOFT registry key and installs or
 * removes the galteNix add-on for them. Register groups valid instances by bitness and asks
 * GetFrameworkDirectory for each group's regasm folder. It then chains regasm and file copies into
 * one cmd.exe line that runs elevated through runas, and UnRegister chains forced deletes the same
 * way. Both wait for cmd.exe, judge the outcome by its exit code and report it in a message box.
 * SourceFileInfo caches source files with their hashes, which CheckAddOnIsUpToDate compares with
 * the installed copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using Microsoft.Win32;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts;

namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
    public partial class Installer {

        /// <summary>
        /// Registry value under Regpath holding a string array of instance full names whose problem
        /// Register has already raised, so each is raised only while it is absent from that array.
        /// </summary>
        private const string ExceptionReportedRegKey    = @"archicad-problem-reported";
        private const string Regpath = @"HKEY_CURRENT_USER\Software\galteNix";

        /// <summary>
        /// The {0} takes the instance version; version "18" on a 64-bit instance gives
        /// galteNixAddIn18_x64.apx.
        /// </summary>
        private const string OriginalApx32FileName = "galteNixAddIn{0}_x86.apx";
        private const string OriginalApx64FileName = "galteNixAddIn{0}_x64.apx";
        private const string OriginalDllFileName = "galteNixArchiCADAddin.dll";
        private const string OriginalTlbFileName = "galteNixArchiCADAddin.tlb";

        private const string FramworkRegPath = @"Software\Microsoft\.NetFramework";

        public static readonly string[] SupportedVersions = new[] { "16", "17", "18", "19" };
        public static readonly string[] SupportedProducts = new[] { "ArchiCAD-64", "ArchiCAD" };

        private readonly List<ArchiCadInstanceInfo> acInstances;
        private readonly MD5                        encryptionTool;

        /// <summary>
        /// Returns null when the GRAPHISOFT key is missing or has no subkeys, so callers must
        /// null-check the result.
        /// </summary>
        public static Installer GetInstance()
        {
            var acRegItem = Registry.CurrentUser.OpenSubKey(@"Software\GRAPHISOFT");

            if (acRegItem == null || acRegItem.GetSubKeyNames().Length == 0)
                return null;

            return new Installer(acRegItem);
        }

        /// <summary>
        /// Retry calls the method again to look for the process anew, adding one call level per
        /// retry; Cancel returns false.
        /// </summary>
        public static bool EnsureArchiCADNotRunning() {
            if (Process.GetProcessesByName("ArchiCAD").Length == 0)
                return true;

            var res = System.Windows.Forms.MessageBox.Show(
                Language.Language.GetLang("LANG_CLOSE_ARCHICAD_REQUEST"),
                Language.Language.GetLang("LANG_ARCHICAD_IS_RUNNING"),
                System.Windows.Forms.MessageBoxButtons.RetryCancel,
                System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (res == System.Windows.Forms.DialogResult.Retry)
                return EnsureArchiCADNotRunning();
            return false;
        }

        /// <summary>
        /// Only checks that the key exists; unlike GetInstance, it returns true even when the key
        /// has no subkeys.
        /// </summary>
        public static bool IsAnyArchiCadInstalled() {
            RegistryKey gsoftHklmReg = Registry.CurrentUser.OpenSubKey("Software\\GRAPHISOFT");
            if (gsoftHklmReg == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Flattens the subkey names of the ArchiCAD and ArchiCAD-64 product keys into one list;
        /// other products are ignored, and a name found under both products appears twice.
        /// </summary>
        public static List<string> GetInstanceNames() {
            RegistryKey gsoftHklmReg = Registry.CurrentUser.OpenSubKey("Software\\GRAPHISOFT");
            if (gsoftHklmReg == null) {
                return new List<string>();
            }
            List<string> acProducts = gsoftHklmReg.GetSubKeyNames().Where(p => (new[] { "ArchiCAD", "ArchiCAD-64" }).Contains(p)).ToList();
            return acProducts.SelectMany(p => {
                RegistryKey productKey = gsoftHklmReg.OpenSubKey(p);
                if (productKey == null) return new string[] { };
                else return productKey.GetSubKeyNames();
            })
            .ToList();
        }

        /// <summary>
        /// Over an empty instance list All returns true, while AnyAddOnInstalled returns false.
        /// </summary>
        public bool AllAddOnInstalledAndUpToDate() {
            return acInstances.All(instance =>
                instance.IsAddOnInstalled &&
                CheckAddOnIsUpToDate(instance));
        }

        public bool AnyAddOnInstalled() {
            return acInstances.Any(i => i.IsAddOnInstalled);
        }

        /// <summary>
        /// An instance is skipped, with a reason appended to addOnStatus, when its group lacks
        /// regasm.exe, its apx source was not found, or a source library is missing; the rest go
        /// into installedVersions and the command. Returns true only when at least one instance was
        /// added and cmd.exe exited with 0.
        /// </summary>
        public bool Register() {
            string addOnStatus              = string.Empty;
            // With /C, cmd.exe runs the chain and exits, so WaitForExit returns, and a failing
            // step in the && chain gives a nonzero exit code.
            string addOnRegistrationCommand = "/C ";
            string delimiter                = string.Empty;
            List<string> installedVersions  = new List<string>();

            const string dotNetOrInternetExplorer32BitOnly = "/codebase";
            // Invalid instances never reach the command; each bitness group gets its own framework
            // folder.
            foreach (var x64Group in acInstances.Where(x => x.IsValid).GroupBy(i => i.Is64BitPlatform, i => i)) {
                string frameworkDir = GetFrameworkDirectory(x64Group.Key);
                // GetFrameworkDirectory returns "NULL" when it cannot read the root, which makes
                // this check look under a relative folder of that name.
                if (!File.Exists(Path.Combine(frameworkDir, @"regasm.exe"))) {
                    addOnStatus += $"{"\"regasm\" tool"} couldn\'t be found by the following path: {frameworkDir}\n";
                    continue;
                }

                foreach (var archicad in x64Group) {
                    // This check keeps the AddOnFiles[0] access below from failing on an empty
                    // list.
                    if (!archicad.AddOnExists) {
                        addOnStatus += $"Add on for {archicad.FullName} was not found\n";
                        continue;
                    }

                    var originalApxFile = new FileInfo(archicad.AddOnFiles[0].FilePath);
                    var originalDll = Path.Combine(Environment.CurrentDirectory, OriginalDllFileName);
                    var originalTlb = Path.Combine(Environment.CurrentDirectory, OriginalTlbFileName);
                    if (!(originalApxFile.Exists && File.Exists(originalDll) && File.Exists(originalTlb))) {
                        addOnStatus += $"One of the following source libraries does not exist\n:\n\t{originalApxFile.Name}\n\t{OriginalDllFileName}\n\t{OriginalTlbFileName}.";
                        continue;
                    }
                    // The cd lets regasm.exe run by bare name. For one instance with framework
                    // folder F the line reads /C  cd "F" && regasm.exe "dll" /tlb:"tlb" /codebase
                    // && copy "apx source" "instance folder\apx name", and each further instance
                    // appends " &&  cd ...".
                    addOnRegistrationCommand +=             $@"{delimiter} cd ""{frameworkDir}"" && regasm.exe ""{originalDll}"" /tlb:""{originalTlb}"" " + dotNetOrInternetExplorer32BitOnly;
                    delimiter = " && ";

                    foreach (SourceFileInfo file in archicad.AddOnFiles) {
                        addOnRegistrationCommand += $@"{delimiter}copy ""{file.FilePath}"" ""{Path.Combine(archicad.Path, file.FileName)}""";
                        delimiter = " && ";
                    }
                    installedVersions.Add(archicad.FullName);
                }
            }

            // When no valid instance exists, both values are empty and this branch is skipped; the
            // method later shows the failure box with an empty status and returns false.
            if (installedVersions.Count == 0 && !string.IsNullOrEmpty(addOnStatus)) {
                // Installation failed for all instances
                MessageBox.Show(
                    Language.Language.GetLang("LANG_ARCHICAD_ADDON_INSTALLATION_FAILED").ConcatWith("\n", addOnStatus),
                    Language.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            // runas needs UseShellExecute true and starts cmd.exe elevated after a UAC prompt;
            // declining the prompt arrives as the Win32Exception caught below.
            var shellProcess = new ProcessStartInfo {
                FileName = @"cmd.exe",
                UseShellExecute = true,
                Verb = @"runas",
                ErrorDialog = true,
                CreateNoWindow = true,
                WorkingDirectory = Environment.CurrentDirectory,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = addOnRegistrationCommand
            };

            var success = installedVersions.Count > 0;
            try {
                if (success) {
                    var process = Process.Start(shellProcess);
                    process.WaitForExit();

                    if (process.ExitCode != 0) {
                        addOnStatus = $"Exited with code {process.ExitCode}. Installation failed";
                        success = false;
                    }
                }
            } catch (Win32Exception e) {
                // Returning here skips the report of invalid instances below and shows a
                // cancellation notice instead of the failure box.
                if (e.NativeErrorCode == 1223) // Process aborted by user
                {
                    MessageBox.Show(Language.Language.GetLang("LANG_ARCHICAD_ADDON_NOT_INSTALLED"),
                        Language.Language.GetLang("LANG_INSTALLATION_CANCELLED_HEADER"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    return false;
                }
                addOnStatus = e.Message;
                success = false;
            }
            catch (Exception cmdException) {
                addOnStatus = cmdException.ToString();
                success = false;
            }
            // Runs whether or not the install worked: invalid instances that ask to be reported
            // are checked against the names stored in the registry.
            var exceptions = acInstances.Where(x => !x.IsValid && x.Exception.ToBeReported).ToList();
            if (exceptions.Any()) {
                // Registry.GetValue yields the empty default when the value is absent and null
                // when the key is absent; the ?? handles the latter.
                var reportedVersions = (String[])Registry.GetValue(Regpath, ExceptionReportedRegKey, new string[] { }) ?? new string[] { };
                var toBeReported = exceptions.Where(x => !reportedVersions.Contains(x.FullName)).ToList();
                if (toBeReported.Any()) {
                    // Stores this round's names before throwing, then raises one message such as
                    // "A: description\n\nB: description". The exception propagates, so no result
                    // box is shown.
                    Registry.SetValue(Regpath, ExceptionReportedRegKey, toBeReported.Select(x => x.FullName).ToArray());
                    throw new ApplicationException(
                        toBeReported.Select(x => $"{x.FullName}: {x.Exception.Description}").
                        Aggregate((sum, next) => sum + "\n\n" + next));
                }
            }

            if (success) {
                // Reset because the command loop left it at " && ". The lambda updates this
                // captured variable, so names A and B give " - A", ",\n - B" and a final ".".
                delimiter = string.Empty;
                var installedVersionsList = installedVersions.Aggregate(string.Empty,
                    (res, name) => {
                        var item = $@"{delimiter} - {name}";
                        delimiter = ",\n";
                        return res.ConcatWith(item);
                    }).ConcatWith(".");

                MessageBox.Show(
                    Language.Language.GetLang("LANG_ACHICAD_ADDON_INSTALLED_MESSAGE").ConcatWith("\n", installedVersionsList),
                    $"{"galteNix ArchiCAD Add-On"}",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else {
                MessageBox.Show(
                    Language.Language.GetLang("LANG_ARCHICAD_ADDON_INSTALLATION_FAILED").ConcatWith("\n", addOnStatus),
                    Language.Language.GetLang("LANG_ADDON_INSTALLATION_ERROR_HEADER"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            return success;
        }

        /// <summary>
        /// Returns true without starting cmd.exe when there is no valid instance or no add-on file;
        /// invalid instances keep their files.
        /// </summary>
        public bool UnRegister() {

            var validInstances = acInstances.Where(x => x.IsValid).ToList();
            if (!validInstances.Any()) {
                return true;
            }

            // One forced DEL per add-on file, joined with && so deletion stops at the first
            // failure. Without any file there is nothing to delete, as with no valid instances.
            var deleteCommands = validInstances.SelectMany(inst => inst.AddOnFiles.Select(f => Path.Combine(inst.Path, f.FileName)))
                                    .Select(path => $@"DEL /F ""{path}""").ToList();
            if (!deleteCommands.Any()) {
                return true;
            }
            string commandLine = "/C " + string.Join(" && ", deleteCommands);
            var dryRun = new ProcessStartInfo {
                FileName = @"cmd.exe",
                UseShellExecute = true,
                Verb = @"runas",
                ErrorDialog = true,
                CreateNoWindow = true,
                WorkingDirectory = Environment.CurrentDirectory,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = commandLine
            };

            var success = true;
            string errorMessage = string.Empty;
            try {
                var process = Process.Start(dryRun);
                process.WaitForExit();

                if (process.ExitCode != 0) {
                    errorMessage = $@"Unable to uninstall the Add-On. Exited with code {process.ExitCode}.";
                    success = false;
                }
            } catch (Win32Exception e) {
                // Unlike Register, this method shows a declined elevation prompt as a permission
                // error.
                if (e.NativeErrorCode == 1223) { // Process aborted by user
                    MessageBox.Show(
                        Language.Language.GetLang("LANG_PERMISSION_EXCEPTION"),
                        Language.Language.GetLang("LANG_ERROR"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }
                else {
                    errorMessage = e.Message;
                    success = false;
                }
            }
            catch (Exception ex) {
                errorMessage = ex.ToString();
                success = false;
            }

            if (success) {
                var delimiter = string.Empty;
                var uninstalledVersionsList = validInstances.Aggregate(string.Empty,
                    (res, name) => {
                        var item = $@"{delimiter} - {name.FullName}";
                        delimiter = ",\n";
                        return res.ConcatWith(item);
                    }).ConcatWith(".");

                MessageBox.Show(
                    Language.Language.GetLang("LANG_ACHICAD_ADDON_UNINSTALLED_MESSAGE").ConcatWith("\n", uninstalledVersionsList),
                    Language.Language.GetLang("LANG_UNINSTALLATION_COMPLETED"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            else {
                MessageBox.Show(
                    errorMessage,
                    Language.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            return success;
        }

        /// <summary>
        /// Builds the regasm folder from InstallRoot and the running runtime's version: root
        /// C:\Windows\Microsoft.NET\Framework\ and version 4.0.30319 give
        /// C:\Windows\Microsoft.NET\Framework\v4.0.30319\. Returns the literal "NULL" when the key
        /// or root is missing.
        /// </summary>
        private static string GetFrameworkDirectory(bool force64Bit) {
            RegistryKey dotNetFwKey = Registry.LocalMachine.OpenSubKey(FramworkRegPath, false);
            if (dotNetFwKey == null) {
                return "NULL";
            }
            // GetDirectoryName drops the trailing backslash, so appending 64 below gives a sibling
            // folder such as Framework64, not a subfolder.
            string installRoot = Path.GetDirectoryName(dotNetFwKey.GetValue("InstallRoot").ToString());
            if (installRoot == null) {
                return "NULL";
            }
            string frameworkVersionNo = $"v{Environment.Version.Major}.{Environment.Version.Minor}.{Environment.Version.Build}\\";
            // For a 64-bit instance, only a 32-bit process on a 64-bit OS appends 64; other
            // processes keep the root as read.
            if (force64Bit && Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess) {
                installRoot += "64";
            }
            // A 64-bit process needs the 32-bit root for a 32-bit instance.
            else if (!force64Bit && Environment.Is64BitProcess && installRoot.EndsWith("64")) {
                installRoot = installRoot.Substring(0, installRoot.Length - 2);
            }
            return Path.Combine(installRoot, frameworkVersionNo);
        }

        /// <summary>
        /// Hashes each installed file in the instance folder and compares it byte by byte with the
        /// stored source hash, returning false at the first mismatch. A valid instance with no
        /// add-on files passes, since the loop never runs.
        /// </summary>
        private bool CheckAddOnIsUpToDate(ArchiCadInstanceInfo instanceInfo) {
            if (!instanceInfo.IsAddOnInstalled) return false;
            if (!instanceInfo.IsValid) return false;

            foreach (SourceFileInfo file in instanceInfo.AddOnFiles) {
                byte[] hash = encryptionTool.ComputeHash(File.ReadAllBytes(Path.Combine(instanceInfo.Path, file.FileName)));
                for (var i = 0; i < file.HashCode.Length; i++)
                    if (hash[i] != file.HashCode[i])
                        return false;
            }
            return true;
        }

        /// <summary>
        /// An instance counts as valid until an AddOnRegistrationException is assigned to
        /// Exception; Register and UnRegister then leave it out, and CheckAddOnIsUpToDate rejects
        /// it.
        /// </summary>
        public class ArchiCadInstanceInfo {

            public ArchiCadInstanceInfo(string fullName, string addOnFolderPath, bool is64BitPlatform, string version, HashAlgorithm encryptionTool) {
                Path = addOnFolderPath;
                FullName = fullName;
                Is64BitPlatform = is64BitPlatform;
                Version = version;

                // set source file info
                string apxFileName = string.Format(Is64BitPlatform ? OriginalApx64FileName : OriginalApx32FileName, version);
                var addOnFiles = new List<SourceFileInfo>
                    {SourceFileInfo.GetInstance(encryptionTool, apxFileName)};
                AddOnFiles = addOnFiles.IgnoreNulls().ToList();
            }

            public List<SourceFileInfo> AddOnFiles { get; private set; }

            public bool AddOnExists => AddOnFiles.Any();


            public string Path { get; private set; }

            public string Version { get; private set; }

            public string FullName { get; private set; }

            public bool Is64BitPlatform { get; private set; }

            public bool IsValid => Exception == null;

            public AddOnRegistrationException Exception { get; set; }

            /// <summary>
            /// A valid instance with no add-on files counts as installed, because All over an empty
            /// list is true.
            /// </summary>
            public bool IsAddOnInstalled => IsValid && AddOnFiles.All(f => File.Exists(System.IO.Path.Combine(this.Path, f.FileName)));

        }

        /// <summary>
        /// Looks for source files in the current directory captured at type initialization, and
        /// caches them by file name in one static list shared by every instance.
        /// </summary>
        public class SourceFileInfo {

            public static readonly string SourceFolder = Directory.GetCurrentDirectory();

            public static readonly List<SourceFileInfo> AddOnFiles = new List<SourceFileInfo>();

            public string FileName { get; private set; }

            public string FilePath { get; private set; }

            public byte[] HashCode { get; private set; }

            public static SourceFileInfo GetInstance(HashAlgorithm encryptionTool, string fileName) {
                // A cached entry is returned without rereading the file; a missing file is not
                // cached, so a later call checks the disk again.
                var source = AddOnFiles.FirstOrDefault(f => f.FileName == fileName);
                if (source == null) {
                    var path = Path.Combine(SourceFolder, fileName);
                    if (File.Exists(path)) {
                        source = new SourceFileInfo {
                            FileName = fileName,
                            FilePath = path,
                            HashCode = encryptionTool.ComputeHash(File.ReadAllBytes(path))
                        };
                        AddOnFiles.Add(source);
                    }
                }
                return source;
            }
        }

        /// <summary>
        /// Setting this on ArchiCadInstanceInfo.Exception marks an instance invalid; ToBeReported
        /// decides whether Register raises it, and Description becomes its line in that message.
        /// </summary>
        public abstract class AddOnRegistrationException {
            public abstract bool ToBeReported { get; }
            public abstract string Description { get; }
        }

        private class AddOnFolderNotFound : AddOnRegistrationException {
            private readonly string homeFolder;

            public AddOnFolderNotFound(string homeFolder) {
                this.homeFolder = homeFolder;
            }

            /// <summary>
            /// Always true, so Register raises an instance with this problem whenever its name is
            /// not yet stored.
            /// </summary>
            public override bool ToBeReported => true;

            public override string Description => $"The \"Add-On\" folder was not found in the ArchiCAD home directory (\"{homeFolder}\").";

        }
    }
}
