/*
 * Optionally compresses outgoing message bytes and decompresses incoming ones; both directions
 * follow one shared static flag.
 */
using Sytaro.Communication.Logging;
using System.Reflection;

namespace Sytaro.Communication.Common {
	public class MessageHelper {
		/// <summary>
		/// Read on every call; while it is false, both methods return their input unchanged.
		/// </summary>
		public static bool compress = false;
		public static bool useCheksum = false;

		private static ILogger logger => LoggerManager.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

		public static byte[] UnpackMessage(byte[] message) {
			if (compress) {
				try {
					message = CompressionHelper.Decompress(message);
				} catch (System.Exception ex) {
					// If decompression fails, the error is logged and the original bytes are
					// returned as they were.
					logger.Log ( new LogEntry ( LoggingEventType.Error , "Unpack message failure" , ex ) );
				}
			}

			return message;
		}

		public static byte[] PackMessage(byte[] message) {
			if (compress) {
				try {
					message = CompressionHelper.Compress(message);
				} catch (System.Exception ex) {
					// If compression fails, the bytes are sent uncompressed after the failure is
					// logged.
					logger.Log ( new LogEntry ( LoggingEventType.Error , "Pack message failure" , ex ) );
				}
			}

			return message;
		}
	}
}
