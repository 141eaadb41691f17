/*
 * Splits a message into packets of at most a given size, and puts the same header at the front of
 * each one. If asked, it adds a closing marker packet at the end.
 */
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sytaro.Communication.Common {
	public class Packetizer {
		private static ILogger logger => LoggerManager.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

		public static List<byte[]> Packetize(byte[] header, byte[] message, int packetSize, bool endPacket) {
			int skip = 0;
			if (header == null)
			{
				header = new byte[0];
			}
			// This is the data space left in each packet after the header.
			int packetLength = packetSize - header.Length;
			var result = new List<byte[]>();

			try {
				byte[] tempBytes = new byte[0];

				int totalSize = message.Length;
				while (skip < totalSize) {
					int bytesLeftToProcess = totalSize - skip;
					// Example: with a packet size of 20, a 4-byte header and a 40-byte message,
					// the data chunks are 16, 16 and 8 bytes. The resulting packets are 20, 20 and
					// 12 bytes long.
					int currentPacketLength = (bytesLeftToProcess > packetLength) ? packetLength : bytesLeftToProcess;

					byte[] tempDataBytes = new byte[currentPacketLength];
					System.Buffer.BlockCopy(message, skip, tempDataBytes, 0, currentPacketLength);

					tempBytes = Combine(header, tempDataBytes);

					skip += currentPacketLength;

					result.Add(tempBytes);
				}

				// When endPacket is set, a one-byte packet holding 1 is added after the data
				// packets. This also happens for an empty message.
				if (endPacket && (result.Count == 0 || result[result.Count - 1].Length > 0)) {
					result.Add(new byte[] { 1 });
				}
			} catch (System.Exception ex) {
				// Any failure, such as a null message, is logged, and the packets built so far are
				// returned.
				logger.Log ( new LogEntry ( LoggingEventType.Error , "Packetize message failure" , ex ) );
			}

			return result;
		}

		private static byte[] Combine(params byte[][] arrays) {
			byte[] rv = new byte[arrays.Sum(a => a.Length)];
			int offset = 0;
			foreach (byte[] array in arrays) {
				System.Buffer.BlockCopy(array, 0, rv, offset, array.Length);
				offset += array.Length;
			}
			return rv;
		}
	}
}
