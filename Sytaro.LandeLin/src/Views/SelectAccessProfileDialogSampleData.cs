/*
 * Holds a fixed title and three key/value entries with keys 0 to 2, shaped like the title and
 * access-profile list that a profile-selection dialog shows; nothing here loads real data.
 */
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Windows.Input;

namespace Sytaro.LandeLin.Views
{
    internal class SelectAccessProfileDialogSampleData
    {
        public SelectAccessProfileDialogSampleData()
        {
            Title = "Select Access Profile";
            AccessProfileList = new List<SimpleKeyValuePair>
            {
                new SimpleKeyValuePair {Key = 0, Value = "Sample Item 0"},
                new SimpleKeyValuePair {Key = 1, Value = "Sample Item 1"},
                new SimpleKeyValuePair {Key = 2, Value = "Sample Item 2"}
            };
        }

        public string Title { get; set; }

        public List<SimpleKeyValuePair> AccessProfileList { get; set; }
    }
}
