namespace com.pelderix.switchtech.protobuf.compiled
{
    public sealed class CardLayout : Google.Protobuf.IMessage<CardLayout>, Google.Protobuf.IMessage, System.IEquatable<CardLayout>, Google.Protobuf.IDeepCloneable<CardLayout>, Google.Protobuf.IBufferMessage
    {
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int IdFieldNumber = 12;
        private int id_;
        public const int TypeFieldNumber = 14;
        public const int BasicCardLayoutFieldNumber = 100;
        private object extension_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static Google.Protobuf.MessageParser<CardLayout> Parser
        {
            get { return _parser; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get { return SwitchtechDataPassiveReflection.Descriptor.MessageTypes[2]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        private CardLayoutType type_ = CardLayoutType.Basic;
        private CardLayout.ExtensionOneofCase extensionCase_ = CardLayout.ExtensionOneofCase.None;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public CardLayout()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public CardLayout(CardLayout other) : this()
        {
            id_ = other.id_;
            type_ = other.type_;
            switch (other.ExtensionCase)
            {
                case CardLayout.ExtensionOneofCase.BasicCardLayout:
                    BasicCardLayout = other.BasicCardLayout.Clone();
                    break;
            }

            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public CardLayout Clone()
        {
            return new CardLayout(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int Id
        {
            get { return id_; }
            set { id_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public CardLayoutType Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BasicCardLayout BasicCardLayout
        {
            get { return extensionCase_ == ExtensionOneofCase.BasicCardLayout ? (BasicCardLayout) extension_ : null; }
            set
            {
                extension_ = value;
                extensionCase_ = value == null
                    ? ExtensionOneofCase.None
                    : ExtensionOneofCase.BasicCardLayout;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public CardLayout.ExtensionOneofCase ExtensionCase
        {
            get { return extensionCase_; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearExtension()
        {
            extensionCase_ = CardLayout.ExtensionOneofCase.None;
            extension_ = null;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as CardLayout);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(CardLayout other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (Id != other.Id) return false;
            if (Type != other.Type) return false;
            if (!object.Equals(BasicCardLayout, other.BasicCardLayout)) return false;
            if (ExtensionCase != other.ExtensionCase) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Id != 0) hash ^= Id.GetHashCode();
            if (Type != CardLayoutType.Basic) hash ^= Type.GetHashCode();
            if (extensionCase_ == ExtensionOneofCase.BasicCardLayout) hash ^= BasicCardLayout.GetHashCode();
            hash ^= (int) extensionCase_;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }

            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output)
        {
            if (Id != 0)
            {
                output.WriteRawTag(96);
                output.WriteInt32(Id);
            }

            if (Type != CardLayoutType.Basic)
            {
                output.WriteRawTag(112);
                output.WriteEnum((int) Type);
            }

            if (extensionCase_ == ExtensionOneofCase.BasicCardLayout)
            {
                output.WriteRawTag(162, 6);
                output.WriteMessage(BasicCardLayout);
            }

            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Id != 0)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(Id);
            }

            if (Type != CardLayoutType.Basic)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeEnumSize((int) Type);
            }

            if (extensionCase_ == ExtensionOneofCase.BasicCardLayout)
            {
                size += 2 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(BasicCardLayout);
            }

            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }

            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CardLayout other)
        {
            if (other == null)
            {
                return;
            }

            if (other.Id != 0)
            {
                Id = other.Id;
            }

            if (other.Type != CardLayoutType.Basic)
            {
                Type = other.Type;
            }

            switch (other.ExtensionCase)
            {
                case CardLayout.ExtensionOneofCase.BasicCardLayout:
                    if (BasicCardLayout == null)
                    {
                        BasicCardLayout = new BasicCardLayout();
                    }

                    BasicCardLayout.MergeFrom(other.BasicCardLayout);
                    break;
            }

            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
    switch(tag) {
      default:
        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
        break;
      case 96: {
          Id = input.ReadInt32();
          break;
        }
      case 112: {
          Type = (CardLayoutType) input.ReadEnum();
          break;
        }
      case 802: {
          global::com.pelderix.switchtech.protobuf.compiled.BasicCardLayout subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.BasicCardLayout();
          if (extensionCase_ == ExtensionOneofCase.BasicCardLayout) {
            subBuilder.MergeFrom(BasicCardLayout);
          }
          input.ReadMessage(subBuilder);
          BasicCardLayout = subBuilder;
          break;
        }
    }
            }
        }

        private static readonly Google.Protobuf.MessageParser<CardLayout> _parser = new Google.Protobuf.MessageParser<CardLayout>(() => new CardLayout());

        public enum ExtensionOneofCase
        {
            None = 0,
            BasicCardLayout = 100,
        }
    }

    public sealed class BasicCardLayout : Google.Protobuf.IMessage<BasicCardLayout>, Google.Protobuf.IMessage, System.IEquatable<BasicCardLayout>, Google.Protobuf.IDeepCloneable<BasicCardLayout>, Google.Protobuf.IBufferMessage
    {
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int CardFormatIdFieldNumber = 1;
        private int cardFormatId_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static Google.Protobuf.MessageParser<BasicCardLayout> Parser
        {
            get { return _parser; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get { return SwitchtechDataPassiveReflection.Descriptor.MessageTypes[3]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BasicCardLayout()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BasicCardLayout(BasicCardLayout other) : this()
        {
            cardFormatId_ = other.cardFormatId_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BasicCardLayout Clone()
        {
            return new BasicCardLayout(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CardFormatId
        {
            get { return cardFormatId_; }
            set { cardFormatId_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as BasicCardLayout);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(BasicCardLayout other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (CardFormatId != other.CardFormatId) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (CardFormatId != 0) hash ^= CardFormatId.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }

            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output)
        {
            if (CardFormatId != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(CardFormatId);
            }

            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (CardFormatId != 0)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(CardFormatId);
            }

            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }

            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(BasicCardLayout other)
        {
            if (other == null)
            {
                return;
            }

            if (other.CardFormatId != 0)
            {
                CardFormatId = other.CardFormatId;
            }

            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
    if(tag != 8) {
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
    } else {
        CardFormatId = input.ReadInt32();
      }
            }
        }

        private static readonly Google.Protobuf.MessageParser<BasicCardLayout> _parser = new Google.Protobuf.MessageParser<BasicCardLayout>(() => new BasicCardLayout());
    }
}
