/*
 * Runs the license dialog. It loads the server's current license on construction and lets the user
 * pick a .lic file, whose bytes go to the license provider. It then reloads the current license so
 * the view shows the result. LicenseUpdated turns true when the processed license has a different
 * id from the one loaded before. The expiration text is derived from CurrentLicense, and closing
 * through CloseCommand returns false.
 */
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Communication.Common;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using LandeVex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Splat;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using Sytaro.LandeLin.Views;
using Sytaro.Client.Contracts;
using Sytaro.LandeLin.Extensions;
using System.Security.Cryptography.X509Certificates;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    public class ManageLicensesViewModel : CustomDialogViewModel<bool>, IRoutableViewModel, IEnableLogger
    {
		private ICustomDialogManager _dialogManager;
		private ILicenseProvider _licenseProvider;

        public ReactiveCommand<Unit, Unit> CloseCommand;
        public ReactiveCommand<Unit, Unit> UpdateLicenseCommand { get;  private set; }
        public ReactiveCommand<Unit, Unit> LoadCurrentLicense;

        private string _title;
        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }

        private LicenseValidation _currentLicense;
        public LicenseValidation CurrentLicense
        {
            get { return _currentLicense; }
            set { this.RaiseAndSetIfChanged(ref _currentLicense, value); }
        }

        private bool _licenseUpdated;
        public bool LicenseUpdated
        {
            get { return _licenseUpdated; }
            set { this.RaiseAndSetIfChanged(ref _licenseUpdated, value); }
        }

        private readonly ObservableAsPropertyHelper<string> _licenseExpirationText;
        public string LicenseExpirationText => _licenseExpirationText.Value;


        public ManageLicensesViewModel(IScreen screen, ILicenseProvider licenseProvider = null)
		{
            LicenseUpdated = false;
            _licenseProvider = licenseProvider ?? Locator.Current.GetService<ILicenseProvider>();

            // Replaces CurrentLicense with the server's license; it runs once at construction and
            // again after each successful update.
            LoadCurrentLicense = ReactiveCommand.CreateFromTask(async _ =>
            {
                var license = await _licenseProvider.GetServerLicenseAsync();
                CurrentLicense = license;
            });
            // A failed load is only logged, and CurrentLicense keeps its previous value.
            LoadCurrentLicense.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("ManageLicense: Error loading license", ex);
            });
            // Subscribing is what starts the first load; the constructor does not wait for it to
            // finish.
            LoadCurrentLicense.Execute().Subscribe();

            // An empty path from a cancelled dialog skips processing, so LicenseUpdated stays as
            // it was.
            UpdateLicenseCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var licenseFilePath = LoadLicenseFile();

                if (!string.IsNullOrEmpty(licenseFilePath))          
                {
                    // The whole file is read into memory and sent as bytes.
                    var result = await _licenseProvider.ProcessLicenseAsync(File.ReadAllBytes(licenseFilePath));
                    // Check if license is new
                    if (result.LicenseId != CurrentLicense.LicenseId)
                    {
                        LicenseUpdated = true;
                    }
                    
                }
            });

            // Each successful update emits once; after a one-second delay on the main thread
            // scheduler, the current license is reloaded. A failed update emits nothing and so
            // triggers no reload.
            UpdateLicenseCommand
                .Delay(TimeSpan.FromSeconds(1), RxApp.MainThreadScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .SelectMany(a => LoadCurrentLicense.Execute())
                .Subscribe();

			// Update failures, including file read and provider errors, are logged and go no
			// further.
			UpdateLicenseCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("ManageLicense: Error updating license", ex);
            });
          
            // Closes with false, and a thrown exception also closes with false.
            CloseCommand = ReactiveCommand.Create(() =>
            {
                Close(false);
            });

            CloseCommand.ThrownExceptions.Subscribe(a =>
            {
                Close(false);
            });

            CloseCommand.Subscribe();

            // Only a non-null license whose expiration is above DateTime.MinValue and more than 90
            // days before DateTime.MaxValue produces text. The text has a two-digit day, the full
            // month name in the current culture and a four-digit year. Any other value leaves the
            // text as it was, which is null before the first match.
            this.WhenAnyValue(x => x.CurrentLicense)
                .WhereNotNull()
                .Where(x => x.LicenseExpiration > DateTime.MinValue && x.LicenseExpiration < DateTime.MaxValue.AddDays(-90))
                .Select(x => $"Expiration: {x.LicenseExpiration.ToString("dd MMMM yyyy")}")
               .ToProperty(this, x => x.LicenseExpirationText, out _licenseExpirationText);


        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog result is false.
        /// </summary>
        public string LoadLicenseFile()
        {
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".lic"; // Default file extension
            dlg.Filter = "License Files|*.lic"; // Filter files by extension

            // Show open file dialog box
            bool result = dlg.ShowDialog().GetValueOrDefault(true);

            // Process open file dialog box results
            if (result == true)
            {
                return dlg.FileName;
            }
            return string.Empty;

        }

        #region Interfaces

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment ReactiveUI uses for this dialog when navigating.
        /// </summary>
        public string UrlPathSegment { get { return "managelicensedialog"; } }


        #endregion
    }
}
