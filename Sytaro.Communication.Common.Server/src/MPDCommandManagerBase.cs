/*
 * Serves one encrypted request from a device and builds its reply. HandleCommand looks up a key
 * with the package's plain com code through GetComKey, decrypts the payload and parses it into a
 * protobuf Command, and checks the device id with VerifyMPDId. Unless the request asks for the
 * time, it also rejects a command time more than 30 seconds away from server UTC. It then calls
 * the abstract handler for the first command field that is set, wraps the handler's result in a
 * Response and encrypts it with the same key. Subclasses supply the key lookup, the id check and
 * every handler, while the base class fixes the order of checks, the status codes and the logging.
 * The base class keeps no fields, so calls share no state here.
 */
using System;
using Google.Protobuf;
using Sytaro.Communication.Logging;
using Models.AcsMpd;
using Models.Shared;
using DateTime = System.DateTime;
using System.Threading.Tasks;

namespace Sytaro.Communication.Common.Server
{
    /// <summary>
    /// Decrypts a device command package, checks the device id and the command time, and passes the
    /// single command it carries to the matching abstract handler. It then encrypts the handler's
    /// reply with the same key.
    /// </summary>
    public abstract class MPDCommandManagerBase : ILoggable, ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage>
    {
        /// <summary>
        /// Used to get the encryption key that would be used to en/de-crypt the commands being sent to and served from the MPD.
        /// </summary>
        protected abstract string GetComKey(string comCode);
        /// <summary>
        /// Must return true only when the device id belongs to the given com code; a false result
        /// makes HandleCommand reply InvalidAuthentication and log an error.
        /// </summary>
        protected abstract bool VerifyMPDId(byte[] mpdId, string comCode);
        /// <summary>
        /// Each handler below receives the com code and the command taken out of the package.
        /// Returning null makes the dispatcher set SystemError, but it still encrypts and returns
        /// an empty Response.
        /// </summary>
        protected abstract GetLockUpdateInfoResponse GetLockUpdateInfoCommand(string comCode, GetLockUpdateInfoCommand gluic);
        /// <summary>
        /// HandleCommand tries handlers in its own fixed chain, not in the order they are declared.
        /// GetLockUpdateInfoCommand is declared first but is tried only after GetHasChangesCommand,
        /// GetOperatorSettingsCommand and GetAllLockIdsCommand. A package that sets one of those as
        /// well is answered by that handler instead.
        /// </summary>
        protected abstract GetHasChangesResponse GetHasChangesCommand(string comCode, GetHasChangesCommand ghcc);
        /// <summary>
        /// Handlers receive only the com code and their own sub-command. The device id that
        /// HandleCommand has just verified is not passed on, so the com code is the only caller
        /// context the base class gives a handler.
        /// </summary>
        protected abstract GetOperatorSettingsResponse GetOperatorSettingsCommand(string comCode, GetOperatorSettingsCommand gosc);
        /// <summary>
        /// A handler that throws is treated differently from one that returns null. The exception
        /// reaches HandleCommand's outer catch, which logs it and replies SystemError with an empty
        /// payload. A null return still yields an encrypted, empty Response.
        /// </summary>
        protected abstract GetAllLockIdsResponse GetAllLockIdsCommand(string comCode, GetAllLockIdsCommand galic);
        /// <summary>
        /// Every handler runs synchronously inside HandleCommand, so a slow handler delays the
        /// device's reply. The time check has already passed by the time a handler starts, so the
        /// handler's duration does not count against the 30-second window.
        /// </summary>
        protected abstract PushAuditInfoResponse PushAuditInfoCommand(string comCode, PushAuditInfoCommand paic);
        /// <summary>
        /// HandleCommand never calls this async form; only PushAuditInfoCommand is reached from
        /// dispatch.
        /// </summary>
        protected abstract Task<PushAuditInfoResponse> PushAuditInfoCommandAync(string comCode, PushAuditInfoCommand pushAuditInfoCommand);
        protected abstract GetHasSupportForLockFactoryResetResponse GetHasSupportForLockFactoryResetCommand(string comCode, GetHasSupportForLockFactoryResetCommand command);
        protected abstract PushLockFactoryResetResponse PushLockFactoryResetCommand(string comCode, PushLockFactoryResetCommand resetCommand);
        /// <summary>
        /// Although it is declared after the factory-reset pair, this handler is tried before both
        /// of them in dispatch.
        /// </summary>
        protected abstract PushLockStatusResponse PushLockStatusCommand(string comCode, PushLockStatusCommand plsc);
        protected abstract GetHasSupportForCredentialsResponse GetHasSupportForCredentialsCommand(string comCode, GetHasSupportForCredentialsCommand ghsfcc);
        protected abstract GetPendingCredentialsResponse GetPendingCredentialsCommand(string comCode, GetPendingCredentialsCommand gpcc);
        protected abstract GetCredentialUserInfoResponse GetCredentialUserInfoCommand(string comCode, GetCredentialUserInfoCommand gcic);
        protected abstract GetCardUpdatesResponse GetCardUpdatesCommand(string comCode, GetCardUpdatesCommand gcuc);
        protected abstract GetWipedCardResponse GetWipedCardCommand(string comCode, GetWipedCardCommand gwcc);
        protected abstract GetCardUpdatesForPendingCredentialResponse GetCardUpdatesForPendingCredentialCommand(string comCode, GetCardUpdatesForPendingCredentialCommand gcufpcc);
        /// <summary>
        /// GetUserImageCommand and GetMpdUserImageCommand are separate fields with separate
        /// branches. GetUserImageCommand is checked much earlier in the chain, so a package that
        /// sets both is answered only by GetUserImageCommand.
        /// </summary>
        protected abstract GetUserImageResponse GetUserImageCommand(string comCode, GetUserImageCommand guic);
        protected abstract GetSupportAndClaimsResponse GetSupportAndClaimsCommand(string comCode, GetSupportAndClaimsCommand gsacc);
        protected abstract GetAllLiteUsersResponse GetAllLiteUsersCommand(string comCode, GetAllLiteUsersCommand galuc);
        protected abstract GetMpdUserResponse GetMpdUserCommand(string comCode, GetMpdUserCommand gmuc);
        protected abstract GetMpdUserImageResponse GetMpdUserImageCommand(string comCode, GetMpdUserImageCommand gmuic);
        /// <summary>
        /// For each save/remove pair (users, credentials, privilege items, assigned access profile
        /// items), the save branch comes first. For example, a package that sets both
        /// SaveMpdUserCommand and RemoveMpdUserCommand runs only the save and never reaches the
        /// remove.
        /// </summary>
        protected abstract SaveMpdUserResponse SaveMpdUserCommand(string comCode, SaveMpdUserCommand smuc);
        protected abstract RemoveMpdUserResponse RemoveMpdUserCommand(string comCode, RemoveMpdUserCommand dmuc);
        protected abstract GetMpdCredentialResponse GetMpdCredentialCommand(string comCode, GetMpdCredentialCommand gmcc);
        protected abstract SaveMpdCredentialResponse SaveMpdCredentialCommand(string comCode, SaveMpdCredentialCommand smcc);
        protected abstract RemoveMpdCredentialResponse RemoveMpdCredentialCommand(string comCode, RemoveMpdCredentialCommand dmcc);
        protected abstract SaveMpdPrivilegeItemResponse SaveMpdPrivilegeItemCommand(string comCode, SaveMpdPrivilegeItemCommand smpic);
        protected abstract RemoveMpdPrivilegeItemResponse RemoveMpdPrivilegeItemCommand(string comCode, RemoveMpdPrivilegeItemCommand dmpic);
        protected abstract SaveAssignedAccessProfileItemResponse SaveAssignedAccessProfileItemCommand(string comCode, SaveAssignedAccessProfileItemCommand saapic);
        protected abstract RemoveAssignedAccessProfileItemResponse RemoveAssignedAccessProfileItemCommand(string comCode, RemoveAssignedAccessProfileItemCommand raapic);
        protected abstract GetAllLiteGenericItemsResponse GetAllLiteGenericItemsCommand(string comCode, GetAllLiteGenericItemsCommand galgic);
        protected abstract RemoteDoorResponse RemoteDoorCommand(string comCode, RemoteDoorCommand rdc);
        protected abstract GetRemoteDoorCommandStatusResponse GetRemoteDoorCommandStatusCommand(string comCode, GetRemoteDoorCommandStatusCommand rdcsc);
        protected abstract GetDoorStateResponse GetDoorStateCommand(string comCode, GetDoorStateCommand gdsc);
        protected abstract GetDoorIsConnectableResponse GetDoorIsConnectableCommand(string comCode, GetDoorIsConnectableCommand gdicc);
        /// <summary>
        /// Pending controllers are checked before the full controller list. After them come
        /// identify, allow, bind and reassign, in the same order as these declarations.
        /// </summary>
        protected abstract GetAllLitePendingControllersResponse GetAllLitePendingControllersCommand(string comCode, GetAllLitePendingControllersCommand galpcc);
        protected abstract GetAllLiteControllersResponse GetAllLiteControllersCommand(string comCode, GetAllLiteControllersCommand galcc);
        protected abstract IdentifyControllerResponse IdentifyControllerCommand(string comCode, IdentifyControllerCommand icc);
        protected abstract AllowControllerRespResponse AllowControllerRespCommand(string comCode, AllowControllerRespCommand acrc);
        protected abstract BindControllerResponse BindControllerCommand(string comCode, BindControllerCommand bcc);
        protected abstract ReassignControllerResponse ReassignControllerCommand(string comCode, ReassignControllerCommand rcc);
        /// <summary>
        /// This is the last handler in the chain, so it runs only when no earlier command field is
        /// set.
        /// </summary>
        protected abstract GetControllerAcsAuthInfoResponse GetControllerAcsAuthInfoCommand(string comCode, GetControllerAcsAuthInfoCommand gcaaic);

