/*
 * Holds fixed sample values in plain auto-properties whose names and types match the Header
 * control's BackText, Breadcrumbs and HeaderCommands, filled once in the constructor and never
 * updated afterwards.
 */
namespace Sytaro.LandeLin.Views
{
    
    internal class HeaderSampleData 
    {
        public HeaderSampleData()
        {
            BackText = "Access";
            // Two breadcrumb entries, kept in list order.
            Breadcrumbs = new System.Collections.Generic.List<string> {"Users", "General"};
            HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>
            {
                new Core.UI.CommandWrapper
                {
                    // Each of the four wrappers has a null Command, so only its Content text is
                    // set.
                    Command = null, Content = "Save"
                },
                new Core.UI.CommandWrapper
                {
                    Command = null, Content = "Stay"
                },
                new Core.UI.CommandWrapper
                {
                    Command = null, Content = "Escape"
                },
                new Core.UI.CommandWrapper
                {
                    Command = null, Content = "Observe"
                }
            };
        }

        public string BackText { get; set; }

        public System.Collections.Generic.IEnumerable<string> Breadcrumbs { get; set; }

        public  Core.Common.CustomObservableCollection<Core.UI.CommandWrapper> HeaderCommands { get; set; }

    }
}
