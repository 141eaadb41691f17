/*
 * Hosts one door-group checkbox whose view model is built in the constructor and filled from four
 * string dependency properties. Each property's change callback copies the new value into the view
 * model: the two id values are parsed to integers, the two names are copied as they are, and each
 * new value is also written to the console. After activation, the control's DataContext follows
 * the view model. The checkbox's checked state is bound both ways, and its tooltip is bound one
 * way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views {

    public partial class DoorGroupCheckBoxControl : UserControl, IViewFor<DoorGroupCheckBoxControlViewModel> {

        /// <summary>
        /// Each registration has a default of null and a change callback. WPF runs a callback only
        /// when a value differs from the current one, so the callbacks first fire when a caller
        /// assigns a non-null value.
        /// </summary>
        public static readonly DependencyProperty DoorIdProperty = DependencyProperty.Register("DoorId", typeof(string), typeof(DoorGroupCheckBoxControl), new PropertyMetadata(null, OnDoorIdChanged));
        public static readonly DependencyProperty DoorNameProperty = DependencyProperty.Register("DoorName", typeof(string), typeof(DoorGroupCheckBoxControl), new PropertyMetadata(null, OnDoorNameChanged));
        public static readonly DependencyProperty DoorGroupIdProperty = DependencyProperty.Register("DoorGroupId", typeof(string), typeof(DoorGroupCheckBoxControl), new PropertyMetadata(null, OnDoorGroupIdChanged));
        public static readonly DependencyProperty DoorGroupNameProperty = DependencyProperty.Register("DoorGroupName", typeof(string), typeof(DoorGroupCheckBoxControl), new PropertyMetadata(null, OnDoorGroupNameChanged));
        /// <summary>
        /// This property has no change callback. Replacing the view model later does not copy the
        /// four door values into it; they stay only in the view model that was current when they
        /// were set.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(DoorGroupCheckBoxControlViewModel), typeof(DoorGroupCheckBoxControl), new PropertyMetadata(null));

        public string DoorId {
            get { return (string)GetValue(DoorIdProperty); }
            set { SetValue(DoorIdProperty, value); }
        }

        /// <summary>
        /// This callback reads control.ViewModel directly. That works because the constructor
        /// assigns the view model before any value set from XAML or by a caller arrives.
        /// </summary>
        private static void OnDoorIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (DoorGroupCheckBoxControl)d;
            var value = (string)e.NewValue;
            // The string must hold a decimal integer, because the view model stores the id as an
            // int. For example, "12" becomes 12, but "A3" makes int.Parse throw.
            control.ViewModel.DoorId = int.Parse(value);
            Console.WriteLine("DoorId: " + value);
        }

        public string DoorName {
            get { return (string)GetValue(DoorNameProperty); }
            set { SetValue(DoorNameProperty, value); }
        }

        private static void OnDoorNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (DoorGroupCheckBoxControl)d;
            var value = (string)e.NewValue;
            control.ViewModel.DoorName = value;
            Console.WriteLine("Door Name: " + value);
        }

        public string DoorGroupId {
            get { return (string)GetValue(DoorGroupIdProperty); }
            set { SetValue(DoorGroupIdProperty, value); }
        }

        private static void OnDoorGroupIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (DoorGroupCheckBoxControl)d;
            var value = (string)e.NewValue;
            // This line has the same integer rule as DoorId: a group id of "7" is stored as 7.
            control.ViewModel.DoorGroupId = int.Parse(value);
            Console.WriteLine("DoorGroupId " + value);
        }

        public string DoorGroupName {
            get { return (string)GetValue(DoorGroupNameProperty); }
            set { SetValue(DoorGroupNameProperty, value); }
        }

        private static void OnDoorGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (DoorGroupCheckBoxControl)d;
            var value = (string)e.NewValue;
            control.ViewModel.DoorGroupName = value;
            Console.WriteLine("DoorGroupName " + value);
        }

        public DoorGroupCheckBoxControl() {
            InitializeComponent();
            // The view model is created here, before activation, so the property callbacks above
            // always have a target.
            ViewModel = new DoorGroupCheckBoxControlViewModel();
            this.WhenActivated(d => {
                // Pushing the view model into DataContext lets plain XAML bindings inside the
                // control resolve against it, and it tracks any later replacement of ViewModel.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // This is a two-way binding, so a click on the checkbox updates the view model,
                // and a change in the view model updates the checkbox.
                d(this.Bind(ViewModel, vm => vm.IsChecked, v => v.cbIsChecked.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.CheckboxTooltip, v => v.cbIsChecked.ToolTip));
            });
        }

        public DoorGroupCheckBoxControlViewModel ViewModel {
            get { return (DoorGroupCheckBoxControlViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The non-generic interface lets ReactiveUI read or assign the view model without knowing
        /// its type. A value of any other type fails the cast.
        /// </summary>
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (DoorGroupCheckBoxControlViewModel)value; }
        }
    }
}