        /// <summary>
        /// Builds a reply with SystemError status and no encrypted payload.
        /// </summary>
        public AcsMpdResponsePackage handleInvalidCommand()
        {
            AcsMpdResponsePackage rp = new AcsMpdResponsePackage();
            // HandleCommand's unmatched-command path still encrypts an empty Response. This reply
            // carries only a status and needs no key.
            rp.CommandStatus = CommandStatus.SystemError;
            return rp;
        }

        /// <summary>
        /// Status codes this method returns: InvalidAuthentication for a missing key, a failed
        /// decryption or an unknown device id; TimestampTooOld when the clock skew is over 30
        /// seconds; SystemError for a null handler result, an unmatched command or any exception;
        /// Success otherwise.
        /// </summary>
        public AcsMpdResponsePackage HandleCommand(AcsMpdCommandPackage cp)
        {
            // Created before the try so that the catch block and the closing log can still read
            // and change it after any failure.
            AcsMpdResponsePackage returnPackage = new AcsMpdResponsePackage();
            try
            {
                // Status starts as Success, and each failure branch overwrites it.
                returnPackage.CommandStatus = CommandStatus.Success;
                // The com code travels unencrypted in the package. It is the only input to the key
                // lookup, and it is passed unchanged to VerifyMPDId and to every handler.
                string comCode = cp.ComCode;
                // GetComKey runs inside the outer try. An exception from the lookup therefore
                // becomes SystemError with an empty payload, not InvalidAuthentication.
                string comKey = GetComKey(comCode);

                // A null or empty key means the com code is unknown. The method returns here
                // before it tries to decrypt anything.
                if (comKey == null || comKey.Length == 0)
                {
                    // With no key there is nothing to encrypt a reply with. This early return also
                    // skips the closing summary log, so an unknown com code leaves no log entry
                    // from this method.
                    returnPackage.CommandStatus = CommandStatus.InvalidAuthentication;
                    return returnPackage;
                }

                // ByteString.ToByteArray returns a new copy, so the package's own bytes stay as
                // they were. The same variable is reused to hold the plaintext after decryption.
                byte[] dt = cp.EncryptedCommand.ToByteArray();
                // A decryption failure is taken as a wrong key, so it is reported as an
                // authentication problem rather than a system error.
                try
                {
                    // Decrypt is given the key string exactly as GetComKey returned it. On
                    // success, dt holds the plaintext bytes that the parser reads next.
                    dt = Cryptography.Decrypt(dt, comKey);
                }
                catch (Exception)
                {
                    // Every exception type lands here, so a wrong key and corrupt ciphertext give
                    // the same status. The early return skips the closing log, so a failed
                    // decryption is not logged by this method.
                    returnPackage.CommandStatus = CommandStatus.InvalidAuthentication;
                    return returnPackage;
                }

                // Parsing happens outside the inner try. Malformed plaintext throws here, and the
                // outer catch reports it as SystemError.
                var decryptedCommand = Command.Parser.ParseFrom(dt);

                // No reply is encrypted on this path, so the package carries only its status.
                if (decryptedCommand == null || decryptedCommand.MpdId == null)
                {
                    // No early return is taken here. The status falls past the dispatch to the
                    // closing log and return, and the reply has no encrypted payload.
                    returnPackage.CommandStatus = CommandStatus.SystemError;
                }
                else if (VerifyMPDId(decryptedCommand.MpdId.ToByteArray(), comCode))
                {
                    // GetAcsTimeCommand is exempt from the time check so that a device whose clock
                    // is off can first learn the server time.
                    if (decryptedCommand.GetAcsTimeCommand == null)
                    {
                        //check datetime validity.
                        DateTime timestamp = DateHelper.GetDateTimeFromMillis(decryptedCommand.Time);
                        // now is used only for this check. The branch never runs for a time
                        // request, whose reply reads the clock itself further down.
                        DateTime now = DateTime.UtcNow;
                        // The check is symmetric and allows 30 seconds either way. For example, a
                        // command stamped 31 seconds ahead of or behind the server's UTC time is
                        // rejected, while one at 29 seconds passes.
                        if (Math.Abs((now - timestamp).TotalSeconds) > 30)
                        {
                            // The stale command's handler is never called, and the return skips
                            // both encryption and the closing log. A difference of exactly 30
                            // seconds still passes, because the test is strictly greater than 30.
                            returnPackage.CommandStatus = CommandStatus.TimestampTooOld;
                            return returnPackage;
                        }
                    }

                    // Only the first non-null command in this chain is served. The order decides
                    // which one wins if a package sets more than one.
                    var returnResponse = new Response();
                    // The protobuf C# library leaves an unset message field null, and every null
                    // test in this chain relies on that to find the command the device set. This
                    // branch comes first, which fits the time-check exemption above. A package
                    // that sets it along with another command skips the time check and gets only
                    // the time reply.
                    if (decryptedCommand.GetAcsTimeCommand != null)
                    {
                        // The reply carries the server's current UTC time in epoch milliseconds,
                        // for the device to sync against.
                        GetAcsTimeResponse r = new GetAcsTimeResponse()
                        {
                            Time = DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow)
                        };
                        // This branch calls no subclass handler, so it cannot produce the
                        // null-result SystemError. Its status stays Success.
                        returnResponse.GetAcsTimeResponse = r;

                    }
                    else if (decryptedCommand.GetHasChangesCommand != null)
                    {
                        // Each branch follows the same pattern. It calls the handler and, if the
                        // result is not null, stores it in the matching Response field. Otherwise
                        // it leaves the Response empty and sets SystemError. Either way, the
                        // encryption below still runs.
                        var response = this.GetHasChangesCommand(comCode, decryptedCommand.GetHasChangesCommand);
                        if (response != null)
                        {
                            returnResponse.GetHasChangesResponse = response;
                        }
                        else
                        {
                            // SystemError here does not cut the reply short. The empty Response is
                            // still encrypted, and the method leaves through the success-path
                            // return, so a null handler result is not logged by this method.
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetOperatorSettingsCommand != null)
                    {
                        var response = this.GetOperatorSettingsCommand(comCode, decryptedCommand.GetOperatorSettingsCommand);
                        if (response != null)
                        {
                            returnResponse.GetOperatorSettingsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetAllLockIdsCommand != null)
                    {
                        var response = this.GetAllLockIdsCommand(comCode, decryptedCommand.GetAllLockIdsCommand);
                        if (response != null)
                        {
                            returnResponse.GetAllLockIdsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetLockUpdateInfoCommand != null)
                    {
                        // GetLockUpdateInfoCommand sits fourth in the chain. It is reached only
                        // when the time, has-changes, operator-settings and lock-id fields are all
                        // unset.
                        var response = this.GetLockUpdateInfoCommand(comCode, decryptedCommand.GetLockUpdateInfoCommand);
                        if (response != null)
                        {
                            returnResponse.GetLockUpdateInfoResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.PushAuditInfoCommand != null)
                    {
                        // SystemError is reported on a null return no matter what the handler did
                        // before it returned. The status alone does not tell the device whether
                        // any data it pushed was kept.
                        var response = this.PushAuditInfoCommand(comCode, decryptedCommand.PushAuditInfoCommand);
                        if (response != null)
                        {
                            returnResponse.PushAuditInfoResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.PushLockStatusCommand != null)
                    {
                        var response = this.PushLockStatusCommand(comCode, decryptedCommand.PushLockStatusCommand);
                        if (response != null)
                        {
                            returnResponse.PushLockStatusResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetHasSupportForLockFactoryResetCommand != null)
                    {
                        // The support query is checked just before PushLockFactoryResetCommand. A
                        // package that sets both gets only the support answer, and the reset push
                        // handler is not called.
                        var response = this.GetHasSupportForLockFactoryResetCommand(comCode, decryptedCommand.GetHasSupportForLockFactoryResetCommand);
                        if (response != null)
                        {
                            returnResponse.GetHasSupportForLockFactoryResetResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.PushLockFactoryResetCommand != null)
                    {
                        var response = this.PushLockFactoryResetCommand(comCode, decryptedCommand.PushLockFactoryResetCommand);
                        if (response != null)
                        {
                            returnResponse.PushLockFactoryResetResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetHasSupportForCredentialsCommand != null)
                    {
                        // Credential support is checked before pending credentials and credential
                        // user info. If a package sets all three, only
                        // GetHasSupportForCredentialsResponse is filled.
                        var response = this.GetHasSupportForCredentialsCommand(comCode, decryptedCommand.GetHasSupportForCredentialsCommand);
                        if (response != null)
                        {
                            returnResponse.GetHasSupportForCredentialsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetPendingCredentialsCommand != null)
                    {
                        var response = this.GetPendingCredentialsCommand(comCode, decryptedCommand.GetPendingCredentialsCommand);
                        if (response != null)
                        {
                            returnResponse.GetPendingCredentialsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetCredentialUserInfoCommand != null)
                    {
                        var response = this.GetCredentialUserInfoCommand(comCode, decryptedCommand.GetCredentialUserInfoCommand);
                        if (response != null)
                        {
                            returnResponse.GetCredentialUserInfoResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetCardUpdatesCommand != null)
                    {
                        // Plain card updates come before GetWipedCardCommand and
                        // GetCardUpdatesForPendingCredentialCommand. A package that sets both
                        // card-update fields is answered only with GetCardUpdatesResponse.
                        var response = this.GetCardUpdatesCommand(comCode, decryptedCommand.GetCardUpdatesCommand);
                        if (response != null)
                        {
                            returnResponse.GetCardUpdatesResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetWipedCardCommand != null)
                    {
                        var response = this.GetWipedCardCommand(comCode, decryptedCommand.GetWipedCardCommand);
                        if (response != null)
                        {
                            returnResponse.GetWipedCardResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetCardUpdatesForPendingCredentialCommand != null)
                    {
                        var response = this.GetCardUpdatesForPendingCredentialCommand(comCode, decryptedCommand.GetCardUpdatesForPendingCredentialCommand);
                        if (response != null)
                        {
                            returnResponse.GetCardUpdatesForPendingCredentialResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetUserImageCommand != null)
                    {
                        var response = this.GetUserImageCommand(comCode, decryptedCommand.GetUserImageCommand);
                        if (response != null)
                        {
                            returnResponse.GetUserImageResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetSupportAndClaimsCommand != null)
                    {
                        var response = this.GetSupportAndClaimsCommand(comCode, decryptedCommand.GetSupportAndClaimsCommand);
                        if (response != null)
                        {
                            returnResponse.GetSupportAndClaimsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetAllLiteUsersCommand != null)
                    {
                        var response = this.GetAllLiteUsersCommand(comCode, decryptedCommand.GetAllLiteUsersCommand);
                        if (response != null)
                        {
                            returnResponse.GetAllLiteUsersResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetMpdUserCommand != null)
                    {
                        var response = this.GetMpdUserCommand(comCode, decryptedCommand.GetMpdUserCommand);
                        if (response != null)
                        {
                            returnResponse.GetMpdUserResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetMpdUserImageCommand != null)
                    {
                        var response = this.GetMpdUserImageCommand(comCode, decryptedCommand.GetMpdUserImageCommand);
                        if (response != null)
                        {
                            returnResponse.GetMpdUserImageResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.SaveMpdUserCommand != null)
                    {
                        var response = this.SaveMpdUserCommand(comCode, decryptedCommand.SaveMpdUserCommand);
                        if (response != null)
                        {
                            returnResponse.SaveMpdUserResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.RemoveMpdUserCommand != null)
                    {
                        var response = this.RemoveMpdUserCommand(comCode, decryptedCommand.RemoveMpdUserCommand);
                        if (response != null)
                        {
                            returnResponse.RemoveMpdUserResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetMpdCredentialCommand != null)
                    {
                        var response = this.GetMpdCredentialCommand(comCode, decryptedCommand.GetMpdCredentialCommand);
                        if (response != null)
                        {
                            returnResponse.GetMpdCredentialResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.SaveMpdCredentialCommand != null)
                    {
                        var response = this.SaveMpdCredentialCommand(comCode, decryptedCommand.SaveMpdCredentialCommand);
                        if (response != null)
                        {
                            returnResponse.SaveMpdCredentialResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.RemoveMpdCredentialCommand != null)
                    {
                        var response = this.RemoveMpdCredentialCommand(comCode, decryptedCommand.RemoveMpdCredentialCommand);
                        if (response != null)
                        {
                            returnResponse.RemoveMpdCredentialResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.SaveMpdPrivilegeItemCommand != null)
                    {
                        var response = this.SaveMpdPrivilegeItemCommand(comCode, decryptedCommand.SaveMpdPrivilegeItemCommand);
                        if (response != null)
                        {
                            returnResponse.SaveMpdPrivilegeItemResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.RemoveMpdPrivilegeItemCommand != null)
                    {
                        var response = this.RemoveMpdPrivilegeItemCommand(comCode, decryptedCommand.RemoveMpdPrivilegeItemCommand);
                        if (response != null)
                        {
                            returnResponse.RemoveMpdPrivilegeItemResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.SaveAssignedAccessProfileItemCommand != null)
                    {
                        var response = this.SaveAssignedAccessProfileItemCommand(comCode, decryptedCommand.SaveAssignedAccessProfileItemCommand);
                        if (response != null)
                        {
                            returnResponse.SaveAssignedAccessProfileItemResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.RemoveAssignedAccessProfileItemCommand != null)
                    {
                        var response = this.RemoveAssignedAccessProfileItemCommand(comCode, decryptedCommand.RemoveAssignedAccessProfileItemCommand);
                        if (response != null)
                        {
                            returnResponse.RemoveAssignedAccessProfileItemResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetAllLiteGenericItemsCommand != null)
                    {
                        var response = this.GetAllLiteGenericItemsCommand(comCode, decryptedCommand.GetAllLiteGenericItemsCommand);
                        if (response != null)
                        {
                            returnResponse.GetAllLiteGenericItemsResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.RemoteDoorCommand != null)
                    {
                        // The remote door command precedes its status query, the door state and
                        // the connectable check. A package that sets both RemoteDoorCommand and
                        // GetRemoteDoorCommandStatusCommand gets only a RemoteDoorResponse.
                        var response = this.RemoteDoorCommand(comCode, decryptedCommand.RemoteDoorCommand);
                        if (response != null)
                        {
                            returnResponse.RemoteDoorResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetRemoteDoorCommandStatusCommand != null)
                    {
                        var response = this.GetRemoteDoorCommandStatusCommand(comCode, decryptedCommand.GetRemoteDoorCommandStatusCommand);
                        if (response != null)
                        {
                            returnResponse.GetRemoteDoorCommandStatusResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetDoorStateCommand != null)
                    {
                        var response = this.GetDoorStateCommand(comCode, decryptedCommand.GetDoorStateCommand);
                        if (response != null)
                        {
                            returnResponse.GetDoorStateResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetDoorIsConnectableCommand != null)
                    {
                        var response = this.GetDoorIsConnectableCommand(comCode, decryptedCommand.GetDoorIsConnectableCommand);
                        if (response != null)
                        {
                            returnResponse.GetDoorIsConnectableResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetAllLitePendingControllersCommand != null)
                    {
                        var response = this.GetAllLitePendingControllersCommand(comCode, decryptedCommand.GetAllLitePendingControllersCommand);
                        if (response != null)
                        {
                            returnResponse.GetAllLitePendingControllersResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetAllLiteControllersCommand != null)
                    {
                        var response = this.GetAllLiteControllersCommand(comCode, decryptedCommand.GetAllLiteControllersCommand);
                        if (response != null)
                        {
                            returnResponse.GetAllLiteControllersResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.IdentifyControllerCommand != null)
                    {
                        // The controller commands are tried in this order: identify, allow, bind,
                        // reassign, then the auth-info query. Only the first one that is set in
                        // the package runs.
                        var response = this.IdentifyControllerCommand(comCode, decryptedCommand.IdentifyControllerCommand);
                        if (response != null)
                        {
                            returnResponse.IdentifyControllerResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.AllowControllerRespCommand != null)
                    {
                        var response = this.AllowControllerRespCommand(comCode, decryptedCommand.AllowControllerRespCommand);
                        if (response != null)
                        {
                            returnResponse.AllowControllerRespResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.BindControllerCommand != null)
                    {
                        var response = this.BindControllerCommand(comCode, decryptedCommand.BindControllerCommand);
                        if (response != null)
                        {
                            returnResponse.BindControllerResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.ReassignControllerCommand != null)
                    {
                        var response = this.ReassignControllerCommand(comCode, decryptedCommand.ReassignControllerCommand);
                        if (response != null)
                        {
                            returnResponse.ReassignControllerResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else if (decryptedCommand.GetControllerAcsAuthInfoCommand != null)
                    {
                        // This is the final branch. If it is unset too, the else below sets
                        // SystemError and an empty Response is encrypted.
                        var response = this.GetControllerAcsAuthInfoCommand(comCode, decryptedCommand.GetControllerAcsAuthInfoCommand);
                        if (response != null)
                        {
                            returnResponse.GetControllerAcsAuthInfoResponse = response;
                        }
                        else
                        {
                            returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                        }
                    }
                    else
                    {
                        // No handler matched. An empty Response is still encrypted, so the device
                        // always gets a payload it can decrypt.
                        returnPackage.CommandStatus = CommandStatus.SystemError; //invalid command
                    }
                    // The reply is encrypted with the same key that decrypted the command. It is
                    // sent both on success and after a handler returned null.
                    returnPackage.EncryptedResponse = Google.Protobuf.ByteString.CopyFrom(Cryptography.Encrypt(returnResponse.ToByteArray(), comKey));


                    // Both a handled command and a null handler result leave here. Neither reaches
                    // the closing log below, which sees only the null-command branch, the rejected
                    // device id and the catch.
                    return returnPackage;
                }
                else
                {
                    // An unknown device id gets no encrypted payload.
                    returnPackage.CommandStatus = CommandStatus.InvalidAuthentication;
                    // This entry names neither the com code nor the device id. The closing log
                    // then adds a second, summary entry for the same request.
                    this.Log(new LogEntry(LoggingEventType.Error, "Invalid MPD Authentication. "));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by a handler or by encryption, ends up here.
                // The reply then has SystemError and an empty payload.
                this.Log(new LogEntry(LoggingEventType.Error, "Error responding to MPD - " + ex.Message + "\r\n" + ex.StackTrace));
                // Overwrites whatever status was set before the exception, including a Success set
                // before a failing handler or failing encryption.
                returnPackage.CommandStatus = CommandStatus.SystemError;
                // An empty ByteString tells the device there is nothing to decrypt, which matches
                // the other rejection replies.
                returnPackage.EncryptedResponse = Google.Protobuf.ByteString.CopyFrom(new byte[] { });
            }

            // Only the success-or-error summary is logged; the exact status is not written to the
            // log.
            this.Log(returnPackage.CommandStatus == CommandStatus.Success ? "Success" : "Error");

            // Only three paths reach this return: the null-command branch, the rejected device id
            // and the catch. Every other path has already returned.
            return returnPackage;
        }
    }
}
