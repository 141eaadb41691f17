/*
 * Moves card files between the host and the reader over its HID link, using the usbDevice and
 * response helpers of the parent SytaroUsbEncoder. Every transfer starts with a three-byte command
 * that names the file. Data packets follow, laid out as type, length, sequence byte and payload,
 * where the length counts the sequence byte plus the payload. Reads repeat the request until a
 * reply carries a sequence value of 0x02 or more. Writes send a first packet, zero or more middle
 * packets and a final packet, and each one must be acknowledged. Once every requested write or
 * clear succeeds, the reader is told the card was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoRo
{
    internal class SytaroFileStream
    {
        /// <summary>
        /// The values 0 to 3 are sent as the file number byte, so reordering these members changes
        /// which card file a command addresses.
        /// </summary>
        internal enum CardFile
        {
            USER,
            PRIVILEGES,
            AUDITS,
            CRYPTOID
        }


        private SytaroUsbEncoder _parentDevice;

        internal SytaroFileStream(SytaroUsbEncoder parentDevice)
        {
            _parentDevice = parentDevice;
        }

        /// <summary>
        /// Reads the four files one after another, each as a full request-and-reply exchange.
        /// CRYPTOID is read here, but no method in this class writes or clears it.
        /// </summary>
        internal void ReadAllFilesFromCard(out List<byte> userFile, out List<byte> privilegeFile, out List<byte> auditFile,
            out List<byte> cryptoFile)
        {
            userFile = ReadSingleCardFile(CardFile.USER);
            privilegeFile = ReadSingleCardFile(CardFile.PRIVILEGES);
            auditFile = ReadSingleCardFile(CardFile.AUDITS);
            cryptoFile = ReadSingleCardFile(CardFile.CRYPTOID);
        }

        // Formats each given file for sending and sends it to the smart card.
        internal bool WriteUpdatesToCard(RawCard rawCard)
        {
            // Failures are counted instead of returning at once, so one failed file does not stop
            // the later files from being sent.
            var failedSteps = 0;
            // A null property leaves that card file untouched. An empty user or privilege array is
            // still sent, as a transfer with no payload.
            if (rawCard.UserFile != null)
            {
                if (!WriteSingleFileToCard(rawCard.UserFile.ToList(), (byte) CardFile.USER))
                    failedSteps++;
            }

            if (rawCard.PrivilegeFile != null)
            {
                if (!WriteSingleFileToCard(rawCard.PrivilegeFile.ToList(), (byte) CardFile.PRIVILEGES))
                    failedSteps++;
            }

            if (rawCard.AuditFile != null)
            {
                // Only the audit file treats an empty array as a request to clear that file on the
                // card instead of writing zero bytes.
                if (rawCard.AuditFile.Length != 0)
                {
                    if (!WriteSingleFileToCard(rawCard.AuditFile.ToList(), (byte) CardFile.AUDITS))
                        failedSteps++;
                }
                else
                {
                    if (!_parentDevice.clearFileData((byte) CardFile.AUDITS))
                        failedSteps++;
                }
            }

            // The card-written state is set only when every attempted step succeeded. The result
            // of setCardWriteState does not change the return value.
            if (failedSteps != 0)
                return false;
            _parentDevice.setCardWriteState();
            return true;
        }

        // Sends Clear to the user, privilege and audit files and reads each response.
        internal bool clearAllFilesOnCard()
        {
            // All three clears are attempted even if an earlier one fails, and the CRYPTOID file
            // is left as it is.
            var failedSteps = 0;
            if (!_parentDevice.clearFileData((byte) CardFile.USER))
                failedSteps++;
            if (!_parentDevice.clearFileData((byte) CardFile.PRIVILEGES))
                failedSteps++;
            if (!_parentDevice.clearFileData((byte) CardFile.AUDITS))
                failedSteps++;

            if (failedSteps != 0)
                return false;
            _parentDevice.setCardWriteState();
            return true;
        }

        /// <summary>
        /// Each pass resends the request and reads one reply, whose byte 2 is the sequence value. A
        /// null or short reply counts as sequence 0, so the request goes out again. Only
        /// DATA_PACKET replies add bytes: they add byte 1 minus one bytes, starting at offset 3.
        /// For example, a reply with length 0x1E and sequence 0x02 adds 29 bytes and ends the read.
        /// </summary>
        internal List<byte> ReadSingleCardFile(CardFile fileToRead)
        {
            var rxFile = new List<byte>();
            byte[] rxData;
            byte packetRXState = 0;
            byte actualFile = 0;

            switch (fileToRead)
            {
                case CardFile.USER:
                    actualFile = (byte) CardFile.USER;
                    break;
                case CardFile.PRIVILEGES:
                    actualFile = (byte) CardFile.PRIVILEGES;
                    break;
                case CardFile.AUDITS:
                    actualFile = (byte) CardFile.AUDITS;
                    break;
                case CardFile.CRYPTOID:
                    actualFile = (byte) CardFile.CRYPTOID;
                    break;
            }

            var getfile = new[] {Constants.CMD_GET_DATA, (byte) 0x01, actualFile};

            do
            {
                _parentDevice.usbDevice.Write(getfile);

                _parentDevice.usbDevice.Read(out rxData);

                if (rxData == null || rxData.Length < 3)
                    packetRXState = 0;
                else
                {
                    packetRXState = rxData[2];
                    if (rxData[0] == Constants.DATA_PACKET)
                    {
                        for (var i = 0; i < (rxData[1] - 1); i++)
                        {
                            rxFile.Add(rxData[i + 3]);
                        }
                    }
                }
            } while (packetRXState < 0x02);

            return rxFile;
        }

        internal bool WriteSingleFileToCard(List<byte> file, byte fileNumber)
        {
            // A 64-byte packet minus the type, length and sequence bytes leaves 61 bytes of
            // payload.
            const int dataPacketByteCount = 61;
            var index = 0;
            byte[] rxBuf;

            var startWrite = new[] {Constants.CMD_PUT_DATA, (byte) 0x01, fileNumber};
            _parentDevice.usbDevice.Write(startWrite);
            _parentDevice.usbDevice.Read(out rxBuf);
            if (_parentDevice.checkResponseSuccess(rxBuf) != Constants.VAL_SUCCESS)
                return false;

            // The first packet carries sequence 0x00 and up to 61 bytes, so a file of 61 bytes or
            // fewer fits entirely in it.
            var transmitAmount = (file.Count < dataPacketByteCount) ? file.Count : dataPacketByteCount;
            var dataToTransmit = file.GetRange(0, transmitAmount).ToArray();
            var bufToWrite = new byte[transmitAmount + 3];
            bufToWrite[0] = Constants.DATA_PACKET;
            bufToWrite[1] = (byte) (transmitAmount + 0x01);
            bufToWrite[2] = 0x00;
            Array.ConstrainedCopy(dataToTransmit, 0, bufToWrite, 3, transmitAmount);
            _parentDevice.usbDevice.Write(bufToWrite);
            _parentDevice.usbDevice.Read(out rxBuf);
            if (_parentDevice.checkResponseSuccess(rxBuf) != Constants.VAL_SUCCESS)
                return false;

            index += transmitAmount;

            // Full 64-byte middle packets with sequence 0x01 go out while more than 61 bytes
            // remain after index, so a file longer than 61 bytes leaves 1 to 61 bytes for the
            // final packet. For a 150-byte file, the first packet takes 61 bytes and index becomes
            // 61. The test 61 < 89 then sends bytes 61 to 121 and index becomes 122. The test 122
            // < 89 fails, which leaves 28 bytes.
            while (index < (file.Count - dataPacketByteCount))
            {
                var data = file.GetRange(index, dataPacketByteCount).ToArray();

                byte[] dataBuf = new byte[64];
                dataBuf[0] = Constants.DATA_PACKET;
                dataBuf[1] = dataPacketByteCount + 0x01;
                dataBuf[2] = 0x01;
                Array.ConstrainedCopy(data, 0, dataBuf, 3, dataPacketByteCount);
                _parentDevice.usbDevice.Write(dataBuf);
                _parentDevice.usbDevice.Read(out rxBuf);
                if (_parentDevice.checkResponseSuccess(rxBuf) != Constants.VAL_SUCCESS)
                    return false;

                index += dataPacketByteCount;
            }

            // When the first packet already took the whole file, this final sequence 0x02 packet
            // carries no payload and has a length byte of 1.
            var remainAmount = file.Count - index;
            var remainingData = file.GetRange(index, remainAmount).ToArray();
            var finalBufToWrite = new byte[remainingData.Length + 3];
            finalBufToWrite[0] = Constants.DATA_PACKET;
            finalBufToWrite[1] = (byte) (remainAmount + 0x01);
            finalBufToWrite[2] = 0x02;
            Array.ConstrainedCopy(remainingData, 0, finalBufToWrite, 3, remainAmount);
            _parentDevice.usbDevice.Write(finalBufToWrite);
            _parentDevice.usbDevice.Read(out rxBuf);
            if (_parentDevice.checkResponseSuccess(rxBuf) != Constants.VAL_SUCCESS)
                return false;
            return true;
        }
    }
}
