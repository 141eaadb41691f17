namespace Sytaro.Communication.Common.Server.Beacon
{
    /// <summary>
    /// A beacon peer: its name and its address. Two keys with the same name and address are equal.
    /// </summary>
    public class NodeKey
    {
        public string Name { get; set; }
        public string Address { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as NodeKey;
            return other != null && Name == other.Name && Address == other.Address;
        }

        public override int GetHashCode()
        {
            return (Name + "|" + Address).GetHashCode();
        }
    }
}
