using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A problem met while reading an import file.
    /// </summary>
    public class ImportIssue : ReactiveObject
    {
        private string _errorText;

        public string ErrorText { get => _errorText; set => this.RaiseAndSetIfChanged(ref _errorText, value); }
    }
}
