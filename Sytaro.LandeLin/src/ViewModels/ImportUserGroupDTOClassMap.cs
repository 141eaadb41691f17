/*
 * Configures CsvHelper to read user-group import rows into ImportUserGroupDTO. Each fixed column
 * is optional, so a file without that column leaves the property at the stated default instead of
 * failing the read. CustomFields is built for each row from the header names passed to the
 * constructor.
 */
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using CsvHelper.TypeConversion;
using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Text;
using System.Windows;
using Sytaro.Core.UI;
using Sytaro.Core.Helpers;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.ViewModels
{
    public class ImportUserGroupDTOClassMap : ClassMap<ImportUserGroupDTO>
    {
        public ImportUserGroupDTOClassMap(string[] dynamicHeaders)
        {
            Map(m => m.ExternalId).Optional().Default("");
            Map(m => m.UserGroupName).Optional().Default("");
            Map(m => m.Notes).Optional().Default("");
            Map(m => m.UserList).Optional().Default("");
            Map(m => m.EnableAutoEnroll).Optional().Default(false);
            Map(m => m.OrganizationGuid).Optional().Default(Guid.Empty);
            Map(m => m.ShareWithChildrenOrgs).Optional().Default(false);
            Map(m => m.ForceUpdate).Optional().Default(false);

            Map(m => m.CustomFields)
                .Convert(args =>
                {
                    var customFields = new Dictionary<string, string>();
                    foreach (var header in dynamicHeaders)
                    {
                        // A field that is present is stored under its header name, and an absent
                        // one is skipped. An empty header array gives an empty dictionary, a
                        // repeated header rewrites the same key, and each row gets a new
                        // dictionary.
                        if (args.Row.TryGetField<string>(header, out var value))
                        {
                            customFields[header] = value;
                        }
                    }
                    return customFields;
                });
        }
    }
}
