using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A key and value with the organization, by id and by name, as the recipient lists show them.
    /// </summary>
    public class SimpleKeyWithOrganizationName : SimpleKeyValueWithOrganization
    {
        private string _organizationName;

        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }
    }
}
