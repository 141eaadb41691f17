namespace Sytaro.LandeLin.Views
{
    using System;
    using System.Reactive.Linq;
    using MahApps.Metro.Controls.Dialogs;
    using Sytaro.LandeLin.ViewModels;
    using ReactiveUI;
    
    public class BuildDoorGroupPrivilegeDialogView : BaseMetroDialog, IViewFor<BuildDoorGroupPrivilegeDialogViewModel>, System.Windows.Markup.IComponentConnector
    {
        
        internal System.Windows.Controls.TextBlock lblTitle;
        
        internal System.Windows.Controls.TextBlock lblDoorGroup;
        
        internal System.Windows.Controls.ComboBox selectDoorGroup;
        
        internal System.Windows.Controls.TextBlock lblTimeSchedule;
        
        internal System.Windows.Controls.ComboBox selectTimeSchedule;
        
        internal System.Windows.Controls.Grid gridPrivledges;
        
        internal System.Windows.Controls.Label lblFirstPersonIn;
        
        internal System.Windows.Controls.Label lblToggle;
        
        internal System.Windows.Controls.Label lblpassThrough;
        
        internal System.Windows.Controls.Label lblLockDown;
        
        internal System.Windows.Controls.CheckBox firstPersonIn;
        
        internal System.Windows.Controls.CheckBox toggle;
        
        internal System.Windows.Controls.CheckBox passThrough;
        
        internal System.Windows.Controls.CheckBox lockdown;
        
        internal System.Windows.Controls.Button PART_AffirmativeButton;
        
        internal System.Windows.Controls.Button PART_NegativeButton;
        
        private bool _contentLoaded;
        
        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(BuildDoorGroupPrivilegeDialogViewModel), typeof(BuildDoorGroupPrivilegeDialogView), new System.Windows.PropertyMetadata(null));
        
        public BuildDoorGroupPrivilegeDialogView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.DoorGroups, v => v.selectDoorGroup.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.ItemId, v => v.selectDoorGroup.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.TimeSchedules, v => v.selectTimeSchedule.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.TimeScheduleId, v => v.selectTimeSchedule.SelectedValue));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.FirstPersonIn, v => v.firstPersonIn.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.Toggle, v => v.toggle.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.PassThrough, v => v.passThrough.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorGroupPrivilege.Lockdown, v => v.lockdown.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CanBeFirstPersonIn, v => v.firstPersonIn.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBeToggle, v => v.toggle.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBePassThrough, v => v.passThrough.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBeLockdown, v => v.lockdown.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.lblTimeSchedule.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.selectTimeSchedule.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.gridPrivledges.Visibility));
            });
        }
        
        public BuildDoorGroupPrivilegeDialogViewModel ViewModel
        {
            get { return (BuildDoorGroupPrivilegeDialogViewModel)this.GetValue(ViewModelProperty); }
            set { this.SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (BuildDoorGroupPrivilegeDialogViewModel)(value); }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Sytaro.QuaviVia.Client;V1.6.1.106;component/views/dialogs/builddoorgroupprivilegedialogview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Views\Dialogs\BuildDoorGroupPrivilegeDialogView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.lblTitle = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.lblDoorGroup = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.selectDoorGroup = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 4:
            this.lblTimeSchedule = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.selectTimeSchedule = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 6:
            this.gridPrivledges = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.lblFirstPersonIn = ((System.Windows.Controls.Label)(target));
            return;
            case 8:
            this.lblToggle = ((System.Windows.Controls.Label)(target));
            return;
            case 9:
            this.lblpassThrough = ((System.Windows.Controls.Label)(target));
            return;
            case 10:
            this.lblLockDown = ((System.Windows.Controls.Label)(target));
            return;
            case 11:
            this.firstPersonIn = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 12:
            this.toggle = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 13:
            this.passThrough = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 14:
            this.lockdown = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 15:
            this.PART_AffirmativeButton = ((System.Windows.Controls.Button)(target));
            return;
            case 16:
            this.PART_NegativeButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
