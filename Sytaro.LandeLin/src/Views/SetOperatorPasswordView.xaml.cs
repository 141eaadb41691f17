/*
 * Code-behind for the dialog that sets an operator password. On activation it shows the
 * current-password field and its label only when the view model requires them, and mirrors the
 * view model's error message into a label. It answers the view model's password-change interaction
 * by showing the given message in a dialog, with a title chosen by checking whether the message
 * contains the localized success text.
 */
#region Using Directives

using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using PResources = Sytaro.Core.Properties.Resources;

#endregion

namespace Sytaro.LandeLin.Views
{
    public partial class SetOperatorPasswordView : IViewFor<ISetOperatorPasswordViewModel>
    {
        #region Constructors

        public SetOperatorPasswordView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                // The text box and its label both follow RequiresCurrentPassword, converted to
                // Visibility, so they appear and disappear together.
                d(this.OneWayBind(ViewModel, vm => vm.RequiresCurrentPassword, v => v.txtVerifyCurrentPassword.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.RequiresCurrentPassword, v => v.lblVerifyCurrentPassword.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.ErrorMessage, v => v.lblErrorInfo.Content));

                // ViewModel must be set before activation because the handler is attached to its
                // interaction directly; the interaction input is the message text to display.
                d(ViewModel.PasswordChangeInteraction.RegisterHandler(async interaction =>
                    {
                        var metroWindow = Application.Current.MainWindow as MetroWindow;

                        var settings = new MetroDialogSettings
                        {
                            AffirmativeButtonText = PResources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                            ColorScheme = MetroDialogColorScheme.Theme
                        };

                        var input = interaction.Input;

                        var title = "";

                        // The title is inferred from the message itself. A message containing the
                        // success message in the current culture gets the success title, and any
                        // other message, including one in a different culture, gets the error
                        // title.
                        if (input.Contains(PResources.ResourceManager.GetString("Password_SuccessMessage", TranslationSource.Instance.CurrentCulture)))
                        {
                            title = PResources.ResourceManager.GetString("Password_SuccessTitle", TranslationSource.Instance.CurrentCulture);
                        }
                        else
                        {
                            title = PResources.ResourceManager.GetString("Password_ErrorTitle", TranslationSource.Instance.CurrentCulture);
                        }

                        var result = await DialogManager.ShowMessageAsync(metroWindow, title, interaction.Input, MessageDialogStyle.Affirmative, settings);

                        // Answers true when the Ok button closes the dialog, which lets the view
                        // model's awaited call to the interaction continue with that result.
                        interaction.SetOutput(result == MessageDialogResult.Affirmative);
                    }
                ));
            });
        }

        #endregion

        #region Fields

        /// <summary>
        /// Typed to the interface, so any ISetOperatorPasswordViewModel implementation can be
        /// assigned or bound.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(ISetOperatorPasswordViewModel), typeof(SetOperatorPasswordView));

        #endregion

        #region Properties

        public ISetOperatorPasswordViewModel ViewModel
        {
            get => (ISetOperatorPasswordViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ISetOperatorPasswordViewModel)value;
        }

        #endregion
    }
}
