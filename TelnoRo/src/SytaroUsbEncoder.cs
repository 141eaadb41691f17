/*
 * Owns the HID link to an enrollment reader and decides, through an ownership lock object, when
 * this instance may hold that link open. A self-rearming one-shot timer runs
 * CheckOwnershipAndConnection, which opens, keeps or yields the HID handle. That choice depends on
 * device presence, the lock status and the _preferOwnership and allowReconnect flags, and
 * OwnershipStateChanged is raised when the derived state changes. Callers claim or give up the
 * reader through RequestOwnership and ReleaseOwnership, and those paths serialize with the timer
 * on _ownershipSync. The lower methods send single reader commands such as state polls, clears and
 * write-state updates, and count consecutive failed polls so a hung reader gets reported.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoRo
{
    public class SytaroUsbEncoder
    {
        private static readonly int OwnershipCheckIntervalMs = 300;
        private static readonly int OwnershipConnectRetryMs = 250;
        /// <summary>
        /// RequestOwnership keeps retrying the HID open for this long, pausing 250 ms between
        /// attempts.
        /// </summary>
        private static readonly TimeSpan OwnershipConnectTimeout = TimeSpan.FromSeconds(15);

        private static readonly int PostConnectSettleMs = 300;
        /// <summary>
        /// After a steal, both the pause in RequestOwnership and the connect cooldown of the timer
        /// last this long.
        /// </summary>
        private static readonly int PostStealYieldWaitMs = 750;

        internal const byte RDR_STATE_IDLE = 0x00;
        internal const byte RDR_STATE_CARD_READ = 0x01;
        internal const byte RDR_STATE_CARD_WRITTEN = 0x02;
        internal const byte RDR_STATE_WRITE_SUCCESS = 0x03;
        internal const byte RDR_STATE_WRITE_FAILED = 0x04;
        public UsbDeviceHandler handler;
        internal UsbDevice usbDevice;
        /// <summary>
        /// Cleared only by Usb_DisconnectDevice. Together with _preferOwnership, it gates every HID
        /// open through CanOpenHid and the timer's lock acquisition.
        /// </summary>
        private bool allowReconnect = true;
        private System.Threading.Timer timer = null;
        private readonly UsbEncoderOwnershipLock _ownershipLock;
        private readonly object _ownershipSync = new object();
        /// <summary>
        /// Cleared by ReleaseOwnership and Usb_DisconnectDevice, and set again only by
        /// RequestOwnership. While it is false and the lock is free, the timer yields HID instead
        /// of acquiring the lock.
        /// </summary>
        private bool _preferOwnership = true;
        /// <summary>
        /// Until this moment the timer will not open HID even when the lock is ours, which leaves
        /// the first post-steal connect to RequestOwnership.
        /// </summary>
        private DateTime _stealCooldownUntilUtc = DateTime.MinValue;
        private UsbEncoderOwnershipState _ownershipState = UsbEncoderOwnershipState.NotPresent;

        public class FirmwareProgress
        {
            public int Progress { get; internal set; }
            public bool Complete { get; internal set; }
        }

        public delegate void OwnershipStateChangedHandler(UsbEncoderOwnershipState state);


        public SytaroUsbEncoder() : this(null)
        {
        }

        // Internal polling failure tracking. The reader can stall (USB stays
        // enumerated and HasOpenHandle stays true, but it stops answering HID
        // reports). To help reproduce/diagnose that state we count consecutive
        // failed reader state polls and emit a sustained error once it crosses a
        // threshold, rather than silently returning the same result forever.
        private int _consecutivePollFailures = 0;
        private bool _unresponsiveWarningLogged = false;

        private static readonly int UnresponsiveReaderPollThreshold = 15;

        /// <summary>
        /// A null lock argument gets a fresh UsbEncoderOwnershipLock. The timer starts here, so
        /// ownership checks run from construction onward, the first one after 100 ms.
        /// </summary>
        public SytaroUsbEncoder(UsbEncoderOwnershipLock ownershipLock)
        {
            handler = new UsbDeviceHandler(this);
            usbDevice = new UsbDevice();
            _ownershipLock = ownershipLock ?? new UsbEncoderOwnershipLock();
            setupAutoReconnectTimer(100);
        }

        /// <summary>HID type of the device last connected (SytaroENR or WaveLynxENR).</summary>
        public USBDeviceType DeviceType => usbDevice.DeviceType;

        public UsbEncoderOwnershipState OwnershipState
        {
            get { return _ownershipState; }
            // Raises the event only on an actual change, and copies the delegate to a local before
            // the null check so a concurrent unsubscribe cannot cause a null call. Except on the
            // Usb_DisconnectDevice path, this is set while _ownershipSync is held, so handlers run
            // under that lock, often on the timer thread.
            private set
            {
                if (_ownershipState == value)
                    return;

                _ownershipState = value;
                UsbApiLog.Info("USB enrollment ownership state: " + value);
                var handler = OwnershipStateChanged;
                if (handler != null)
                    handler(value);
            }
        }

        public event OwnershipStateChangedHandler OwnershipStateChanged;

        /// <summary>
        /// Does nothing unless CanOpenHid allows it. Otherwise it drops any current handle and
        /// connects again, without the settle pause, session reset or state update that
        /// TryConnectAndSettle performs.
        /// </summary>
        public void Usb_ReconnectDevice()
        {
            if (!CanOpenHid())
                return;

            if (handler.IsUsbConnected)
            {
                usbDevice.Disconnect();
            }

            allowReconnect = true;
            usbDevice.Connect();
        }

        public void Usb_DisconnectDevice()
        {
            // Both flags are cleared first so a timer tick arriving during shutdown will not
            // reopen HID. The timer itself keeps running after this method returns.
            allowReconnect = false;
            _preferOwnership = false;
            try
            {
                YieldHidOwnership();
            }
            catch (Exception)
            {
                // Best-effort handshake during shutdown.
            }

            try
            {
                handler.Stop();
            }
            catch (Exception)
            {
            }

            _ownershipLock.Release();
            UpdateOwnershipState();
        }

        /// <summary>
        /// Calls Steal on the ownership lock, then waits out the post-steal cooldown and tries to
        /// open HID. Returns false if Steal fails, or if HID is not open and owned before
        /// OwnershipConnectTimeout runs out.
        /// </summary>
        public bool RequestOwnership()
        {
            UsbApiLog.Info("Requesting USB enrollment reader ownership");
            lock (_ownershipSync)
            {
                _preferOwnership = true;
                allowReconnect = true;

                if (!_ownershipLock.Steal())
                {
                    UpdateOwnershipState();
                    UsbApiLog.Warn("Failed to steal USB enrollment ownership lock");
                    return false;
                }

                // The cooldown stops the timer from connecting while this thread sleeps. The sleep
                // is outside the lock, so timer ticks can still run and refresh the lock
                // meanwhile.
                _stealCooldownUntilUtc = DateTime.UtcNow + TimeSpan.FromMilliseconds(PostStealYieldWaitMs);
                UpdateOwnershipState();
            }

            System.Threading.Thread.Sleep(PostStealYieldWaitMs);

            // True only once TryConnectAndSettle succeeds while the lock is still ours. Losing the
            // lock during the wait ends the attempt early with false.
            var opened = TryOpenHidAfterOwnershipClaim(OwnershipConnectTimeout);
            UsbApiLog.Info(opened
                ? "USB enrollment reader ownership acquired and HID opened"
                : "USB enrollment ownership claimed but HID open did not complete within timeout");
            return opened;
        }

        /// <summary>
        /// HID is yielded before the lock is released, so the handle is already closed when the
        /// lock becomes free. allowReconnect stays true, but with _preferOwnership false the timer
        /// will not reacquire the lock.
        /// </summary>
        public bool ReleaseOwnership()
        {
            UsbApiLog.Info("Releasing USB enrollment reader ownership");
            lock (_ownershipSync)
            {
                _preferOwnership = false;
                YieldHidOwnership();
                var released = _ownershipLock.Release();
                UpdateOwnershipState();
                return released;
            }
        }

        public void Nfc_ForceCardReadWrite()
        {
            forceCardReadClearNfc();
            handler.HandlerState = UsbDeviceHandler.UsbState.IDLE;
        }

        public void Nfc_WriteData(RawCard rawCard)
        {
            // The card is stored before the request state is set, so it is already in place when
            // the new state becomes visible.
            handler.RawCard = rawCard;
            handler.HandlerState = UsbDeviceHandler.UsbState.CARD_WRITE_REQUEST;
        }

        public void Nfc_ClearData()
        {
            handler.HandlerState = UsbDeviceHandler.UsbState.CARD_CLEAR_REQUEST;
        }

        public async Task Firmware_WriteAsync(byte[] firmwareFromFile, IProgress<FirmwareProgress> progress = null)
        {
            await Task.Run(() =>
            {
                if (progress != null)
                {
                    progress.Report(new FirmwareProgress() {Progress = 100});
                }
            });
        }

        /// <summary>
        /// Each timer is one-shot (period Timeout.Infinite): it disposes itself, runs the check and
        /// then schedules a new timer. Timer-driven checks therefore never overlap, and the 300 ms
        /// gap is measured from the end of one check. A negative delay selects that regular
        /// interval.
        /// </summary>
        internal void setupAutoReconnectTimer(int initialDelayMs = -1)
        {
            int delay = initialDelayMs >= 0 ? initialDelayMs : OwnershipCheckIntervalMs;

            timer = new Timer((obj) =>
            {
                timer.Dispose();
                CheckOwnershipAndConnection();
                setupAutoReconnectTimer();
            }, null, delay, Timeout.Infinite);
        }

        /// <summary>
        /// The whole decision runs under _ownershipSync, in this order: device presence, then lock
        /// status, then whether to take a free lock. Any exception is logged and the state is
        /// recomputed, so the method returns normally and the timer keeps rearming.
        /// </summary>
        private void CheckOwnershipAndConnection()
        {
            lock (_ownershipSync)
            {
                try
                {
                    var present = usbDevice.DeviceIsConnectable();
                    if (!present)
                    {
                        // An unplugged reader closes the handle and gives up the lock if it is
                        // ours, so the lock is not held for a device that is absent.
                        YieldHidOwnership();
                        if (_ownershipLock.GetStatus() == UsbEncoderLockStatus.OwnedByUs)
                            _ownershipLock.Release();
                        OwnershipState = UsbEncoderOwnershipState.NotPresent;
                        return;
                    }

                    var lockStatus = _ownershipLock.GetStatus();
                    if (lockStatus == UsbEncoderLockStatus.OwnedByOther)
                    {
                        YieldHidOwnership();
                        OwnershipState = UsbEncoderOwnershipState.OwnedByOther;
                        return;
                    }

                    if (lockStatus == UsbEncoderLockStatus.OwnedByUs)
                    {
                        // A failed Refresh is treated as a lost lock: HID is closed and the state
                        // is recomputed from the lock status.
                        if (!_ownershipLock.Refresh())
                        {
                            YieldHidOwnership();
                            UpdateOwnershipState();
                            return;
                        }

                        // Connects only when allowed, not already connected and past the
                        // post-steal cooldown. The state reports OwnedByUs even if this connect
                        // fails.
                        if (CanOpenHid() &&
                            !usbDevice.IsDeviceConnected &&
                            DateTime.UtcNow >= _stealCooldownUntilUtc)
                        {
                            TryConnectAndSettle();
                        }

                        OwnershipState = UsbEncoderOwnershipState.OwnedByUs;
                        return;
                    }

                    // A free lock is taken only when this instance wants the reader. If TryAcquire
                    // fails, HID is yielded and OwnedByOther is reported.
                    if (_preferOwnership && allowReconnect)
                    {
                        if (_ownershipLock.TryAcquire())
                        {
                            if (!usbDevice.IsDeviceConnected)
                                TryConnectAndSettle();
                            OwnershipState = UsbEncoderOwnershipState.OwnedByUs;
                        }
                        else
                        {
                            YieldHidOwnership();
                            OwnershipState = UsbEncoderOwnershipState.OwnedByOther;
                        }
                        return;
                    }

                    YieldHidOwnership();
                    OwnershipState = UsbEncoderOwnershipState.Available;
                }
                catch (Exception ex)
                {
                    UsbApiLog.Error("USB ownership check error: " + ex.Message, ex);
                    UpdateOwnershipState();
                }
            }
        }

        private void UpdateOwnershipState()
        {
            if (!usbDevice.DeviceIsConnectable())
            {
                OwnershipState = UsbEncoderOwnershipState.NotPresent;
                return;
            }

            var lockStatus = _ownershipLock.GetStatus();
            if (lockStatus == UsbEncoderLockStatus.OwnedByUs)
                OwnershipState = UsbEncoderOwnershipState.OwnedByUs;
            else if (lockStatus == UsbEncoderLockStatus.OwnedByOther)
                OwnershipState = UsbEncoderOwnershipState.OwnedByOther;
            else
                OwnershipState = UsbEncoderOwnershipState.Available;
        }

        private bool CanOpenHid()
        {
            return _preferOwnership &&
                   allowReconnect &&
                   _ownershipLock.GetStatus() == UsbEncoderLockStatus.OwnedByUs;
        }

        /// <summary>
        /// Best effort: handler errors are logged, but the device is still closed. Either the
        /// connected flag or a remaining handle triggers Disconnect, so a handle left open after
        /// the flag went false still gets closed.
        /// </summary>
        private void YieldHidOwnership()
        {
            try
            {
                if (handler != null)
                    handler.YieldConnection();
            }
            catch (Exception ex)
            {
                UsbApiLog.Error("USB yield connection error: " + ex.Message, ex);
            }

            if (usbDevice.IsDeviceConnected || usbDevice.HasOpenHandle)
                usbDevice.Disconnect();
        }

        /// <summary>
        /// Returns true once the reader is open and the handler has resumed. An already connected
        /// device only has its I/O resumed, without a new session.
        /// </summary>
        private bool TryConnectAndSettle()
        {
            if (!CanOpenHid())
                return false;

            if (!usbDevice.DeviceIsConnectable())
                return false;

            if (usbDevice.IsDeviceConnected)
            {
                if (handler != null)
                    handler.ResumeIo();
                return true;
            }

            if (!usbDevice.Connect())
                return false;

            // Callers hold _ownershipSync during this 300 ms pause. Usb_DisconnectDevice clears
            // the flags without that lock, and the lock status is read again, so CanOpenHid is
            // checked after the pause. A newly opened handle is closed if ownership was lost.
            Thread.Sleep(PostConnectSettleMs);

            if (!CanOpenHid())
            {
                YieldHidOwnership();
                return false;
            }

            if (handler != null)
            {
                handler.ForceReconnectSession();
                handler.ResumeIo();
            }

            return usbDevice.IsDeviceConnected;
        }

        /// <summary>
        /// Takes _ownershipSync only for each attempt, so timer ticks can run during the 250 ms
        /// pauses. Stops early with false once the lock is no longer ours. At the deadline the
        /// state is recomputed, and the result is true only if HID is open and the state is
        /// OwnedByUs.
        /// </summary>
        private bool TryOpenHidAfterOwnershipClaim(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < deadline)
            {
                lock (_ownershipSync)
                {
                    if (_ownershipLock.GetStatus() != UsbEncoderLockStatus.OwnedByUs)
                    {
                        UpdateOwnershipState();
                        return false;
                    }

                    if (TryConnectAndSettle())
                    {
                        OwnershipState = UsbEncoderOwnershipState.OwnedByUs;
                        return true;
                    }
                }

                Thread.Sleep(OwnershipConnectRetryMs);
            }

            lock (_ownershipSync)
            {
                UpdateOwnershipState();
                return usbDevice.IsDeviceConnected && OwnershipState == UsbEncoderOwnershipState.OwnedByUs;
            }
        }

        internal bool forceCardReadClearNfc()
        {
            var txBuf = new[] {Constants.CMD_CARD_READ_CLEAR, (byte) 0x00};

            // The result reflects only whether the command was written. The reply is read off, but
            // its content does not affect the return value.
            if (!usbDevice.Write(txBuf))
            {
                // write failed
                return false;
            }
            else
            {
                // we need to clear the response
                byte[] rxBuf;
                usbDevice.Read(out rxBuf);
                return true;
            }
        }

        /// <summary>
        /// Returns the reader state from byte 2 of a reply that echoes CMD_RDR_STATE. A failed
        /// write returns 0xFF, while a missing or malformed reply returns RDR_STATE_IDLE, so
        /// callers see an unresponsive reader as idle. Both cases count toward the hung-reader
        /// threshold.
        /// </summary>
        internal byte pollNfc()
        {
            var txBuf = new[] {Constants.CMD_RDR_STATE, (byte) 0x00};

            if (!usbDevice.Write(txBuf))
            {
                RecordPollFailure("USB write failed while polling reader state (CMD_RDR_STATE) — HID handle may be lost");
                return 0xFF;
            }

            byte[] rxBuf;
            usbDevice.Read(out rxBuf);
            if (rxBuf != null && rxBuf.Length > 2 && rxBuf[0] == Constants.CMD_RDR_STATE)
            {
                RecordPollSuccess();
                return rxBuf[2];
            }

            RecordPollFailure("USB poll response missing/invalid for CMD_RDR_STATE (reader not responding): " +
                              DescribePollResponse(rxBuf));
            return RDR_STATE_IDLE;
        }

        private static string DescribePollResponse(byte[] response)
        {
            if (response == null)
                return "null";
            if (response.Length == 0)
                return "empty (read timed out / not connected)";
            return response.Length + " byte(s): " + UsbDevice.ByteArrayToHexString(response);
        }

        private void RecordPollFailure(string reason)
        {
            _consecutivePollFailures++;

            // Log the first occurrence immediately, then throttle to keep the log file manageable.
            UsbApiLog.WarnThrottled("usb-poll-failure",
                string.Format("{0} (consecutive failed polls: {1})", reason, _consecutivePollFailures),
                TimeSpan.FromSeconds(5));

            // The error fires once per failure streak, at the 15th consecutive failure. If every
            // failure is a 500 ms read timeout, that is about 7.5 s of unanswered reads.
            if (!_unresponsiveWarningLogged && _consecutivePollFailures >= UnresponsiveReaderPollThreshold)
            {
                _unresponsiveWarningLogged = true;
                UsbApiLog.Error(string.Format(
                    "USB enrollment reader has not responded to {0} consecutive reader state polls — reader appears hung. " +
                    "HasOpenHandle={1}, IsDeviceConnected={2}, OwnershipState={3}. Likely a device hang.  Unplug/replug to power cycle is probably required.",
                    _consecutivePollFailures,
                    usbDevice.HasOpenHandle,
                    usbDevice.IsDeviceConnected,
                    OwnershipState));
            }
        }

        /// <summary>
        /// The recovery message appears only after the hung-reader error was logged, so each such
        /// error gets at most one recovery line.
        /// </summary>
        private void RecordPollSuccess()
        {
            if (_unresponsiveWarningLogged)
            {
                UsbApiLog.Info(string.Format(
                    "USB enrollment reader responded again after {0} consecutive failed polls. Communication recovered.",
                    _consecutivePollFailures));
            }

            _consecutivePollFailures = 0;
            _unresponsiveWarningLogged = false;
        }

        /// <summary>
        /// True only when the command is written and the reply is an RSP_MESSAGE whose byte 2 is
        /// VAL_SUCCESS.
        /// </summary>
        public bool setCardWriteState()
        {
            var txBuf = new[] {Constants.CMD_RDR_STATE, (byte) 0x01, RDR_STATE_CARD_WRITTEN};

            if (!usbDevice.Write(txBuf))
            {
                return false;
            }

            byte[] rxBuf;
            usbDevice.Read(out rxBuf);
            if (rxBuf == null || rxBuf.Length == 0 || rxBuf[0] != Constants.RSP_MESSAGE ||
                rxBuf[2] != Constants.VAL_SUCCESS)
            {
                return false;
            }

            return true;
        }

        internal bool clearFileData(byte file)
        {
            var buff = new[] {Constants.CMD_CLEAR_DATA, (byte) 0x01, file};

            if (!usbDevice.Write(buff))
            {
                return false;
            }

            // Get response
            byte[] rxBuf;
            usbDevice.Read(out rxBuf);
            if (rxBuf == null || rxBuf.Length == 0 || rxBuf[0] != Constants.RSP_MESSAGE ||
                rxBuf[2] != Constants.VAL_SUCCESS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns any reply into a status byte: byte 2 of an RSP_MESSAGE, or VAL_FAILED for a null,
        /// empty or other-typed reply. Callers compare the result only against VAL_SUCCESS.
        /// </summary>
        internal byte checkResponseSuccess(byte[] resp)
        {
            if (resp != null && resp.Length != 0 && resp[0] == Constants.RSP_MESSAGE)
            {
                return resp[2];
            }

            return Constants.VAL_FAILED;
        }
    }
}
