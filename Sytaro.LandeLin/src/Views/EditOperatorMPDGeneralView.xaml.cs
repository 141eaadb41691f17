/*
 * Lets the user edit a mobile device record and hand it its connection data. The constructor uses
 * ReactiveUI to bind the view model's device, operator list and connection details to the
 * controls, loads operators whenever the view model is set, and answers the view model's save
 * confirmation with a dialog. The connection payload is the view model's QrInfo message,
 * serialized and Base64-encoded. It is drawn as a QR image, which is cached in qrImageSource for
 * the enlarged dialog, and it can also be written to a file. The file is named by a slug built
 * from the operator and device names.
 */
using Google.Protobuf;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Common;
using ReactiveUI;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
using Image = System.Windows.Controls.Image;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditOperatorMPDGeneralView.xaml
    /// </summary>
    public partial class EditOperatorMPDGeneralView : UserControl, IViewFor<IEditOperatorMPDGeneralViewModel>
    {
        public IEditOperatorMPDGeneralViewModel ViewModel { get { return (IEditOperatorMPDGeneralViewModel)GetValue(ViewModelProperty); } set { SetValue(ViewModelProperty, value); } }

        /// <summary>
        /// Backs ViewModel as a dependency property, so it can be set from XAML or a binding and
        /// WhenAnyValue sees each change.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
       DependencyProperty.Register("ViewModel",
                                   typeof(IEditOperatorMPDGeneralViewModel),
                                   typeof(EditOperatorMPDGeneralView));

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (IEditOperatorMPDGeneralViewModel)value; }

        /// <summary>
        /// Holds the WhenActivated registration made in the constructor; the bindings inside it are
        /// released by ReactiveUI on deactivation.
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// Last QR image built by getQRImageSource; Button_Click shows this cached image rather
        /// than building a new one, so it is null until a QR has been built.
        /// </summary>
        private System.Windows.Media.ImageSource qrImageSource;

        /// <summary>
        /// Set only while the enlarged QR dialog is open; Modal_CloseEvent resets both fields to
        /// null.
        /// </summary>
        private MahApps.Metro.Controls.Dialogs.CustomDialog portraitImageDialog = null;
        private ImageModal modal;

        /// <summary>
        /// Frees the GDI bitmap handle that getQRImageSource gets from GetHbitmap, which the
        /// managed Bitmap does not release.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public EditOperatorMPDGeneralView()
        {
            InitializeComponent();
            disposables = new CompositeDisposable();

            var disposable = this.WhenActivated(d =>
            {
                // Fires once for the first ViewModel and again each time it is replaced, so the
                // operator list is always loaded for the current view model.
                d(this.WhenAnyValue(x => x.ViewModel).Select(_ => Unit.Default).InvokeCommand(this, v => v.ViewModel.LoadOperators));

                d(this.Bind(ViewModel, vm => vm.OperatorMPD.Enabled, v => v.enabled.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.enabled.IsEnabled, BooleanToVisibilityHint.Inverse));

                // IsNew hides the codes, registration, proxy and QR panels, since an unsaved
                // device has no connection data yet.
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.IsNew, v => v.communicationCodes.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.IsNew, v => v.deviceRegistration.Visibility, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.ComCode, v => v.comCode.Text));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.KeyCode, v => v.keyCode.Text));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.LastSyncedDateTime, v => v.lastSynced.Content));
                d(this.BindCommand(ViewModel, vm => vm.ClearMPDIdCommand, v => v.clearMPDId));
                d(this.OneWayBind(ViewModel, vm => vm.ResetCodesCommand, v => v.resetCodes.Command));

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.NetworkACSAddress, v => v.networkACSAddress.Content));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.NetworkMPDPort, v => v.networkPort.Content));

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.IsNew, v => v.proxyInfo.Visibility, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.ProxyInstallationId, v => v.proxyInstallationId.Text));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.ProxyNamingConvention, v => v.proxyNamingConvention.Text));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.ProxyIsDynamic, v => v.proxyIsDynamic.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo.ProxyPreferredProxies, v => v.proxyPreferredProxies.Text, getStringFromArray));

                // MPDId is a nullable Guid; when it is null the localized "NotRegistered" text is
                // shown instead of an empty box.
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.MPDId, v => v.txtRegisteredDeviceId.Text, (guid) => guid.HasValue ? guid.ToString() : Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotRegistered", TranslationSource.Instance.CurrentCulture)));

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPD.IsNew, v => v.qrCodePanel.Visibility, BooleanToVisibilityHint.Inverse));
                // The binding only fires when OperatorMPDConnectionInfo changes; the image itself
                // is built from ViewModel.QrInfo, not from the bound value.
                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDConnectionInfo, v => v.qrCodeImage.Source, getQRImageSource));

                d(this.Bind(ViewModel, vm => vm.OperatorMPD.Name, v => v.txtMPDName.Text));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.txtMPDName.IsEnabled, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.Operators, v => v.comboOperator.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.OperatorMPD.OperatorUserGuid, v => v.comboOperator.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.comboOperator.IsEnabled, BooleanToVisibilityHint.Inverse));

                // Shows a message with a single OK button and returns true to the view model only
                // when OK closes it.
                d(ViewModel.SaveConfirmation
                    .RegisterHandler(async interaction =>
                    {
                        var metroWindow = Application.Current.MainWindow as MetroWindow;

                        var settings = new MetroDialogSettings()
                        {
                            ColorScheme = MetroDialogColorScheme.Theme,
                            AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture)
                        };

                        var r = await DialogManager.ShowMessageAsync(metroWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceSaved", TranslationSource.Instance.CurrentCulture),
                                string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceSavedDesc", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);

                        interaction.SetOutput(r == MessageDialogResult.Affirmative);
                    }));
            });

            disposables.Add(disposable);
        }

        /// <summary>
        /// Shows the preferred proxy ids as one comma-separated line, e.g. {3, 7} becomes "3, 7".
        /// </summary>
        private string getStringFromArray(int[] value)
        {
            return string.Join(", ", value);
        }

        /// <summary>
        /// Ignores connectionInfo and encodes ViewModel.QrInfo. It returns null when QrInfo is null
        /// and then leaves the previous qrImageSource cached.
        /// </summary>
        private System.Windows.Media.ImageSource getQRImageSource(OperatorMPDConnectionInfo connectionInfo)
        {
            var acsDevice = ViewModel.QrInfo;

            if (acsDevice != null)
            {
                // The QR holds the Base64 text of the protobuf bytes, the same text
                // Download_Button_Click writes to the file.
                var content = System.Convert.ToBase64String(acsDevice.ToByteArray());
                var bitmap = QR.GenerateQr(content);
                var hBitmap = bitmap.GetHbitmap();
                var bitmapsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap,
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
                // CreateBitmapSourceFromHBitmap copies the pixels, so the GDI handle and the
                // Bitmap can be released right away; without DeleteObject each rebuild would leave
                // a GDI object behind.
                DeleteObject(hBitmap);
                bitmap.Dispose();
                qrImageSource = bitmapsource;
                return bitmapsource;
            }

            return null;
        }

        /// <summary>
        /// Opens the cached QR inside an ImageModal hosted in a Metro dialog. Closing comes either
        /// from the modal's CloseEvent or from any mouse press on the main window, and both routes
        /// go through Modal_CloseEvent.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            // Get the current window
            MetroWindow metroWindow = Application.Current.MainWindow as MetroWindow;

            modal = new ImageModal()
            {
                ImageSource = (BitmapSource)qrImageSource
            };

            portraitImageDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog()
            {
                Content = modal
            };

            modal.CloseEvent += Modal_CloseEvent;
            metroWindow.MouseDown += MetroWindow_MouseDown;

            DialogManager.ShowMetroDialogAsync(metroWindow, portraitImageDialog);
        }

        private void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Modal_CloseEvent();
        }

        /// <summary>
        /// Hides the dialog and detaches both handlers, so a later Button_Click starts with fresh
        /// subscriptions and the window's MouseDown does not keep calling this.
        /// </summary>
        private void Modal_CloseEvent()
        {
            MetroWindow metroWindow = Application.Current.MainWindow as MetroWindow;
            if (portraitImageDialog != null)
            {
                DialogManager.HideMetroDialogAsync(metroWindow, portraitImageDialog);
            }

            metroWindow.MouseDown -= MetroWindow_MouseDown;
            modal.CloseEvent -= Modal_CloseEvent;
            modal = null;
            portraitImageDialog = null;
        }

        #region QR Code
        /// <summary>
        /// Renders text as a 300 by 300 QR bitmap with a one-module quiet zone.
        /// </summary>
        private class QR
        {
            const BarcodeFormat DEFAULT_BARCODE_FORMAT = BarcodeFormat.QR_CODE;
            const int DEFAULT_WIDTH = 300;
            const int DEFAULT_HEIGHT = 300;

            public static System.Drawing.Bitmap GenerateQr(string content)
            {
                System.Drawing.Bitmap bitmap;
                var writer = new BarcodeWriter<System.Drawing.Bitmap>
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new EncodingOptions
                    {
                        Height = DEFAULT_HEIGHT,
                        Width = DEFAULT_WIDTH,
                        Margin = 1
                    },
                    Renderer = new BitmapRenderer()
                };

                // The writer's bitmap is saved as BMP and reloaded, then copied into a new Bitmap.
                // A Bitmap built from a stream needs that stream for its whole life, so the copy
                // is what lets the MemoryStream be disposed here.
                using (MemoryStream memory = new MemoryStream())
                {
                    using (var bitmap_ = writer.Write(content))
                    {
                        bitmap_.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                        using (var reloaded = new System.Drawing.Bitmap(memory))
                        {
                            bitmap = new System.Drawing.Bitmap(reloaded);
                        }
                    }
                }

                return bitmap;
            }
        }
        #endregion

        /// <summary>
        /// Saves the device's connection payload as a .mpdconfig text file, with a name suggested
        /// from the operator and device names.
        /// </summary>
        private void Download_Button_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "MPD Config file (*.mpdconfig)|*.mpdconfig";
            saveFileDialog.AddExtension = true;
            saveFileDialog.FileName = GenerateSlug(ViewModel.OperatorMPD.OperatorUserName + "-" + ViewModel.OperatorMPD.Name) + ".mpdconfig";

            // Check if the user presses OK
            if (saveFileDialog.ShowDialog() == true)
            {
                // Same Base64 text as the QR content, so the file and the QR carry the same
                // payload.
                var data = System.Convert.ToBase64String(ViewModel.QrInfo.ToByteArray());
                File.WriteAllText(saveFileDialog.FileName, data);
            }

        }

        /// <summary>
        /// Builds a file name stem. For "North Ops - Van 12" it lowercases to "north ops - van 12",
        /// strips other characters, collapses whitespace, cuts to 45 characters and turns each
        /// remaining space into a hyphen, giving "north-ops---van-12".
        /// </summary>
        private string GenerateSlug(string phrase)
        {
            string str = RemoveAccent(phrase).ToLower();

            // Also removes the question marks that RemoveAccent leaves for characters it could not
            // map to ASCII.
            str = Regex.Replace(str, "[^a-z0-9\\s-]", "");

            str = Regex.Replace(str, "\\s+", " ").Trim();

            // The cut can land after a space, so Trim runs again before spaces become hyphens,
            // keeping the slug from ending in "-".
            str = str.Substring(0, str.Length <= 45 ? str.Length : 45).Trim();

            str = Regex.Replace(str, "\\s", "-");

            return str;
        }

        /// <summary>
        /// Encodes with the code page named "Cyrillic" and decodes the bytes as ASCII. Any byte
        /// above 127 comes back as '?', which GenerateSlug then strips.
        /// </summary>
        string RemoveAccent(string txt)
        {
            var bytes = Encoding.GetEncoding("Cyrillic").GetBytes(txt);
            return Encoding.ASCII.GetString(bytes);
        }
    }
}
