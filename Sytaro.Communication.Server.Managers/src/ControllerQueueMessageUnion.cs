/*
 * Holds exactly one of eight controller queue message types in a single union value, so callers
 * can pass one type around and branch on which message it carries. Each message type converts
 * implicitly into the union, and an explicit cast back reads the matching case through AsT0 to
 * AsT7, which throws if the union holds a different case.
 */
using OneOf;
using Sytaro.Communication.Common;

namespace Sytaro.Communication.Server.Managers
{
	[GenerateOneOf]
	public class ControllerQueueMessageUnion : OneOfBase<UnlockQM, ToggleQM, LockdownQM, CancelLockdownQM, GetAuditLogsQM, RequestLockInfoQM, RequestRemoteUpdateQM, RequestRemoteUpdateFirmwareQM>
	{
		/// <summary>
		/// Wraps an already-built OneOf value, which is the route each implicit conversion below
		/// takes.
		/// </summary>
		public ControllerQueueMessageUnion(OneOf.OneOf<UnlockQM, ToggleQM, LockdownQM, CancelLockdownQM, GetAuditLogsQM, RequestLockInfoQM, RequestRemoteUpdateQM, RequestRemoteUpdateFirmwareQM> a) : base(a) {}
		/// <summary>
		/// Case indexes follow the order of the base type's arguments, so UnlockQM is T0 and
		/// RequestRemoteUpdateFirmwareQM is T7. If that list is reordered, every AsTn call here
		/// must move with it.
		/// </summary>
		public static implicit operator ControllerQueueMessageUnion(UnlockQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator UnlockQM(ControllerQueueMessageUnion a) => a.AsT0;
		public static implicit operator ControllerQueueMessageUnion(ToggleQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator ToggleQM(ControllerQueueMessageUnion a) => a.AsT1;
		public static implicit operator ControllerQueueMessageUnion(LockdownQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator LockdownQM(ControllerQueueMessageUnion a) => a.AsT2;
		public static implicit operator ControllerQueueMessageUnion(CancelLockdownQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator CancelLockdownQM(ControllerQueueMessageUnion a) => a.AsT3;
		public static implicit operator ControllerQueueMessageUnion(GetAuditLogsQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator GetAuditLogsQM(ControllerQueueMessageUnion a) => a.AsT4;
		public static implicit operator ControllerQueueMessageUnion(RequestLockInfoQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator RequestLockInfoQM(ControllerQueueMessageUnion a) => a.AsT5;
		public static implicit operator ControllerQueueMessageUnion(RequestRemoteUpdateQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator RequestRemoteUpdateQM(ControllerQueueMessageUnion a) => a.AsT6;
		public static implicit operator ControllerQueueMessageUnion(RequestRemoteUpdateFirmwareQM a) => new ControllerQueueMessageUnion(a);
		public static explicit operator RequestRemoteUpdateFirmwareQM(ControllerQueueMessageUnion a) => a.AsT7;
	} // End of class ControllerQueueMessageUnion
} // End of namespace Sytaro.Communication.Server.Managers
