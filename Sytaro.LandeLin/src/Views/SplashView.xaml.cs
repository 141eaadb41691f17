/*
 * Shows a splash screen with a logo and server information while startup runs, then closes its
 * host window once the view model reports that startup is complete. When the view is activated, it
 * binds the view model to DataContext, wires the configuration command to a button and the F2 key
 * binding, and polls server status every two seconds. All subscriptions are tied to the
 * activation's disposables, so they end when the view deactivates. Window must be assigned before
 * startup completes or the close button is clicked.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views {
    public partial class SplashView : IViewFor<ISplashViewModel>
    {
        #region ViewModel property
        /// <summary>
        /// View Model
        /// </summary>
        public ISplashViewModel ViewModel
        {
            get => (ISplashViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        #endregion

        /// <summary>
        /// DependencyProperty as the backing store for ViewModel.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ISplashViewModel), typeof(SplashView), new PropertyMetadata(null));
        
        /// <summary>
        /// Host window that this view closes, both when startup completes and from the close
        /// button.
        /// </summary>
        private Window _window;

        public Window Window
        {
            get => _window;
            set => _window = value;
        }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (ISplashViewModel)value; }

        #region Constructor
        /// <summary>
        /// Constructor for Splash view
        /// </summary>
        public SplashView()
        {
            InitializeComponent();

            // BeginInit and EndInit bracket the UriSource assignment, so the image loads only
            // after the source is set.
            var myBitmap = new BitmapImage();
            myBitmap.BeginInit();
            myBitmap.UriSource =
                new Uri("/Resources/SytaroLogo.png", UriKind.RelativeOrAbsolute);
            myBitmap.EndInit();

            imageLogo.Source = myBitmap;
            
            
            // XAML bindings
            this.WhenActivated(disposables =>
            {
                // Taking focus lets the F2 key binding react without the user clicking first.
                Focus();
                this.WhenAnyValue(x => x.ViewModel)
                    .BindTo(this, x => x.DataContext)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, vm => vm.ServerInfo, v => v.serverInfo.Text)
                    .DisposeWith(disposables);

                // Closes the host window as soon as StartupComplete turns true.
                this.WhenAnyValue(x => x.ViewModel.StartupComplete)
                    .Subscribe(sc =>{
                        if (sc)
                        {
                            Window.Close();
                        }
                    })
                    .DisposeWith(disposables);
                this.BindCommand(ViewModel, vm => vm.ShowConfigurationScreen, v => v.btnLoadNewConfig)
                    .DisposeWith(disposables);
                
                // The F2 key and the button share one command, so both follow the same can-execute
                // state.
                this.BindCommand(ViewModel, vm => vm.ShowConfigurationScreen, v => v.keyBindingF2)
                    .DisposeWith(disposables);
                // Shows the close button on a server error and never hides it again, so the user
                // can leave a failed startup.
                this.WhenAnyValue(x => x.ViewModel.ServerHasError)
                    .Subscribe(she =>{
                        if (she) 
                        { 
                            close.Visibility = Visibility.Visible; 
                        }
                    })
                    .DisposeWith(disposables);
                
                // Fires at once and then every two seconds on the UI thread, stopping at the first
                // tick after startup completes or status is CANCELLED. For example, if startup
                // completes at 3 s, ticks at 0 s and 2 s invoke the command and the 4 s tick ends
                // polling.
                Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(2))
                    .Select(x => Unit.Default)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .TakeWhile(x 
                        => !ViewModel.StartupComplete && ViewModel.ServerStatus 
                            != ServerStatusType.CANCELLED)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(ViewModel, x => x.GetServerStatusCommand)
                    .DisposeWith(disposables);
            });
        }
        #endregion

        private void close_Click(object sender, RoutedEventArgs e)
        {
            _window.Close();
        }
    }
}
