// Stand-in for the USB card encoder's HID link: it answers the output reports TelnoRo's SytaroUsbEncoder and
// SytaroFileStream send, one input report for each, and does the card work they ask for on the card folder of its
// EncoderDevice. A report is the report id (0), the message type, a length and the data:
// - reader state (0x40), no data: answered 0x40, 1, state (0 no card, 1 a card to read, 3 written);
//   with one byte 0x02 (card written): the write is done, the state becomes 3; answered 0x5C, 1, 0 (success)
// - card read clear (0xCC): the card is to be read again (state 1)
// - get data (0x33), file: the file in data packets 0x3A, 1 + n, packet state (0 first, 1 next, 2 last), n bytes
//   (at most 61), one for each request, until the last
// - put data (0x34), file, then data packets as above: the file is written with the last packet
// - clear data (0x32), file: the file is emptied
// Other answers are 0x5C, 1, status; with no card on the encoder a card command's status is 3 (card not found).
using System;
using System.Collections.Generic;
using System.Threading;
using HidSharp;

namespace UsbEncoder
{
    internal class EncoderStream : HidStream
    {
        private const byte ClearData = 0x32;
        private const byte GetData = 0x33;
        private const byte PutData = 0x34;
        private const byte ReaderState = 0x40;
        private const byte CardReadClear = 0xCC;
        private const byte DataPacket = 0x3A;
        private const byte Response = 0x5C;

        private const byte Success = 0x00;
        private const byte Failed = 0x01;
        private const byte CardNotFound = 0x03;

        private const byte StateCardRead = 0x01;
        private const byte StateCardWritten = 0x02;
        private const byte StateWriteSuccess = 0x03;

        private const int PacketDataLength = 61;

        private readonly EncoderDevice _encoder;
        private readonly Queue<byte[]> _answers = new Queue<byte[]>();
        private byte _state = StateCardRead;
        private byte[] _reading;
        private byte _readingFile;
        private int _readOffset;
        private List<byte> _writing;
        private byte _writingFile;
        private bool _closed;

        public EncoderStream(EncoderDevice encoder) : base(encoder)
        {
            _encoder = encoder;
        }

        public override int ReadTimeout { get; set; }

        public override int WriteTimeout { get; set; }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The next answer as an input report (report id first), waiting at most ReadTimeout.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_answers)
            {
                var deadline = DateTime.UtcNow.AddMilliseconds(ReadTimeout);
                while (_answers.Count == 0)
                {
                    if (_closed)
                        throw new ObjectDisposedException(GetType().Name);
                    var wait = ReadTimeout < 0 ? Timeout.Infinite : (int)Math.Max(0, (deadline - DateTime.UtcNow).TotalMilliseconds);
                    if (wait == 0 || !Monitor.Wait(_answers, wait))
                        throw new TimeoutException();
                }

                var answer = _answers.Dequeue();
                var report = new byte[EncoderDevice.ReportLength];
                Array.Copy(answer, 0, report, 1, Math.Min(answer.Length, report.Length - 1));
                var length = Math.Min(count, report.Length);
                Array.Copy(report, 0, buffer, offset, length);
                return length;
            }
        }

        /// <summary>
        /// An output report (report id first): the command is carried out and its answer queued.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            var message = new byte[count - 1];
            Array.Copy(buffer, offset + 1, message, 0, message.Length);
            byte[] answer;
            lock (_encoder)
            {
                answer = Answer(message);
            }
            lock (_answers)
            {
                _answers.Enqueue(answer);
                Monitor.PulseAll(_answers);
            }
        }

        private byte[] Answer(byte[] message)
        {
            var type = message[0];
            var data = new byte[Math.Min(message[1], message.Length - 2)];
            Array.Copy(message, 2, data, 0, data.Length);

            if (!_encoder.CardPresent)
            {
                // A card put on the encoder later is one to read.
                _state = StateCardRead;
                return type == ReaderState && data.Length == 0 ? new[] { ReaderState, (byte)1, (byte)0 } : Status(CardNotFound);
            }

            switch (type)
            {
                case ReaderState:
                    if (data.Length == 0)
                        return new[] { ReaderState, (byte)1, _state };
                    _state = data[0] == StateCardWritten ? StateWriteSuccess : data[0];
                    return Status(Success);
                case CardReadClear:
                    _state = StateCardRead;
                    return Status(Success);
                case GetData:
                    return NextPacket(data[0]);
                case PutData:
                    _writingFile = data[0];
                    _writing = new List<byte>();
                    return Status(Success);
                case DataPacket:
                    if (_writing == null)
                        return Status(Failed);
                    // data: the packet state, then the file's bytes
                    for (var i = 1; i < data.Length; i++)
                        _writing.Add(data[i]);
                    if (data[0] == 0x02)
                    {
                        _encoder.WriteCardFile(_writingFile, _writing.ToArray());
                        _writing = null;
                    }
                    return Status(Success);
                case ClearData:
                    _encoder.WriteCardFile(data[0], new byte[0]);
                    return Status(Success);
                default:
                    return Status(Failed);
            }
        }

        /// <summary>
        /// The next data packet of the file being read; a request for another file starts that one.
        /// </summary>
        private byte[] NextPacket(byte file)
        {
            if (_reading == null || _readingFile != file)
            {
                _reading = _encoder.ReadCardFile(file);
                _readingFile = file;
                _readOffset = 0;
            }

            var length = Math.Min(PacketDataLength, _reading.Length - _readOffset);
            var last = _readOffset + length >= _reading.Length;
            var packet = new byte[3 + length];
            packet[0] = DataPacket;
            packet[1] = (byte)(length + 1);
            packet[2] = last ? (byte)0x02 : _readOffset == 0 ? (byte)0x00 : (byte)0x01;
            Array.Copy(_reading, _readOffset, packet, 3, length);
            _readOffset += length;
            if (last)
                _reading = null;
            return packet;
        }

        private static byte[] Status(byte status)
        {
            return new[] { Response, (byte)1, status };
        }

        protected override void Dispose(bool disposing)
        {
            lock (_answers)
            {
                _closed = true;
                Monitor.PulseAll(_answers);
            }
            base.Dispose(disposing);
        }
    }
}
