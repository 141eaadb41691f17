/*
 * Declares the contract for a routable view model that edits digital ID settings. It holds a
 * loaded configuration, commands that fetch settings, save, and add or load a logo as Media, a
 * save confirmation interaction, and the list of header types offered.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDigitalIdSettingsViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }

        #endregion

        #region Reactive Commands
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        /// <summary>
        /// Takes a string prompt and yields a bool answer from whichever handler the view
        /// registers.
        /// </summary>
        Interaction<string, bool> SaveConfirmation { get; }
        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }
        ReactiveCommand<Unit, Media> AddDigitalIdLogoCommand { get; }
        ReactiveCommand<Unit, Media> LoadDigitalIdLogoCommand { get; }

        #endregion

        #region Viewmodel Properties

        SytaroConfiguration Configuration { get; }
        bool HasManagementPermissions { get; }
        DigitalIdHeaderType[] DigitalIdHeaderTypes { get; }

        #endregion
    }
}
