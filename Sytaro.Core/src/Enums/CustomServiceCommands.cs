/*
 * Custom command codes: database backup at 200 and directory sync at 201.
 */
using Sytaro.Core.Localization;


namespace Sytaro.Core.Enums
{
    public enum CustomServiceCommands
    {
        BackupDatabase = 200,
        SyncActiveDirectory = 201
    }
}
