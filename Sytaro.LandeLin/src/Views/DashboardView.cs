namespace Sytaro.LandeLin.Views
{
    using System;
    using System.Reactive.Linq;
    using Core.Common;
    using Sytaro.LandeLin.ViewModels;
    using ReactiveUI;
    
    public class DashboardView : System.Windows.Controls.UserControl, IViewFor<IDashboardViewModel>, System.Windows.Markup.IComponentConnector
    {
        
        internal System.Windows.Controls.TabControl TileGroupTabs;
        
        private bool _contentLoaded;

        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(IDashboardViewModel), typeof(DashboardView), new System.Windows.PropertyMetadata(null));
        
        public DashboardView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.TileGroups, v => v.TileGroupTabs.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.TileGroupTabs.SelectedItem));
                
                d(this.WhenAnyValue(x => x.ViewModel.TileGroups)
                    .Where(x => x != null && x.Count > 0)
                    .Subscribe(x =>
                    {
                        if (ViewModel.SelectedItem == null)
                        {
                            ViewModel.SelectedItem = ViewModel.TileGroups[0];
                        }
                    }));
            });
        }

        public IDashboardViewModel ViewModel
        {
            get { return (IDashboardViewModel)this.GetValue(ViewModelProperty); }
            set { this.SetValue(ViewModelProperty, value); }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Sytaro.QuaviVia.Client;V1.6.1.106;component/views/dashboard/dashboardview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Views\Dashboard\DashboardView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        object IViewFor.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (IDashboardViewModel)(value); }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.TileGroupTabs = ((System.Windows.Controls.TabControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
