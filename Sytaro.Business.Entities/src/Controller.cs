/*
 * Defines the stored controller record and the input/output port settings it carries. ControllerIO
 * keeps two lists in memory and exposes each one as a JSON string: reading the string serializes
 * the list, and writing the string rebuilds the list. Only the string forms are stored in the
 * database. Controller holds identity, firmware and hardware version parts, network address, key
 * and password fields, and its organization link. EntityId and EntityName expose the controller's
 * id and name through the shared entity interfaces.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sytaro.Business.Entities;

/// <summary>
/// One configured input: which port it uses and how that port is treated.
/// </summary>
public class ControllerInput
{
    public Core.Enums.ControllerInputTypeConfig InputType { get; set; }
    public int Port { get; set; }
}

/// <summary>
/// One configured output. DriveOutputHigh and DriveTimeMillis describe how the port is driven.
/// </summary>
public class ControllerOutput
{
    public Core.Enums.ControllerOutputTypeConfig OutputType { get; set; }
    public bool DriveOutputHigh { get; set; }
    public int DriveTimeMillis { get; set; }
    public int Port { get; set; }
}

/// <summary>
/// Input/Output configuration mapping structure. Maps to a single entry in the database
/// </summary>
[ComplexType]
public class ControllerIO
{
    /// <summary>
    /// Get/set inputs. Serializes input list on get and deserializes list on set
    /// </summary>
    public string SerializedInputs { get => JsonConvert.SerializeObject(ControllerInputs ?? new List<ControllerInput>());
        // A null or empty string yields an empty list instead of null, so callers can use
        // ControllerInputs right after loading. Any other value must be a JSON array of inputs, or
        // JsonConvert throws. The getter turns a null list into "[]".
        set => ControllerInputs = string.IsNullOrEmpty(value) ? new List<ControllerInput>() : JsonConvert.DeserializeObject<List<ControllerInput>>(value);
    }

    /// <summary>
    /// Get/set outputs. Serializes output list on get and deserializes list on set
    /// </summary>
    public string SerializedOutputs { get => JsonConvert.SerializeObject(ControllerOutputs ?? new List<ControllerOutput>());
        // Mirrors SerializedInputs for outputs. A null or empty string gives an empty list, and a
        // null list is written out as "[]".
        set => ControllerOutputs = string.IsNullOrEmpty(value) ? new List<ControllerOutput>() : JsonConvert.DeserializeObject<List<ControllerOutput>>(value);
    }

    /// <summary>
    /// Inputs not mapped to database directly
    /// </summary>
    [NotMapped] public List<ControllerInput> ControllerInputs { get; set; } = new List<ControllerInput>();
    
    /// <summary>
    /// Outputs not mapped to database directly
    /// </summary>
    [NotMapped] public List<ControllerOutput> ControllerOutputs { get; set; } = new List<ControllerOutput>();
}

[DataContract]
public class Controller : EntityBase, IIdentifiableEntity, IComCodeItem, IDateTrackable, IPasswordItem
{
    /// <summary>
    /// New instances get both timestamps in UTC at construction. The two UtcNow calls are separate,
    /// so the values can differ by a few ticks.
    /// </summary>
    public Controller()
    {
        CreatedDateTime = DateTime.UtcNow;
        ModifiedDateTime = DateTime.UtcNow;
    }

    [DataMember]
    public int ControllerId { get; set; }

    [DataMember]
    [MaxLength(255)]
    public string Name { get; set; }

    [DataMember]
    [MaxLength(255)]
    public string ExternalId { get; set; }

    [DataMember]
    public string ExternalData { get; set; }

    [DataMember]
    public bool Enabled { get; set; }

    /// <summary>
    /// Has no DataMember attribute, so the DataContract serializer leaves it out while it is still
    /// stored.
    /// </summary>
    public string ComCode { get; set; }

    /// <summary>
    /// Stored as bytes but left out of the data contract. KeyCode is its unstored string
    /// counterpart.
    /// </summary>
    public byte[] KeyCodeEnc { get; set; }

    /// <summary>
    /// Kept out of the database; only KeyCodeEnc is persisted.
    /// </summary>
    [NotMapped] public string KeyCode { get; set; }

    [DataMember]
    public bool IsTrusted { get; set; }

    [DataMember]
    public Guid ControllerGuid { get; set; }

    [DataMember]
    public string FirmwareRawVersion { get; set; }

    [DataMember]
    public int FirmwareMajorVersion { get; set; }

    [DataMember]
    public int FirmwareMinorVersion { get; set; }

    [DataMember]
    public int FirmwareBuildVersion { get; set; }

    [DataMember]
    public string HardwareRawVersion { get; set; }

    [DataMember]
    public int HardwareMajorVersion { get; set; }

    [DataMember]
    public int HardwareMinorVersion { get; set; }

    [DataMember]
    public bool OverrideAddressInfo { get; set; }

    [DataMember]
    public string Host { get; set; }

    [DataMember]
    public int Port { get; set; }

    /// <summary>
    /// Exponent and Modulus are stored but not in the data contract, unlike Fingerprint.
    /// </summary>
    public byte[] Exponent { get; set; }
    public byte[] Modulus { get; set; }

    [DataMember]
    public byte[] Fingerprint { get; set; }

    /// <summary>
    /// Stored and included in the data contract. Password, below, is neither stored nor part of the
    /// contract.
    /// </summary>
    [DataMember]
    public byte[] PasswordEnc { get; set; }

    [NotMapped] public string Password { get; set; }

    [DataMember]
    public int? OrganizationId { get; set; }

    [DataMember]
    public Guid? OrganizationGuid { get; set; }

    [DataMember]
    public string MACAddress { get; set; }

    /// <summary>
    /// A ComplexType, so its two string columns live in the controller's own table rather than in a
    /// separate one.
    /// </summary>
    [DataMember]
    public ControllerIO ControllerIO { get; set; }

    /// <summary>
    /// Aliases ControllerId, so writing either one changes the other.
    /// </summary>
    public int EntityId
    {
        get => ControllerId;
        set => ControllerId = value;
    }

    public string EntityName => Name;

    [DataMember]
    public DateTime CreatedDateTime { get; set; }

    [DataMember]
    public DateTime ModifiedDateTime { get; set; }
}
