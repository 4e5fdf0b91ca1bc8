/*
 * Shows a splash window. When it loads, it starts App.ApplicationInitialize through the delegate's
 * BeginInvoke, passing itself, then closes itself once that call completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FENLEVIA.Global;
using PhotoOrganiser;
using FENLEVIA.BusinessObjects;
using FENLEVIA.Engines;

namespace PhotoOrganiser {
    /// <summary>
    /// Interaction logic for MPSplash.xaml
    /// </summary>
    public partial class MPSplash : Window {
        public MPSplash() {
            Cursor = Cursors.AppStarting;
            InitializeComponent();
            this.Loaded += Splash_Loaded;
        }

        void Splash_Loaded(object sender, RoutedEventArgs e) {
            IAsyncResult result = null;
            // The completion callback can run off the UI thread. EndInvoke finishes the call and
            // rethrows any exception from it, and the close is marshalled through the dispatcher.
            AsyncCallback callback = new AsyncCallback((ar) => {
                App.Current.ApplicationInitialize.EndInvoke(result);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Invoker(() => { Close();}));
            });
            result = App.Current.ApplicationInitialize.BeginInvoke(this,
                callback, null);
            // The cursor goes back to an arrow as soon as initialization has started, not when it
            // finishes.
            Cursor = Cursors.Arrow;
        }

        public void SetProgress(double progress) {

        }
    }
}
