using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Models.AcsController;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using static Models.OfflineLock.MessageUnion.Types;
using static Models.OfflineLock.MpdRequest.Types;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Tracks one multi-part message exchange with an offline lock; it expires 45 seconds after
    /// creation or after the last response.
    /// </summary>
    [DataContract]
    public class LockMessageTrackerItem : EntityBase
    {
        private DateTime _lastUpdatedDateTime;
        private LockMessageStatus _lockMessageStatus;
        
        [DataMember]
        public Guid LockMessageUUID { get; set; }

        /// <summary>
        /// DateTime (UTC) Created
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// DateTime (UTC) Last Updated
        /// </summary>
        [DataMember]
        public DateTime LastUpdatedDateTime
        {
            // Private setter: only the constructor and the status methods change the timestamp.
            get { return _lastUpdatedDateTime; }
            private set { _lastUpdatedDateTime = value; }
        }

        /// <summary>
        /// DateTime (UTC) Expire
        /// </summary>
        [DataMember]
        public DateTime ExpireDateTime { get; set; }

        /// <summary>
        /// Lock Id Assocated with the Download
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }

        /// <summary>
        /// Identify what type of Query this item was initiated from.
        /// </summary>
        [DataMember]
        public LockMessageType LockMessageType { get; set; }

        /// <summary>
        /// Status of Transaction
        /// </summary>
        [DataMember]
        public LockMessageStatus LockMessageStatus
        {
            get { return _lockMessageStatus; }
            private set { _lockMessageStatus = value; }
        }

        /// <summary>
        /// Not a DataMember, so bundle items are lost in data-contract serialisation.
        /// </summary>
        public IEnumerable<LockMessageBundleItem> BundleItems { get; set; }

        /// <summary>
        /// The last union count that we know about initiated by the lock response.
        /// </summary>
        [DataMember]
        public int TotalMessageUnionCount { get; set; }

        /// <summary>
        /// The last union number that we know about initiated by the lock response.
        /// </summary>
        [DataMember]
        public int CurrentMessageUnionNumber { get; set; }

        /// <summary>
        /// Total Bundles the Server should expect to receive across all Unions.
        /// </summary>
        [DataMember]
        public int TotalExpectedReponseBundleCount { get; set; }

        /// <summary>
        /// Current count of bundles received across all unions.
        /// </summary>
        [DataMember]
        public int CurrentResponseBundleCount { get; set; }

        public LockMessageTrackerItem(int doorId, Guid lockMessageUUID, LockMessageType lockMessageType)
        {
            LockMessageUUID = lockMessageUUID;
            BundleItems = new List<LockMessageBundleItem>();
            CreatedDateTime = DateTime.UtcNow;
            LastUpdatedDateTime = DateTime.UtcNow;
            // Each response pushes the expiry back another 45 seconds.
            ExpireDateTime = DateTime.UtcNow.AddSeconds(45);
            DoorId = doorId;
            _lockMessageStatus = LockMessageStatus.SENT_PENDING;
            CurrentMessageUnionNumber = 0;
            LockMessageType = lockMessageType;
        }

        /// <summary>
        /// Folds one lock response into the tracker status. Example: union 2 of 3 gives
        /// SYNCHRONIZING; union 3 of 3 with SUCCESS and 4 of 4 bundles received gives DONE.
        /// </summary>
        public void SetMessageCommStatus(LockMessageCommResponse newLockMessageCommResponse)
        {
            // Any final union counts here, not only a single one, and it requires a SUCCESS
            // response.
            bool wasSingleUnion = (newLockMessageCommResponse.TotalMessageUnionCount > 0) &&
                                  (newLockMessageCommResponse.CurrentMessageUnionNumber ==
                                   newLockMessageCommResponse.TotalMessageUnionCount) &&
                                  ((int)newLockMessageCommResponse.Response == (int)LockMessageStatus.DONE);
            // False when no bundle total is known (zero), so bundle counts then do not hold back
            // DONE.
            bool expectingBundleCount = (TotalExpectedReponseBundleCount > 0) &&
                                        (CurrentResponseBundleCount < TotalExpectedReponseBundleCount);
            // DONE if the Union Counts are The Same and Response is SUCCESS and Total Bundle Count is Zero or Its Equal to What we are expecting.
            if (wasSingleUnion && !expectingBundleCount)
            {
                _lockMessageStatus = LockMessageStatus.DONE;
            }
            // Indicate that there are multiple Unions and the Current is NOT the Last Union
            else if ((newLockMessageCommResponse.TotalMessageUnionCount > 1) &&
                     (newLockMessageCommResponse.CurrentMessageUnionNumber !=
                      newLockMessageCommResponse.TotalMessageUnionCount))
            {
                _lockMessageStatus = LockMessageStatus.SYNCHRONIZING;
            }
            // We are expecting to receive more Bundle messages
            else if (expectingBundleCount)
            {
                _lockMessageStatus = LockMessageStatus.SYNCHRONIZING;
            }
            else if ((int)newLockMessageCommResponse.Response > (int)LockMessageStatus.DONE)
            {
                _lockMessageStatus = (LockMessageStatus)newLockMessageCommResponse.Response;
            }

            // Union counters are copied after the status is decided, so the checks above only use
            // the incoming response.
            CurrentMessageUnionNumber = newLockMessageCommResponse.CurrentMessageUnionNumber;
            TotalMessageUnionCount = newLockMessageCommResponse.TotalMessageUnionCount;
            LastUpdatedDateTime = DateTime.UtcNow;
            ExpireDateTime = DateTime.UtcNow.AddSeconds(45);
        }

        /// <summary>
        /// Sets the status directly; it leaves ExpireDateTime alone, unlike SetMessageCommStatus.
        /// </summary>
        public void SetMessageStatus(LockMessageStatus newLockMessageStatus)
        {
            _lockMessageStatus = newLockMessageStatus;
            _lastUpdatedDateTime = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Expected bundle from the lock; message and bundle types are fixed at construction and only
    /// the result changes.
    /// </summary>
    public class LockMessageBundleItem
    {
        #region Enum

        public enum ResultStatus
        {
            UNDEFINED = 0,
            SUCCESS = 1,
            FAILURE = 2,
            IN_PROGRESS = 3
        }

        #endregion

        private MessageType _messageType;
        private BundleType _bundleType;
        private ResultStatus _bundleResultStatus;

        /// <summary>
        /// Type of Message Expected back from the Lock
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType MessageType => _messageType;

        /// <summary>
        /// Type of Client Bundle Expected back
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BundleType BundleType => _bundleType;

        /// <summary>
        /// Indicated the last Known Bundle Status received from the Client
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultStatus BundleResultStatus => _bundleResultStatus;

        public LockMessageBundleItem(MessageType messageType, BundleType bundleType)
        {
            _messageType = messageType;
            _bundleType = bundleType;
            _bundleResultStatus = ResultStatus.UNDEFINED;
        }

        public void UpdateBundleResultStatus(ResultStatus resultStatus)
        {
            _bundleResultStatus = resultStatus;
        }
    }
}
