// Stand-ins for the Android device, not the Android code: what the phone itself does (sound, notifications,
// opening files, the app's version, the keyboard, the web view's cookies, closing the app) is written to the
// console or kept in memory, and the rest is done for real with .NET and SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Prism.Services;
using SkiaSharp;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Service.Storage;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Droid.Services
{
    public class HttpClientHandlerFactory : HttpClientHandlerFactoryBase
    {
        public HttpClientHandlerFactory(IAppConfigRepository appConfigRepository, IPreferences preferences, Lazy<ILocalEventLogger> eventLogger)
            : base(appConfigRepository, preferences, eventLogger)
        {
        }

        protected override HttpMessageHandler GetNativeHttpClientHandler() => new HttpClientHandler();
    }

    public class DbExportService : DbExportServiceBase
    {
        public DbExportService(ISqliteStorage sqliteStorage, ISqliteBlobStorage sqliteBlobStorage, ISqliteEventlogStorage sqliteEventlogStorage,
            IAppConfigRepository appConfigRepository, IDeviceService deviceService, IVersionService versionService, IPreferences preferences)
            : base(sqliteStorage, sqliteBlobStorage, sqliteEventlogStorage, appConfigRepository, deviceService, versionService, preferences)
        {
        }

        public override string DocumentPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Backup");
    }

    public class AudioService : IAudioService
    {
        public void Play(string filename) => Console.WriteLine($"[sound] {filename}");
    }

    public class NotificationService : INotificationService
    {
        public void ShowNotification(string title, string message) => ShowNotification(title, message, false);

        public void ShowNotification(string title, string message, bool persistent) => Console.WriteLine($"[notification] {title}: {message}");

        public void RemoveNotification(string message) => Console.WriteLine($"[notification removed] {message}");

        public void ShowToastMessage(string message) => Console.WriteLine($"[toast] {message}");
    }

    public class FileOpenService : IFileOpenService
    {
        /// <summary>Keeps the file in the app's cache folder and tells where, as a phone would hand it to a viewer.</summary>
        public Task<bool> OpenFile(string fileName, byte[] bytes)
        {
            var path = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, Path.GetFileName(fileName ?? "document"));
            File.WriteAllBytes(path, bytes ?? Array.Empty<byte>());
            Console.WriteLine($"[open file] {path}");
            return Task.FromResult(true);
        }
    }

    public class VersionService : IVersionService
    {
        public string Version => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";

        public long GetPID() => Environment.ProcessId;
    }

    public class KeyboardHeightService : IKeyboardHeightService
    {
        /// <summary>No on-screen keyboard here.</summary>
        public double GetKeyboardHeight(Rectangle pageRectangle) => 0;
    }

    public class CloseApplicationService : ICloseApplicationService
    {
        public bool IsRequested { get; private set; }

        public void CloseApplication()
        {
            IsRequested = true;
            Console.WriteLine("[close application]");
        }
    }

    public class CookieStoreService : ICookieStoreService
    {
        private readonly List<Cookie> _cookies = new List<Cookie>();
        private readonly Dictionary<string, List<Cookie>> _clientCookies = new Dictionary<string, List<Cookie>>();

        public IEnumerable<Cookie> GetCookies() => _cookies.ToList();

        public int SaveCookies(IEnumerable<Cookie> cookies)
        {
            var list = cookies.ToList();
            CacheCookies(list);
            return list.Count;
        }

        public void DeleteCookies(string url) => _cookies.RemoveAll(x => url.Contains(x.Domain));

        public void CacheCookies(IEnumerable<Cookie> cookies)
        {
            foreach (var cookie in cookies)
            {
                _cookies.RemoveAll(x => x.Name == cookie.Name && x.Domain == cookie.Domain);
                _cookies.Add(cookie);
            }
        }

        public IEnumerable<Cookie> GetClientCookies(string url) => _clientCookies.TryGetValue(url, out var cookies) ? cookies : Enumerable.Empty<Cookie>();

        public void SaveClientCookies(string url) => _clientCookies[url] = _cookies.Where(x => url.Contains(x.Domain)).ToList();

        public void DeleteClientCookies(string url) => _clientCookies.Remove(url);

        public void DeleteAllCookies()
        {
            _cookies.Clear();
            _clientCookies.Clear();
        }
    }

    public class PhotoServiceOnPlatform : IPhotoServiceOnPlatform
    {
        public Task<byte[]> CreateThumbnailAsync(byte[] originalBytes, int maxHeight, int maxWidth)
            => Task.FromResult(scale(originalBytes, Math.Min((float)maxWidth, maxHeight), SKEncodedImageFormat.Jpeg));

        public Task<byte[]> ResizeImage(byte[] originalBytes, decimal maxSizeInMb)
        {
            var bytes = originalBytes;
            while (bytes.Length > maxSizeInMb * 1024 * 1024)
            {
                using var image = SKBitmap.Decode(bytes);
                bytes = scale(bytes, Math.Max(image.Width, image.Height) * 0.8f, SKEncodedImageFormat.Jpeg);
            }

            return Task.FromResult(bytes);
        }

        public Task<byte[]> ConvertToJpegAsync(byte[] originalBytes) => Task.FromResult(scale(originalBytes, float.MaxValue, SKEncodedImageFormat.Jpeg));

        private static byte[] scale(byte[] bytes, float maxSide, SKEncodedImageFormat format)
        {
            using var bitmap = SKBitmap.Decode(bytes);
            var factor = Math.Min(1, maxSide / Math.Max(bitmap.Width, bitmap.Height));
            using var scaled = bitmap.Resize(new SKImageInfo(Math.Max(1, (int)(bitmap.Width * factor)), Math.Max(1, (int)(bitmap.Height * factor))), SKFilterQuality.Medium);
            using var data = SKImage.FromBitmap(scaled).Encode(format, 85);
            return data.ToArray();
        }
    }
}
