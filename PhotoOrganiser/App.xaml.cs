/*
 * Starts the application behind a splash window. The splash calls ApplicationInitialize
 * asynchronously, and that method pauses and then queues the rest of startup on the UI dispatcher.
 * That queued work builds the main window. If building it throws, it shows an error box and shuts
 * down; if another instance seems to be running, it shows a notice and shuts down. Otherwise it
 * shows the main window, and the app shuts down when that window raises PleaseClose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using FENLEVIA.Global;
using FENLEVIA.BusinessObjects;
using FENLEVIA.Dialogs;
using FENLEVIA.Engines;
using System.Diagnostics;

namespace PhotoOrganiser {
    /// <summary>
    /// A parameterless delegate type, so lambdas can be passed to Dispatcher.BeginInvoke.
    /// </summary>
    internal delegate void Invoker();

    public partial class App : Application {
        /// <summary>
        /// Set when more than one process named "PhotoDeduplicator" exists.
        /// </summary>
        private bool _hasRunningInstance;

        public App() {
            // Wraps the private method in a delegate so the splash can start it with BeginInvoke.
            this.ApplicationInitialize = new ApplicationInitializeDelegate(
                this._applicationInitialize);
        }

        internal delegate void ApplicationInitializeDelegate(MPSplash splashWindow);
        internal ApplicationInitializeDelegate ApplicationInitialize;

        public new static App Current {
            get {
                return Application.Current as App;
            }
        }

        private void _applicationInitialize(MPSplash splashWindow) {
            Thread.Sleep(500);
            Thread.Sleep(500);
            Thread.Sleep(500);

            // The queued lambda creates and shows windows, so it runs on the UI thread instead of
            // the calling thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Invoker(() => {
                    Process[] processes = Process.GetProcessesByName("PhotoDeduplicator");
                    if (processes.Length > 1) {
                        _hasRunningInstance = true;
                    }
                    try {
                        MainWindow = new MainWindow();
                    }
                    catch (Exception ex) {
                        // The message box is reassigned to MainWindow so it can be shown modally
                        // before shutdown.
                        MainWindow = new MPMessageBox();
                        (MainWindow as MPMessageBox).MakeOneButtonOk();

                        (MainWindow as MPMessageBox).Caption = "Unexpected Condition";
                        (MainWindow as MPMessageBox).Message =
                            "An error was raised and the message was: " + ex.Message;

                        Mouse.OverrideCursor = null;
                        MainWindow.ShowDialog();

                        // A failure while shutting down is ignored, because the return that
                        // follows ends startup either way.
                        try {
                            Shutdown();
                        }
                        catch { }
                        return;
                    }
                    // The main window was already built above, but this message box replaces it as
                    // MainWindow and it is never shown.
                    if (_hasRunningInstance) {
                        MainWindow = new MPMessageBox();
                        (MainWindow as MPMessageBox).Caption = "Photo De-duplicator running";

                        (MainWindow as MPMessageBox).Message =
                            "There is already an instance of Photo De-duplicator " +
                            "running on this PC.";

                        Mouse.OverrideCursor = null;
                        MainWindow.ShowDialog();

                        Shutdown();
                        return;
                    }

                    (MainWindow as MainWindow).PleaseClose += App_PleaseClose;
                    MainWindow.Show();
            }));
        }

        private void App_PleaseClose() {
            Shutdown();
        }
    }
}
