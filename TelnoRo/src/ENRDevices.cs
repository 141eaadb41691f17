/*
 * Declares connection and byte-buffer read/write operations a reader device implements.
 */
using System.ComponentModel;

namespace TelnoRo
{
    internal interface ENRDevices
    {
        bool Connect();
        void Disconnect();
        int Read(out byte[] buffer);
        bool Write(byte[] buffer);
        byte ConfirmRsp();
    }
}
