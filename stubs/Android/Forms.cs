// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init with plain platform services, and the
// activity's LoadApplication, which does a renderer's part and no more: it starts the app and sends
// Appearing to each page that comes into view (at start, on a tab change, a push or a pop).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    internal class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// Always false in this stub, whereas Xamarin.Forms on Android checks whether the caller is
        /// on the main looper's thread.
        /// </summary>
        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            // Runs the action at once on the calling thread, unlike Xamarin.Forms on Android,
            // which posts it to the main thread.
            action();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The callback runs on a thread-pool timer thread here, while Xamarin.Forms on Android
            // calls it on the main thread.
            timer = new Timer(_ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null, interval, interval);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public string GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Returns the view's width and height requests without measuring anything, whereas the
            // platform measures the native view.
            return new SizeRequest(new Size(view.WidthRequest, view.HeightRequest));
        }

        public Ticker CreateTicker() => throw new NotSupportedException("no animations without a renderer");

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStore();
        }

        public void OpenUriAction(Uri uri) => throw new NotSupportedException("no browser");

        public void QuitApplication() => throw new NotSupportedException("the host ends the app");
    }

    /// <summary>The app's own storage (UriImageSource keeps its cache there): a folder in the temp folder.</summary>
    internal class AppStore : IIsolatedStorageFile
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "ZallaLix.App");

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(Root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(Root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(Root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Path.Combine(Root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            Inflate(TabLayoutResource);
            Inflate(ToolbarResource);
            application.SendStart();
            Track(application.MainPage);
            application.MainPage.SendAppearing();
        }

        private static void Track(Page page)
        {
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    stack[stack.Count - 2].SendDisappearing();
                    Track(e.Page);
                    e.Page.SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
                Track(navigation.CurrentPage);
            }
            else if (page is TabbedPage tabs)
            {
                tabs.CurrentPageChanged += (sender, e) =>
                {
                    foreach (var tab in tabs.Children.Where(tab => tab != tabs.CurrentPage))
                        tab.SendDisappearing();
                    tabs.CurrentPage.SendAppearing();
                };
            }
        }
    }
}
