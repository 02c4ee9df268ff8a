// Stand-in for Xamarin.Essentials (not the library): the device the app runs on. Preferences are kept
// in a file in the app data folder, a setting of this stand-in; connectivity reports whether the
// machine has a network interface up (loopback counts); the launcher writes the address it was asked
// to open to the console; the camera and the file picker hand over the files they were given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static string _appDataDirectory;

        /// <summary>The app's data folder: set by the host, else the user's local application data folder.</summary>
        public static string AppDataDirectory
        {
            get => _appDataDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            set => _appDataDirectory = value;
        }
    }

    public static class Preferences
    {
        private static readonly object _lock = new object();

        private static string path => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        private static Dictionary<string, string> load()
        {
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        private static T get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_lock)
            {
                return load().TryGetValue(key, out var value) ? parse(value) : defaultValue;
            }
        }

        private static void set(string key, string value)
        {
            lock (_lock)
            {
                var values = load();
                values[key] = value;
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }

        public static bool Get(string key, bool defaultValue) => get(key, defaultValue, bool.Parse);

        public static int Get(string key, int defaultValue) => get(key, defaultValue, int.Parse);

        public static string Get(string key, string defaultValue) => get(key, defaultValue, x => x);

        public static void Set(string key, bool value) => set(key, value.ToString());

        public static void Set(string key, int value) => set(key, value.ToString());

        public static void Set(string key, string value) => set(key, value);
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(x => x.OperationalStatus == OperationalStatus.Up
                                                                || x.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet
                : NetworkAccess.None;
    }

    public static class Launcher
    {
        /// <summary>
        /// This always answers true, whereas Xamarin.Essentials checks whether the device has an
        /// app that can open the address.
        /// </summary>
        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[launcher] open {uri}");
            return Task.CompletedTask;
        }
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;

        /// <summary>
        /// This is a fixed text rather than the device's manufacturer as in Xamarin.Essentials.
        /// </summary>
        public static string Manufacturer => "Veldatix stand-in";

        /// <summary>
        /// This gives the operating system's version text, whereas Xamarin.Essentials gives the
        /// device's model.
        /// </summary>
        public static string Model => Environment.OSVersion.VersionString;
    }

    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(DisplayOrientation orientation)
        {
            Orientation = orientation;
        }

        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Here this starts as Portrait and is set by the host, while in Xamarin.Essentials it is
        /// read-only and reports the real display. This stub's DisplayInfo also carries only the
        /// orientation, not the size, density or rotation.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(DisplayOrientation.Portrait);
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform(nameof(Android));
        public static DevicePlatform iOS { get; } = new DevicePlatform(nameof(iOS));
        public static DevicePlatform UWP { get; } = new DevicePlatform(nameof(UWP));

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name;
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class FilePickerFileType
    {
        private readonly IDictionary<DevicePlatform, IEnumerable<string>> _fileTypes;

        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
        {
            _fileTypes = fileTypes;
        }

        /// <summary>
        /// This always takes the Android entry, whatever the platform, and gives an empty list when
        /// there is none. Xamarin.Essentials uses the entry for the platform the app runs on.
        /// </summary>
        public IEnumerable<string> Value => _fileTypes.TryGetValue(DevicePlatform.Android, out var types) ? types : new string[0];
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        /// <summary>The file the user picks next; null: the user cancels.</summary>
        public static string FileToPick { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            Console.WriteLine($"[file picker] {options?.PickerTitle}: {FileToPick ?? "cancelled"}");
            return Task.FromResult(FileToPick == null ? null : new FileResult(FileToPick));
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        /// <summary>The folder whose images the camera "takes", one after another; null: no camera.</summary>
        public static string PhotosFolder { get; set; }

        private static int _taken;

        public static bool IsCaptureSupported => PhotosFolder != null;

        /// <summary>As a camera does, each photo taken is a new file (here a copy of the next image of the folder).</summary>
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var photos = PhotosFolder == null ? new string[0] : Directory.GetFiles(PhotosFolder).OrderBy(x => x).ToArray();
            if (photos.Length == 0)
            {
                return Task.FromResult<FileResult>(null);
            }

            var photo = photos[_taken++ % photos.Length];
            var taken = Path.Combine(Directory.CreateTempSubdirectory().FullName, Path.GetFileName(photo));
            File.Copy(photo, taken);
            return Task.FromResult(new FileResult(taken));
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    /// <summary>The stand-in device grants every permission.</summary>
    public static partial class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public class BasePlatformPermission : BasePermission
        {
            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public override Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePlatformPermission
        {
        }

        public class StorageRead : BasePlatformPermission
        {
        }

        public class StorageWrite : BasePlatformPermission
        {
        }
    }
}

namespace Xamarin.Essentials.Interfaces
{
    public interface IPreferences
    {
        bool Get(string key, bool defaultValue);

        int Get(string key, int defaultValue);

        string Get(string key, string defaultValue);

        void Set(string key, bool value);

        void Set(string key, int value);

        void Set(string key, string value);
    }
}

namespace Xamarin.Essentials.Implementation
{
    using Xamarin.Essentials.Interfaces;

    public class PreferencesImplementation : IPreferences
    {
        public bool Get(string key, bool defaultValue) => Preferences.Get(key, defaultValue);

        public int Get(string key, int defaultValue) => Preferences.Get(key, defaultValue);

        public string Get(string key, string defaultValue) => Preferences.Get(key, defaultValue);

        public void Set(string key, bool value) => Preferences.Set(key, value);

        public void Set(string key, int value) => Preferences.Set(key, value);

        public void Set(string key, string value) => Preferences.Set(key, value);
    }
}
