using System;
using System.Threading.Tasks;
using Splat;
using Sytaro.Client.Entities;
using TelnoRo;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// The USB card encoder driven through TelnoRo: the card files the server builds for a
    /// credential are written to the presented card, or the card is wiped, and the server is told
    /// when that succeeded. With no encoder attached nothing is connected and nothing is written.
    /// </summary>
    public class USBDeviceManager : IUSBDeviceManager, IEnableLogger
    {
        /// <summary>
        /// How long a card may take to be presented and written.
        /// </summary>
        private static readonly TimeSpan CardTimeout = TimeSpan.FromSeconds(30);

        private readonly SytaroUsbEncoder _encoder;
        private readonly ICredentialProvider _credentialProvider;

        public USBDeviceManager(ICredentialProvider credentialProvider = null)
        {
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _encoder = new SytaroUsbEncoder();
            _encoder.handler.Start();
        }

        public bool USBConnected => _encoder.handler.IsUsbConnected;

        public WriteToCardInfo ClearData(int credentialId)
        {
            return RunOnCardAsync(() => _encoder.Nfc_ClearData(), async () =>
            {
                await _credentialProvider.CredentialWipedFromCardAsync(credentialId);
                return await _credentialProvider.GetCredentialAsync(credentialId);
            }).GetAwaiter().GetResult();
        }

        public async Task<WriteToCardInfo> WriteDataAsync(int credentialId, bool markAsWritten)
        {
            if (!USBConnected)
                return new WriteToCardInfo { WriteToCardState = WriteToCardState.TIMEOUT };

            var cardUpdates = await _credentialProvider.BuildCardUpdatesAsync(credentialId);
            if (cardUpdates == null)
                return new WriteToCardInfo { WriteToCardState = WriteToCardState.WRITE_ERROR };

            // The audit file is emptied, so the card starts a fresh audit trail.
            var rawCard = new RawCard
            {
                UserFile = cardUpdates.UserFile,
                PrivilegeFile = cardUpdates.PrivilegeFile,
                AuditFile = new byte[0]
            };
            return await RunOnCardAsync(() => _encoder.Nfc_WriteData(rawCard), async () =>
            {
                if (markAsWritten)
                    await _credentialProvider.CredentialWrittenToCardAsync(credentialId);
                return await _credentialProvider.GetCredentialAsync(credentialId);
            });
        }

        /// <summary>
        /// Starts a card operation and waits for the encoder to report it done; a failed write is
        /// a write error, no answer within the timeout a timeout.
        /// </summary>
        private async Task<WriteToCardInfo> RunOnCardAsync(Action start, Func<Task<Credential>> onSuccess)
        {
            if (!USBConnected)
                return new WriteToCardInfo { WriteToCardState = WriteToCardState.TIMEOUT };

            // TelnoRo reports the write on its poll thread and the card is read again there: from another thread the poll
            // loop could write or clear the card once more between the read clear and the request's end, and the card
            // would then never be read again. Without an answer the request is ended here.
            var written = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            UsbDeviceHandler.NfcWriteEvent onWrite = success =>
            {
                if (written.TrySetResult(success))
                    _encoder.Nfc_ForceCardReadWrite();
            };
            _encoder.handler.Nfc_CardWriteEvent += onWrite;
            try
            {
                start();
                var finished = await Task.WhenAny(written.Task, Task.Delay(CardTimeout));
                if (finished != written.Task)
                    return new WriteToCardInfo { WriteToCardState = WriteToCardState.TIMEOUT };
                if (!written.Task.Result)
                    return new WriteToCardInfo { WriteToCardState = WriteToCardState.WRITE_ERROR };
                return new WriteToCardInfo { WriteToCardState = WriteToCardState.SUCCESS, UpdatedCredential = await onSuccess() };
            }
            catch (Exception ex)
            {
                this.Log().ErrorException("Error on the USB card encoder", ex);
                return new WriteToCardInfo { WriteToCardState = WriteToCardState.WRITE_ERROR };
            }
            finally
            {
                _encoder.handler.Nfc_CardWriteEvent -= onWrite;
                if (written.TrySetCanceled())
                    _encoder.Nfc_ForceCardReadWrite();
            }
        }
    }
}
