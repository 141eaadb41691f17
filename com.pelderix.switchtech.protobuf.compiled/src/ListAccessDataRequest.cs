using Google.Protobuf;
using System.Diagnostics;

namespace com.pelderix.switchtech.protobuf.compiled
{
    public sealed class ListAccessDataRequest : IMessage<ListAccessDataRequest>, IBufferMessage
    {
        private UnknownFieldSet _unknownFields;
        private int _hasBits0;

        public const int SiteIdFieldNumber = 1;

        private int siteId_;

        public const int KeyDataFieldNumber = 2;
        public const int KeyHolderFieldNumber = 3;
        public const int PrivilegeFieldNumber = 4;
        public const int ScheduleFieldNumber = 5;
        public const int SpaceFieldNumber = 6;
        public const int HolidayFieldNumber = 7;
        public const int CardTemplateFieldNumber = 16;
        public const int CardFormatFieldNumber = 17;
        public const int CardLayoutFieldNumber = 18;

        public const int OffsetFieldNumber = 10;
        private uint offset_;

        public const int LimitFieldNumber = 11;
        private uint limit_;

        private object message_;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ListAccessDataRequest()
        {
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ListAccessDataRequest(ListAccessDataRequest other)
            : this()
        {
            _hasBits0 = other._hasBits0;
            siteId_ = other.siteId_;
            offset_ = other.offset_;
            limit_ = other.limit_;
            switch (other.MessageCase)
            {
                case MessageOneofCase.KeyData:
                    KeyData = other.KeyData;
                    break;
                case MessageOneofCase.KeyHolder:
                    KeyHolder = other.KeyHolder;
                    break;
                case MessageOneofCase.Privilege:
                    Privilege = other.Privilege;
                    break;
                case MessageOneofCase.Schedule:
                    Schedule = other.Schedule;
                    break;
                case MessageOneofCase.Space:
                    Space = other.Space;
                    break;
                case MessageOneofCase.Holiday:
                    Holiday = other.Holiday;
                    break;
                case MessageOneofCase.CardTemplate:
                    CardTemplate = other.CardTemplate;
                    break;
                case MessageOneofCase.CardFormat:
                    CardFormat = other.CardFormat;
                    break;
                case MessageOneofCase.CardLayout:
                    CardLayout = other.CardLayout;
                    break;
            }
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ListAccessDataRequest Clone()
        {
            return new ListAccessDataRequest(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int SiteId
        {
            get { return siteId_; }
            set
            {
                siteId_ = value;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool KeyData
        {
            get { return messageCase_ == MessageOneofCase.KeyData ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.KeyData;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool KeyHolder
        {
            get { return messageCase_ == MessageOneofCase.KeyHolder ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.KeyHolder;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Privilege
        {
            get { return messageCase_ == MessageOneofCase.Privilege ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.Privilege;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Schedule
        {
            get { return messageCase_ == MessageOneofCase.Schedule ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.Schedule;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Space
        {
            get { return messageCase_ == MessageOneofCase.Space ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.Space;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Holiday
        {
            get { return messageCase_ == MessageOneofCase.Holiday ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.Holiday;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool CardTemplate
        {
            get { return messageCase_ == MessageOneofCase.CardTemplate ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.CardTemplate;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool CardFormat
        {
            get { return messageCase_ == MessageOneofCase.CardFormat ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.CardFormat;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool CardLayout
        {
            get { return messageCase_ == MessageOneofCase.CardLayout ? (bool)message_ : false; }
            set
            {
                message_ = value;
                messageCase_ = MessageOneofCase.CardLayout;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint Offset
        {
            get { return (_hasBits0 & 1) != 0 ? offset_ : 0; }
            set
            {
                _hasBits0 |= 1;
                offset_ = value;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasOffset => (_hasBits0 & 1) != 0;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearOffset()
        {
            _hasBits0 &= ~1;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint Limit
        {
            get { return (_hasBits0 & 2) != 0 ? limit_ : 0; }
            set
            {
                _hasBits0 |= 2;
                limit_ = value;
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasLimit => (_hasBits0 & 2) != 0;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearLimit()
        {
            _hasBits0 &= ~2;
        }

        private MessageOneofCase messageCase_ = MessageOneofCase.None;
        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MessageOneofCase MessageCase => messageCase_;

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearMessage()
        {
            messageCase_ = MessageOneofCase.None;
            message_ = null;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ListAccessDataRequest);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(ListAccessDataRequest other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (SiteId != other.SiteId) return false;
            if (KeyData != other.KeyData) return false;
            if (KeyHolder != other.KeyHolder) return false;
            if (Privilege != other.Privilege) return false;
            if (Schedule != other.Schedule) return false;
            if (Space != other.Space) return false;
            if (Holiday != other.Holiday) return false;
            if (CardTemplate != other.CardTemplate) return false;
            if (CardFormat != other.CardFormat) return false;
            if (CardLayout != other.CardLayout) return false;
            if (Offset != other.Offset) return false;
            if (Limit != other.Limit) return false;
            if (MessageCase != other.MessageCase) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (SiteId != 0) hash ^= SiteId.GetHashCode();
            if (messageCase_ == MessageOneofCase.KeyData) hash ^= KeyData.GetHashCode();
            if (messageCase_ == MessageOneofCase.KeyHolder) hash ^= KeyHolder.GetHashCode();
            if (messageCase_ == MessageOneofCase.Privilege) hash ^= Privilege.GetHashCode();
            if (messageCase_ == MessageOneofCase.Schedule) hash ^= Schedule.GetHashCode();
            if (messageCase_ == MessageOneofCase.Space) hash ^= Space.GetHashCode();
            if (messageCase_ == MessageOneofCase.Holiday) hash ^= Holiday.GetHashCode();
            if (messageCase_ == MessageOneofCase.CardTemplate) hash ^= CardTemplate.GetHashCode();
            if (messageCase_ == MessageOneofCase.CardFormat) hash ^= CardFormat.GetHashCode();
            if (messageCase_ == MessageOneofCase.CardLayout) hash ^= CardLayout.GetHashCode();
            if (HasOffset) hash ^= Offset.GetHashCode();
            if (HasLimit) hash ^= Limit.GetHashCode();
            hash ^= (int)messageCase_;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (SiteId != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(SiteId);
            }
            if (messageCase_ == MessageOneofCase.KeyData)
            {
                output.WriteRawTag(16);
                output.WriteBool(KeyData);
            }
            if (messageCase_ == MessageOneofCase.KeyHolder)
            {
                output.WriteRawTag(24);
                output.WriteBool(KeyHolder);
            }
            if (messageCase_ == MessageOneofCase.Privilege)
            {
                output.WriteRawTag(32);
                output.WriteBool(Privilege);
            }
            if (messageCase_ == MessageOneofCase.Schedule)
            {
                output.WriteRawTag(40);
                output.WriteBool(Schedule);
            }
            if (messageCase_ == MessageOneofCase.Space)
            {
                output.WriteRawTag(48);
                output.WriteBool(Space);
            }
            if (messageCase_ == MessageOneofCase.Holiday)
            {
                output.WriteRawTag(56);
                output.WriteBool(Holiday);
            }
            if (HasOffset)
            {
                output.WriteRawTag(80);
                output.WriteUInt32(Offset);
            }
            if (HasLimit)
            {
                output.WriteRawTag(88);
                output.WriteUInt32(Limit);
            }
            if (messageCase_ == MessageOneofCase.CardTemplate)
            {
                output.WriteRawTag(128, 1);
                output.WriteBool(CardTemplate);
            }
            if (messageCase_ == MessageOneofCase.CardFormat)
            {
                output.WriteRawTag(136, 1);
                output.WriteBool(CardFormat);
            }
            if (messageCase_ == MessageOneofCase.CardLayout)
            {
                output.WriteRawTag(144, 1);
                output.WriteBool(CardLayout);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (SiteId != 0)
            {
                size += 1 + CodedOutputStream.ComputeInt32Size(SiteId);
            }
            if (messageCase_ == MessageOneofCase.KeyData)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.KeyHolder)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.Privilege)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.Schedule)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.Space)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.Holiday)
            {
                size += 2;
            }
            if (messageCase_ == MessageOneofCase.CardTemplate)
            {
                size += 3;
            }
            if (messageCase_ == MessageOneofCase.CardFormat)
            {
                size += 3;
            }
            if (messageCase_ == MessageOneofCase.CardLayout)
            {
                size += 3;
            }
            if (HasOffset)
            {
                size += 1 + CodedOutputStream.ComputeUInt32Size(Offset);
            }
            if (HasLimit)
            {
                size += 1 + CodedOutputStream.ComputeUInt32Size(Limit);
            }

            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(ListAccessDataRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.SiteId != 0)
            {
                SiteId = other.SiteId;
            }
            if (other.HasOffset)
            {
                Offset = other.Offset;
            }
            if (other.HasLimit)
            {
                Limit = other.Limit;
            }
            switch (other.MessageCase)
            {
                case MessageOneofCase.KeyData:
                    KeyData = other.KeyData;
                    break;
                case MessageOneofCase.KeyHolder:
                    KeyHolder = other.KeyHolder;
                    break;
                case MessageOneofCase.Privilege:
                    Privilege = other.Privilege;
                    break;
                case MessageOneofCase.Schedule:
                    Schedule = other.Schedule;
                    break;
                case MessageOneofCase.Space:
                    Space = other.Space;
                    break;
                case MessageOneofCase.Holiday:
                    Holiday = other.Holiday;
                    break;
                case MessageOneofCase.CardTemplate:
                    CardTemplate = other.CardTemplate;
                    break;
                case MessageOneofCase.CardFormat:
                    CardFormat = other.CardFormat;
                    break;
                case MessageOneofCase.CardLayout:
                    CardLayout = other.CardLayout;
                    break;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        {
                            SiteId = input.ReadInt32();
                        }
                        break;
                    case 16:
                        {
                            KeyData = input.ReadBool();
                        }
                        break;
                    case 24:
                        {
                            KeyHolder = input.ReadBool();
                        }
                        break;
                    case 32:
                        {
                            Privilege = input.ReadBool();
                        }
                        break;
                    case 40:
                        {
                            Schedule = input.ReadBool();
                        }
                        break;
                    case 48:
                        {
                            Space = input.ReadBool();
                        }
                        break;
                    case 56:
                        {
                            Holiday = input.ReadBool();
                        }
                        break;
                    case 80:
                        {
                            Offset = input.ReadUInt32();
                        }
                        break;
                    case 88:
                        {
                            Limit = input.ReadUInt32();
                        }
                        break;
                    case 128:
                        {
                            CardTemplate = input.ReadBool();
                        }
                        break;
                    case 136:
                        {
                            CardFormat = input.ReadBool();
                        }
                        break;
                    case 144:
                        {
                            CardLayout = input.ReadBool();
                        }
                        break;
                }
            }
        }

        public enum MessageOneofCase
        {
            None = 0,
            KeyData = 2,
            KeyHolder = 3,
            Privilege = 4,
            Schedule = 5,
            Space = 6,
            Holiday = 7,
            CardTemplate = 16,
            CardFormat = 17,
            CardLayout = 18,
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<ListAccessDataRequest> Parser { get { return _parser; } }
        private static readonly MessageParser<ListAccessDataRequest> _parser = new MessageParser<ListAccessDataRequest>(() => new ListAccessDataRequest());

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return global::com.pelderix.switchtech.protobuf.compiled.SwitchtechApiReflection.Descriptor.MessageTypes[55]; } }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor => Descriptor;
    }
}
