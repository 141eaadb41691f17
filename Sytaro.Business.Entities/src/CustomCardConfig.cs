/*
 * A plain settings holder with no attributes or logic. It keeps several keys and a custom-id
 * application id in both string and byte-array form, plus file id, file length, index and length
 * integers.
 */
namespace Sytaro.Business.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class CustomCardConfig
    {
        public string AppWriteKey { get; set; }

        public string AppReadKey { get; set; }

        public string CustomIdReadKey { get; set; }

        public string CustomIdWriteKey { get; set; }

        /// <summary>
        /// Nothing here derives the byte arrays from the strings or the reverse. Each paired
        /// property is set on its own, so the two forms can disagree.
        /// </summary>
        public byte[] AppWriteKeyBytes { get; set; }

        public byte[] AppReadKeyBytes { get; set; }

        public byte[] CustomIdReadKeyBytes { get; set; }

        public byte[] CustomIdWriteKeyBytes { get; set; }

        public string CustomIdAppId { get; set; }

        public byte[] CustomIdAppIdBytes { get; set; }

        public int CustomIdFileId { get; set; }

        public int CustomIdFileLength { get; set; }

        public int CustomIdIndex { get; set; }

        public int CustomIdLength { get; set; }
    }
}
