namespace Sytaro.LandeLin.Views
{
    
    public class Header : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        
        internal System.Windows.Controls.Button btnCustomBackButton;
        
        private bool _contentLoaded;

        public static readonly System.Windows.DependencyProperty BackTextProperty = System.Windows.DependencyProperty.Register("BackText", typeof(string), typeof(Header), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty BreadcrumbsProperty = System.Windows.DependencyProperty.Register("Breadcrumbs", typeof(System.Collections.Generic.IEnumerable<string>), typeof(Header), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty HeaderCommandsProperty = System.Windows.DependencyProperty.Register("HeaderCommands", typeof(Sytaro.Core.Common.CustomObservableCollection<Sytaro.Core.UI.CommandWrapper>), typeof(Header), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty BackCommandProperty = System.Windows.DependencyProperty.Register("BackCommand", typeof(System.Windows.Input.ICommand), typeof(Header), new System.Windows.PropertyMetadata(null));

        public Header()
        {
            this.InitializeComponent();
            this.DataContext = this;
            HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
        }

        public string BackText
        {
            get { return (string)GetValue(BackTextProperty); }
            set { SetValue(BackTextProperty, value); }
        }

        public System.Collections.Generic.IEnumerable<string> Breadcrumbs
        {
            get { return (System.Collections.Generic.IEnumerable<string>)GetValue(BreadcrumbsProperty); }
            set { SetValue(BreadcrumbsProperty, value); }
        }

        public  Core.Common.CustomObservableCollection<Core.UI.CommandWrapper> HeaderCommands
        {
            get { return ( Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>)GetValue(HeaderCommandsProperty); }
            set { SetValue(HeaderCommandsProperty, value); }
        }

        public System.Windows.Input.ICommand BackCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Sytaro.QuaviVia.Client;V1.6.1.106;component/views/common/header.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.btnCustomBackButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
