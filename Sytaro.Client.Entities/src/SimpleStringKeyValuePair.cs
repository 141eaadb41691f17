using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A key and the text shown for it, both strings.
    /// </summary>
    public class SimpleStringKeyValuePair : ReactiveObject
    {
        private string _key;
        private string _value;

        public string Key { get => _key; set => this.RaiseAndSetIfChanged(ref _key, value); }

        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }

        public SimpleStringKeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
