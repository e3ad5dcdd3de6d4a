// Stand-in for the phone's platform layer (its device and UI thread): what Xamarin.Forms asks of
// a platform, and no more.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone {
    /// <summary>
    /// The phone's UI thread: awaits come back to it, and it runs until its queue is empty and the
    /// app's event handlers (async void, which tell it when they start and end) have all finished.
    /// An exception that reaches it is what crashes an app on a phone: it is kept and shown.
    /// </summary>
    class MainLoop : SynchronizationContext {
        const int QuietMilliseconds = 20;
        const int LongestWaitMilliseconds = 5000;
        readonly BlockingCollection<Action> _Work = new BlockingCollection<Action>();
        int _Running;

        public static readonly MainLoop Instance = new MainLoop();
        public readonly List<string> Crashes = new List<string>();
        public Action AfterWork;

        public override void Post(SendOrPostCallback d, object state) => _Work.Add(() => d(state));

        public void Post(Action action) => _Work.Add(action);

        public override void OperationStarted() => Interlocked.Increment(ref _Running);

        public override void OperationCompleted() => Interlocked.Decrement(ref _Running);

        public void Run(Action action) {
            var caller = Current;
            SetSynchronizationContext(this);
            _Work.Add(action);
            var waited = 0;
            while (_Running > 0 && waited < LongestWaitMilliseconds || _Work.Count > 0) {
                if (!_Work.TryTake(out var work, QuietMilliseconds)) {
                    waited += QuietMilliseconds;
                    continue;
                }
                waited = 0;
                try {
                    work();
                    AfterWork?.Invoke();
                }
                catch (Exception e) {
                    Crashes.Add($"{e.GetType().Name}: {e.Message}");
                }
            }
            SetSynchronizationContext(caller);
        }
    }

    class PlatformServices : IPlatformServices {
        /// <summary>
        /// Always false here, unlike a real platform, which reports whether the caller is off the
        /// UI thread, so BeginInvokeOnMainThread runs its action at once instead of queuing it.
        /// </summary>
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new PhoneTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 26, _ => 16 };

        /// <summary>
        /// Every native control measures 100 by 20 here, whatever its content or constraints,
        /// unlike a real platform, which measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback) {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Instance.Post(() => {
                if (!callback()) {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }

    /// <summary>
    /// The display's frame clock, which drives animations: a tick every 16 ms on the UI thread.
    /// </summary>
    class PhoneTicker : Ticker {
        Timer _Timer;

        protected override void EnableTimer() {
            _Timer = new Timer(_ => MainLoop.Instance.Post(() => SendSignals()), null, 0, 16);
        }

        protected override void DisableTimer() {
            _Timer?.Dispose();
            _Timer = null;
        }
    }

    class PhoneDeviceInfo : DeviceInfo {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider {
        /// <summary>
        /// An empty dictionary, unlike a real platform, which supplies system styles such as
        /// Device.Styles.BodyStyle.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The app's own storage for Application.Properties: a file beside its database.
    /// </summary>
    class PropertiesStore : IDeserializer {
        static string FilePath => Path.Combine(Path.GetDirectoryName(ImmunoTox.Constants.DatabasePath), "Properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath)) {
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))) {
                    properties[pair.Key] = pair.Value;
                }
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties) {
            // Every value is stored as its ToString text and read back as a string, unlike the
            // Xamarin.Forms store, which keeps each property's type.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
            return Task.CompletedTask;
        }
    }
}
