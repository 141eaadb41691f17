/*
 * Turns controller and beacon business entities into the shapes the Web API returns. Both
 * ToResponse mappers return null for null input and otherwise copy fields one to one. The
 * controller mapper also converts the stored fingerprint bytes to a hex string. Through a
 * ControllerManager it creates, it adds live state: whether the controller is connected, looked up
 * by its GUID, and the ids of the online and offline doors assigned to it, looked up by its id.
 * Beacon enums are written to JSON by name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Common;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.QuaviVia.WebAPI.Models;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public class ControllerResponse
    {
        [DataMember] public int ControllerId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool Enabled { get; set; }
        public string ComCode { get; set; }
        [DataMember] public bool IsTrusted { get; set; }
        [DataMember] public Guid ControllerGuid { get; set; }
        [DataMember] public string FirmwareRawVersion { get; set; }
        [DataMember] public int FirmwareMajorVersion { get; set; }
        [DataMember] public int FirmwareMinorVersion { get; set; }
        [DataMember] public int FirmwareBuildVersion { get; set; }
        [DataMember] public string HardwareRawVersion { get; set; }
        [DataMember] public bool OverrideAddressInfo { get; set; }
        [DataMember] public string Host { get; set; }
        [DataMember] public int Port { get; set; }
        [DataMember] public string Fingerprint { get; set; }
        [DataMember] public bool IsConnected { get; set; }
        /// <summary>
        /// Null rather than empty when the manager's door lookup returns null, because the mapping
        /// builds it through a null-conditional chain.
        /// </summary>
        [DataMember] public IEnumerable<int> AssignedOfflineDoorIds { get; set; }
        [DataMember] public IEnumerable<int> AssignedOnlineDoorIds { get; set; }
        
        [DataMember] public DateTime CreatedDateTime { get; set; }
        [DataMember] public DateTime ModifiedDateTime { get; set; }
    }

    public class BeaconInfoResponse
    {
        /// <summary>
        /// StringEnumConverter makes Json.NET write the enum member's name instead of its number;
        /// both enum properties of this class use it.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BeaconType BeaconType { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public BeaconStatus BeaconStatus { get; set; }
        public bool AllowResponse { get; set; }
    }

    public static class ControllerModelExtensions
    {
        public static BeaconInfoResponse ToResponse(this BeaconInfo beacon)
        {
            if (beacon != null)
            {
                return new BeaconInfoResponse
                {
                    Address = beacon.Address,
                    Port = beacon.Port,
                    BeaconStatus = beacon.BeaconStatus,
                    AllowResponse = beacon.AllowResponse,
                    BeaconType = beacon.BeaconType,
                };
            }
            return null;
        }

        public static ControllerResponse ToResponse(this Controller entity)
        {
            if (entity != null)
            {
                // A fresh manager is created on every call, and the connection and door lookups
                // below go through it after the plain fields are copied.
                var cm = new ControllerManager();
                // Fingerprint is the only transformed field: the entity's byte array becomes a hex
                // string via SerializationHelper. Everything else is copied as it is.
                var newModel = new ControllerResponse
                {
                    ControllerId = entity.ControllerId,
                    ControllerGuid = entity.ControllerGuid,
                    Name = entity.Name,
                    Enabled = entity.Enabled,
                    ComCode = entity.ComCode,
                    IsTrusted = entity.IsTrusted,
                    FirmwareRawVersion = entity.FirmwareRawVersion,
                    FirmwareMajorVersion = entity.FirmwareMajorVersion,
                    FirmwareMinorVersion = entity.FirmwareMinorVersion,
                    FirmwareBuildVersion = entity.FirmwareBuildVersion,
                    HardwareRawVersion = entity.HardwareRawVersion,
                    OverrideAddressInfo = entity.OverrideAddressInfo,
                    Host = entity.Host,
                    Port = entity.Port,
                    Fingerprint = SerializationHelper.ByteArrayToHexString(entity.Fingerprint),
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime

                };

                // Check if it is actually online.
                newModel.IsConnected = cm.IsControllerConnected(entity.ControllerGuid);

                // ControllerId here is the value just copied from the entity. ToList materializes
                // the ids at mapping time. If GetAssignedDoors returns null, the ?. chain leaves
                // the property null instead of throwing.
                newModel.AssignedOnlineDoorIds = cm.GetAssignedDoors(newModel.ControllerId, DoorType.Online)?.Select(x => x.DoorId)?.ToList();
                newModel.AssignedOfflineDoorIds = cm.GetAssignedDoors(newModel.ControllerId, DoorType.Offline)?.Select(x => x.DoorId)?.ToList();

                return newModel;
            }
            return null;
        }
    }
}
