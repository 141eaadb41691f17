/*
 * Per-record outcomes of an import, explicitly numbered 0 to 7. Each has a resource key on
 * Resources and none has fixed Description text.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum ImportStatus
  {
    /// <summary>
    /// UnknownError is 0, so a status that was never assigned reads as an error rather than as
    /// ReadyForImport.
    /// </summary>
    [LocalizedDescription ("ImportStatusUnknownError", typeof (Resources))]
    UnknownError = 0,
    [LocalizedDescription ("ImportStatusReadyForImport", typeof (Resources))]
    ReadyForImport = 1,
    [LocalizedDescription ("ImportStatusInvalidFormat", typeof (Resources))]
    InvalidFormat = 2,
    [LocalizedDescription ("ImportStatusMissingExternalId", typeof (Resources))]
    MissingExternalId = 3,
    [LocalizedDescription ("ImportStatusImported", typeof (Resources))]
    Imported = 4,
    [LocalizedDescription ("ImportStatusUpdated", typeof (Resources))]
    Updated = 5,
    [LocalizedDescription ("ImportStatusSkipped", typeof (Resources))]
    Skipped = 6,
    [LocalizedDescription ("ImportStatusForceUpdate", typeof (Resources))]
    ForceUpdate = 7
  }
}
