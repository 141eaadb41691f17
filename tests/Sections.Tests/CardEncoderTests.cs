using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using WriteToCardState = Sytaro.Client.Entities.WriteToCardState;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.LandeLin.Providers;
using TelnoRo;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// Writing a credential to a card on the USB card encoder (the stand-in of stubs/UsbEncoder, switched on by
    /// SYTARO_USB_ENCODER) and wiping it, as the credential editor does through the client's USB device manager.
    /// </summary>
    [Collection("Sections")]
    public class CardEncoderTests
    {
        private readonly SectionsFixture _fixture;

        public CardEncoderTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task WriteData_PutsTheServersCardFilesOnTheCard_ClearData_WipesIt_AndWithoutAnEncoderItTimesOut()
        {
            var credential = SectionsFixture.AsServer(() =>
            {
                var door = SectionsFixture.Server<IDoorService>().UpdateDoor(new Door { Name = "Archive", LockType = LockType.Mortise });
                var user = SectionsFixture.Server<IUserService>().UpdateUser(new User { FirstName = "Nils", LastName = "Berg", OrganizationId = _fixture.MasterOrganization.OrganizationId, OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
                var credentials = SectionsFixture.Server<ICredentialService>();
                var created = credentials.UpdateCredential(new Credential { UserId = user.UserId, Name = "Nils's card", CredentialStatus = CredentialStatus.Active, ExpirationDate = DateTime.UtcNow.AddYears(1) });
                int always;
                using (var context = new CommonModelContext())
                    always = context.TimeSchedules.Include(x => x.TimeIntervals).First(x => x.IsDefault && x.TimeIntervals.Any(i => i.Duration == 1440)).TimeScheduleId;
                credentials.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.Door, ItemId = door.DoorId, ParentId = created.CredentialId, TimeScheduleId = always });
                return created;
            });
            var card = Path.Combine(Path.GetTempPath(), "sytaro-card-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(card);
            Environment.SetEnvironmentVariable("SYTARO_USB_ENCODER", card);
            try
            {
                var usb = Locator.Current.GetService<IUSBDeviceManager>();
                await Eventually.True(() => usb.USBConnected, "the encoder is connected");
                var encoder = (SytaroUsbEncoder)typeof(USBDeviceManager).GetField("_encoder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(usb);
                var read = NextCardRead(encoder);

                var written = await usb.WriteDataAsync(credential.CredentialId, true);

                Assert.Equal(WriteToCardState.SUCCESS, written.WriteToCardState);
                var built = SectionsFixture.AsServer(() => SectionsFixture.Server<ICardService>().BuildCardUpdates(credential.CredentialId));
                var onCard = await read;
                Assert.Equal(built.UserFile, onCard.UserFile);
                Assert.Equal(built.PrivilegeFile, onCard.PrivilegeFile);
                Assert.Empty(onCard.AuditFile);
                Assert.NotEmpty(WrittenPrivileges(credential.CredentialId));

                read = NextCardRead(encoder);
                Assert.Equal(WriteToCardState.SUCCESS, usb.ClearData(credential.CredentialId).WriteToCardState);
                onCard = await read;
                Assert.Empty(onCard.UserFile);
                Assert.Empty(onCard.PrivilegeFile);
                Assert.Empty(WrittenPrivileges(credential.CredentialId));

                Environment.SetEnvironmentVariable("SYTARO_USB_ENCODER", null);
                await Eventually.True(() => !usb.USBConnected, "the encoder is gone");
                Assert.Equal(WriteToCardState.TIMEOUT, (await usb.WriteDataAsync(credential.CredentialId, true)).WriteToCardState);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SYTARO_USB_ENCODER", null);
                Directory.Delete(card, true);
            }
        }

        /// <summary>
        /// The next card the encoder reads (it reads the card again after each write).
        /// </summary>
        private static Task<RawCard> NextCardRead(SytaroUsbEncoder encoder)
        {
            var read = new TaskCompletionSource<RawCard>(TaskCreationOptions.RunContinuationsAsynchronously);
            UsbDeviceHandler.NfcDataEvent onRead = null;
            onRead = rawCard =>
            {
                encoder.handler.Nfc_CardReadEvent -= onRead;
                read.TrySetResult(rawCard);
            };
            encoder.handler.Nfc_CardReadEvent += onRead;
            Task.Delay(TimeSpan.FromSeconds(30)).ContinueWith(_ => read.TrySetException(new TimeoutException("The encoder read no card")));
            return read.Task;
        }

        private static WrittenPrivilege[] WrittenPrivileges(int credentialId)
        {
            using (var context = new CommonModelContext())
                return context.WrittenPrivileges.Where(x => x.CredentialId == credentialId).ToArray();
        }
    }
}
