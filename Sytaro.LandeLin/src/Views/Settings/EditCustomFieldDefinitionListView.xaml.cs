using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels.Settings;
using ReactiveUI;

namespace Sytaro.LandeLin.Views.Settings
{
    /// <summary>
    /// Interaction logic for EditCustomFieldDefinitionListView.xaml
    /// </summary>
    public partial class EditCustomFieldDefinitionListView : UserControl, IViewFor<EditCustomFieldDefinitionListViewModel>
    {
        public EditCustomFieldDefinitionListView()
        {
            InitializeComponent();
            // The bindings last only while the view is active and are disposed when it
            // deactivates.
            this.WhenActivated(d =>
            {
                //Let the updated property value source this, so it's in sync
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
            });
        }

        #region ViewModel dp
        public EditCustomFieldDefinitionListViewModel ViewModel
        {
            get
            {
                return (EditCustomFieldDefinitionListViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(EditCustomFieldDefinitionListViewModel), typeof(EditCustomFieldDefinitionListView), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Assigning any other type throws InvalidCastException; null is accepted.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (EditCustomFieldDefinitionListViewModel)value; }
    }
}
