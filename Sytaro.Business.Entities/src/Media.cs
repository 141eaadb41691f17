/*
 * Stores binary content tagged with a file type and a media type. Unlike AuditLog and Location, no
 * constructor stamps the timestamps, so they keep DateTime's default value until someone sets
 * them.
 */
using System;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class Media : EntityBase, IIdentifiableEntity, IDateTrackable
    {
        public int MediaId { get; set; }

        public byte[] Content { get; set; }

        public FileType FileType { get; set; }

        public MediaType MediaType { get; set; }

        public int EntityId { get { return MediaId; } set { MediaId = value; } }
        public DateTime CreatedDateTime { get; set; }
        public DateTime ModifiedDateTime { get; set; }

        public string EntityName { get { return string.Format("Media Item"); } }
    }
}
