using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoRo
{
    /// <summary>
    /// Polls the reader on a background task and turns reader states into connect, disconnect,
    /// read, write and error events. Events are raised from the poll thread.
    /// </summary>
    public class UsbDeviceHandler
    {
        #region Event handlers

        public delegate void UsbDeviceEvent();
        public event UsbDeviceEvent Usb_DeviceConnectedEvent;
        public event UsbDeviceEvent Usb_DeviceDisconnectedEvent;

        public delegate void NfcDataEvent(RawCard rawCard);
        public event NfcDataEvent Nfc_CardReadEvent;

        public delegate void NfcWriteEvent(bool success);
        public event NfcWriteEvent Nfc_CardWriteEvent;

        public event UsbDeviceEvent HidErrorEvent;

        #endregion

        internal enum UsbState
        {
            IDLE = 0x00,
            CARD_READ = 0x01,
            CARD_WRITE_REQUEST = 0x02,
            CARD_CLEAR_REQUEST = 0x03,
            BLE_CONNECTED = 0x04
        };

        // Global vars
        internal UsbState HandlerState = UsbState.IDLE;
        internal RawCard RawCard { get; set; }
        private SytaroUsbEncoder _parentDevice;
        private SytaroFileStream _usbFileStream;

        /// <summary>
        /// Volatile because Stop and Start run on the caller's thread while HandleUsb reads it on
        /// the poll thread.
        /// </summary>
        private volatile bool isRunning = false;
        private CancellationTokenSource _cancelToken;

        // IO gate: while set, the poll loop does not talk to the reader.
        private volatile bool _ioSuspended = false;

        private bool _isUsbConnected = false;
        public bool IsUsbConnected
        {
            get
            {
                return _isUsbConnected;
            }
            protected set
            {
                // Do not report a new connection while IO is suspended.
                bool becameConnected = value && value != _isUsbConnected;
                bool becameDisconnected = !value && value != _isUsbConnected;
                // A connect arriving while IO is suspended is dropped without storing true, so the
                // connect event fires once IO resumes and the next tick sets it again.
                if (becameConnected && _ioSuspended) { return; }

                _isUsbConnected = value;
                if (becameConnected) { OnUsb_DeviceConnectedEvent(); }
                else if (becameDisconnected) { OnUsb_DeviceDisconnectedEvent(); }
            }
        }

        public UsbDeviceHandler(SytaroUsbEncoder parent)
        {
            _parentDevice = parent;
            _usbFileStream = new SytaroFileStream(parent);
        }

        /// <summary>
        /// Async void: exceptions from the poll task are not observable by the caller. A second
        /// Start while running does nothing.
        /// </summary>
        public async void Start()
        {
            if (!isRunning)
            {
                isRunning = true;
                _cancelToken = new CancellationTokenSource();
                CancellationToken loopCancel = _cancelToken.Token;
                await Task.Run(() => HandleUsb(loopCancel), loopCancel);
            }
        }

        public void Stop()
        {
            // Setting the gate first quiets the loop even before it sees the token cancelled; the
            // token ends the loop of this Start even if a later Start sets isRunning again.
            _ioSuspended = true;
            if (_cancelToken != null)
            {
                using (_cancelToken)
                {
                    _cancelToken.Cancel();
                }
            }
            // After Stop, Start can run again, but ResumeIo must also be called or the new loop
            // stays suspended.
            _cancelToken = null;
            isRunning = false;
        }

        /// <summary>
        /// Stop talking to the reader, drop the cached card and report a
        /// disconnect if the device was connected.
        /// </summary>
        public void YieldConnection()
        {
            _ioSuspended = true;
            HandlerState = UsbState.IDLE;
            RawCard = null;
            if (_isUsbConnected)
            {
                _isUsbConnected = false;
                OnUsb_DeviceDisconnectedEvent();
            }
        }

        /// <summary>
        /// Re-enable IO after YieldConnection. The next poll tick will detect a still-attached
        /// device and raise Usb_DeviceConnected as if it just appeared.
        /// </summary>
        public void ResumeIo()
        {
            _ioSuspended = false;
        }

        /// <summary>
        /// Abandon the cached card, reset the state and report a disconnect so
        /// that the next poll tick announces the device again.
        /// </summary>
        public void ForceReconnectSession()
        {
            // Unlike YieldConnection this leaves IO enabled, so the very next successful tick
            // raises the connect event again.
            HandlerState = UsbState.IDLE;
            RawCard = null;
            if (_isUsbConnected)
            {
                _isUsbConnected = false;
                OnUsb_DeviceDisconnectedEvent();
            }
        }

        #region Event Handling

        internal virtual void OnUsb_DeviceConnectedEvent()
        {
            Usb_DeviceConnectedEvent?.Invoke();
        }
        internal virtual void OnUsb_DeviceDisconnectedEvent()
        {
            Usb_DeviceDisconnectedEvent?.Invoke();
        }

        internal virtual void OnNfc_CardReadEvent(RawCard rawCard)
        {
            Nfc_CardReadEvent?.Invoke(rawCard);
        }
        internal virtual void OnNfc_CardWriteEvent(bool success)
        {
            Nfc_CardWriteEvent?.Invoke(success);
        }

        internal virtual void OnHidErrorEvent()
        {
            HidErrorEvent?.Invoke();
        }

        #endregion

        #region USB
        /// <summary>
        /// Each tick sleeps 200 ms; an absent device backs off 3 s and an exception 1 s.
        /// </summary>
        private void HandleUsb(CancellationToken loopCancel)
        {
            // Each loop keeps the token of the Start that launched it, so a loop left over from an
            // earlier Stop ends even when a later Start sets isRunning again.
            while (isRunning && !loopCancel.IsCancellationRequested)
            {
                try
                {
                    if (_ioSuspended)
                    {
                        // IO is suspended. Do not talk to the firmware —
                        // just make sure our connection surface is quiet and idle.
                        if (_isUsbConnected)
                        {
                            _isUsbConnected = false;
                            OnUsb_DeviceDisconnectedEvent();
                        }
                        Thread.Sleep(200);
                        continue;
                    }

                    bool devicePresent = _parentDevice.usbDevice.IsDeviceConnected;
                    if (!devicePresent)
                    {
                        IsUsbConnected = false;
                        Thread.Sleep(3000);
                        continue;
                    }

                    // While a BLE link is active the reader is not polled, but the connection flag
                    // is still refreshed below.
                    if (HandlerState != UsbState.BLE_CONNECTED)
                    {
                        byte readerState = _parentDevice.pollNfc();
                        ProcessNfc(readerState);
                    }

                    Thread.Sleep(200);

                    // Re-check the gate after the poll cycle; YieldConnection may have run mid-flight
                    // and we should not overwrite its disconnect signal with a rebound true.
                    if (!_ioSuspended && _parentDevice.usbDevice.IsDeviceConnected)
                    {
                        // Setting true every tick is harmless: the setter only raises the event on
                        // a change from false.
                        IsUsbConnected = true;
                    }
                }
                catch (Exception ex)
                {
                    UsbApiLog.Error("USB poll loop exception: " + ex.Message, ex);
                    // Any failure is reported as a disconnect, so a later good tick raises a fresh
                    // connect event.
                    IsUsbConnected = false;
                    Thread.Sleep(1000);
                }
            }
        }
        #endregion

        #region NFC
        private void ProcessNfc(byte readerState)
        {
            // Reader state 1 acts on the card according to HandlerState; only an IDLE handler
            // reads, so one presented card is read once until state 0 resets it.
            if (readerState == SytaroUsbEncoder.RDR_STATE_CARD_READ && HandlerState == UsbState.IDLE)
            {
                try
                {
                    _usbFileStream.ReadAllFilesFromCard(out var userFile, out var priFile,
                        out var audFile, out var cryFile);

                    RawCard rawCard = new RawCard() { UserFile = userFile.ToArray(), PrivilegeFile = priFile.ToArray(), 
                                                            AuditFile = audFile.ToArray(), CryptoFile = cryFile.ToArray() };

                    // CARD_READ stops repeat reads of the same card on later ticks.
                    HandlerState = UsbState.CARD_READ;
                    OnNfc_CardReadEvent(rawCard);
                }
                catch (Exception)
                {
                    UsbApiLog.Warn("Error reading card from USB enrollment reader");

                    // Clear on error
                    if (!_usbFileStream.clearAllFilesOnCard())
                    {
                        OnHidErrorEvent();
                        HandlerState = UsbState.IDLE;
                        return;
                    }
                }
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_CARD_READ && HandlerState == UsbState.CARD_WRITE_REQUEST)
            {
                // Writes happen on every tick with state 1 until the reader reports 3 or 4; a null
                // RawCard makes this a no-op.
                if (RawCard != null)
                {
                    if (!_usbFileStream.WriteUpdatesToCard(RawCard))
                    {
                        OnHidErrorEvent();
                        HandlerState = UsbState.IDLE;
                        return;
                    }
                }
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_CARD_READ && HandlerState == UsbState.CARD_CLEAR_REQUEST)
            {
                if (!_usbFileStream.clearAllFilesOnCard())
                {
                    OnHidErrorEvent();
                    HandlerState = UsbState.IDLE;
                    return;
                }
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_WRITE_SUCCESS)
            {
                OnNfc_CardWriteEvent(true);
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_WRITE_FAILED && HandlerState == UsbState.CARD_WRITE_REQUEST)
            {
                OnNfc_CardWriteEvent(false);
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_IDLE && HandlerState == UsbState.CARD_WRITE_REQUEST)
            {
                HandlerState = UsbState.IDLE;
            }
            else if (readerState == SytaroUsbEncoder.RDR_STATE_IDLE)
            {
                // Reset state
                HandlerState = UsbState.IDLE;
            }
        }
        #endregion
    }
}
