/*
 * Hosts the single-page web UI in a WebView2 control and relays messages between that page and
 * JsBridge. Window_Loaded creates the browser environment and applies the settings. It then
 * exposes the bridge as a host object, wires the message and navigation handlers, maps a virtual
 * host name onto the local wwwroot folder and navigates to its index page. The handlers are
 * attached before Navigate so the first load is observed. Each JSON message from the page goes to
 * JsBridge.HandleMessageAsync, and any non-empty reply is sent back as an 'evnonex-response' DOM
 * event. The loading overlay stays visible until a navigation succeeds.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using EVNONEX.BIM.AI.Desktop.Bridge;

namespace EVNONEX.BIM.AI.Desktop
{
    /// <summary>
    /// Main window with WebView2 host for the modern SPA UI
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared singleton bridge, reached by the page both as a host object and through posted
        /// messages, so both paths hit the same instance.
        /// </summary>
        private readonly JsBridge _bridge;
        private readonly ILogger<MainWindow> _logger;

        public MainWindow(JsBridge bridge, ILogger<MainWindow> logger)
        {
            InitializeComponent();
            _bridge = bridge;
            _logger = logger;
        }

        /// <summary>
        /// Declared async void because it is an event handler; every failure is caught here, since
        /// an exception escaping it would surface on the dispatcher instead of returning to a
        /// caller.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _logger.LogInformation("EVNONEX BIM AI starting up...");

                // Initialise WebView2 with a persistent user data folder
                var userDataFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "EVNONEX-BIM-AI", "WebView2Data");
                // Creates the profile folder, or does nothing if it already exists; browser data
                // stored there persists between runs.
                Directory.CreateDirectory(userDataFolder);

                // Passing null as the browser folder selects the installed WebView2 Runtime; the
                // browser language follows the current UI culture, for example ja-JP.
                var environment = await CoreWebView2Environment.CreateAsync(
                    null,
                    userDataFolder,
                    new CoreWebView2EnvironmentOptions(
                        language: System.Threading.Thread.CurrentThread.CurrentUICulture.Name
                    )
                );

                // CoreWebView2 is null until this completes, so every setting and handler below
                // must come after it.
                await WebView.EnsureCoreWebView2Async(environment);

                // Configure WebView2 settings
                var settings = WebView.CoreWebView2.Settings;
                settings.IsScriptEnabled = true;
                settings.AreDefaultScriptDialogsEnabled = true;
                settings.IsWebMessageEnabled = true;
                settings.AreDevToolsEnabled = false; // Disable in production
                settings.IsStatusBarEnabled = false;
                settings.AreBrowserAcceleratorKeysEnabled = false;

                // Setup message handling between C# and JavaScript
                WebView.CoreWebView2.AddHostObjectToScript("evnonexBridge", _bridge);
                // Posted messages take the second route into the bridge, beside the
                // 'evnonexBridge' host object added just above.
                WebView.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
                WebView.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;

                // Load the web application from the local wwwroot folder
                var wwwroot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wwwroot");
                // Requests to the evnonex-bim-ai.local host are served from the wwwroot folder
                // next to the executable, so the UI loads without a web server.
                WebView.CoreWebView2.SetVirtualHostNameToFolderMapping(
                    "evnonex-bim-ai.local",
                    wwwroot,
                    CoreWebView2HostResourceAccessKind.Allow);

                // Navigation runs asynchronously; success or failure is reported later through
                // NavigationCompleted.
                WebView.CoreWebView2.Navigate("https://evnonex-bim-ai.local/index.html");

                // Logged once navigation has started, before the page has actually loaded.
                _logger.LogInformation("WebView2 initialised successfully");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to initialise WebView2");
                // Any failure above, including a missing WebView2 Runtime, ends here; the window
                // stays open with the loading overlay still showing.
                MessageBox.Show(
                    $"Failed to initialise EVNONEX BIM AI.\n\nError: {ex.Message}\n\nPlease ensure WebView2 Runtime is installed.",
                    "EVNONEX BIM AI - Startup Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void CoreWebView2_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // On failure the overlay is not collapsed, so the user keeps seeing the loading state
            // while only the error status is logged.
            if (e.IsSuccess)
            {
                LoadingOverlay.Visibility = Visibility.Collapsed;
                _logger.LogInformation("Application UI loaded successfully");
            }
            else
            {
                _logger.LogError("Navigation failed with error: {ErrorStatus}", e.WebErrorStatus);
            }
        }

        private async void CoreWebView2_WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                // WebMessageAsJson gives the posted value as JSON text, so a posted string arrives
                // with its quotes included.
                var message = e.WebMessageAsJson;
                // Debug is below the Information minimum set at startup, so this line is normally
                // not written.
                _logger.LogDebug("Received message from UI: {Message}", message);
                
                var response = await _bridge.HandleMessageAsync(message);
                
                // A null or empty reply means nothing is sent back to the page.
                if (!string.IsNullOrEmpty(response))
                {
                    // The reply is inserted unquoted as the event detail, so it must be a valid
                    // JavaScript expression such as a JSON object.
                    await WebView.CoreWebView2.ExecuteScriptAsync(
                        $"window.dispatchEvent(new CustomEvent('evnonex-response', {{ detail: {response} }}))");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error handling web message");
            }
        }

        /// <summary>
        /// Lets other code run a script in the page from any thread. Dispatcher.InvokeAsync returns
        /// an operation wrapping the inner task, so the double await waits for the script itself
        /// and not just for the dispatch. Does nothing if WebView2 has not been initialised.
        /// </summary>
        public async Task ExecuteScriptAsync(string script)
        {
            if (WebView?.CoreWebView2 != null)
            {
                await await Dispatcher.InvokeAsync(async () =>
                {
                    await WebView.CoreWebView2.ExecuteScriptAsync(script);
                });
            }
        }

        private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            _logger.LogInformation("EVNONEX BIM AI shutting down");
            // Releases the browser control as the window closes; the null-conditional covers a
            // window closed before the control exists.
            WebView?.Dispose();
        }
    }
}
