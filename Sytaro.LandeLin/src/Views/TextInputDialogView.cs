/*
 * Hosts a dialog that asks for one line of text, with a title, a description and OK and Cancel
 * buttons. The text is bound two-way, and the view model's validation message appears as the
 * input's tooltip. When the view model reports a validation error, the input box turns red with a
 * thicker border. Clearing the error restores the look it had when the dialog was activated.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;

using MahApps.Metro.Controls.Dialogs;

using ReactiveUI;

using Sytaro.LandeLin.ViewModels;


namespace Sytaro.LandeLin.Views
{
   public partial class TextInputDialogView : BaseMetroDialog, IViewFor<TextInputDialogViewModel>
   {
      public TextInputDialogView()
      {
         this.InitializeComponent();

         this.WhenActivated(d =>
         {
            // Setting DataContext lets any plain WPF bindings in the markup resolve against the
            // same view model.
            d( this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext) );
            
            d( this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
            d( this.OneWayBind(ViewModel, vm => vm.DescriptionText, v => v.lblDescription.Text));
            d( this.Bind      (ViewModel, vm => vm.InputText, v => v.txtInputText.Text));
            d( this.OneWayBind(ViewModel, vm => vm.InputValidationMessage, v => v.txtInputText.ToolTip));

            // Both buttons get their commands through their Command property rather than through
            // BindCommand.
            d( this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
            d( this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command) );

            // The original look is captured on each activation, before the subscription exists, so
            // that clearing an error restores it.
            var defaultForeground = txtInputText.Foreground;
            var defaultBorderBrush = txtInputText.BorderBrush;
            var defaultBorderThickness = txtInputText.BorderThickness;
            // WhenAnyValue emits the current value right away, so the styling is already correct
            // when the dialog first appears.
            d( this.WhenAnyValue(x => x.ViewModel.HasInputValidationError)
               .Subscribe(hasError =>
               {
                  txtInputText.Foreground = hasError ? PropertyNameValidationErrorBrush : defaultForeground;
                  txtInputText.BorderBrush = hasError ? PropertyNameValidationErrorBrush : defaultBorderBrush;
                  // An error sets a uniform border of 2 on every side.
                  txtInputText.BorderThickness = hasError ? new Thickness(2) : defaultBorderThickness;
               }));
         });
      }

      /// <summary>
      /// The brush is shared by every instance of this dialog.
      /// </summary>
      private static readonly Brush PropertyNameValidationErrorBrush = Brushes.Red;

      public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(TextInputDialogViewModel), typeof(TextInputDialogView), new PropertyMetadata(null));

      public TextInputDialogViewModel ViewModel
      {
         get => (TextInputDialogViewModel)GetValue(ViewModelProperty);
         set => SetValue(ViewModelProperty, value);
      }

      object IViewFor.ViewModel
      {
         get => ViewModel;
         set => ViewModel = (TextInputDialogViewModel)value;
      }
   }
}
