/*
 * Edits the ordered list of digital ID meta field references held by a SytaroConfiguration. Each
 * entry carries its own custom field settings, deserialized from the configuration's
 * CustomFieldSettingsJson, and two flags that say whether it can move up or down. Binding the
 * configuration, adding an entry, removing one or swapping two all end by resetting those flags to
 * match each entry's index. Removal and moves come from the per-row editor's OnRemove and OnMove
 * events, and both run on the application dispatcher.
 */
using Akavache;
using DynamicData;
using Newtonsoft.Json;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.DigitalId;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.Settings
{
    /// <summary>
    /// Interaction logic for EditDigitalIdMetaFieldReferenceListView.xaml
    /// </summary>
    public partial class EditDigitalIdMetaFieldReferenceListView : UserControl
    {
        public EditDigitalIdMetaFieldReferenceListView()
        {
            InitializeComponent();

            // Runs whenever the configuration is bound or replaced; a DataContext that is not a
            // SytaroConfiguration is skipped.
            DataContextChanged += (s, e) =>
            {
                var vm = DataContext as SytaroConfiguration;

                if (vm != null)
                {
                    foreach (var digitalidmf in vm.DigitalIdSettings.DigitalIdMetaFieldReferences)
                    {
                        // Deserializes the JSON once per entry, so every reference gets its own
                        // CustomFieldSettings instance; the row editor reads its custom field
                        // lists from it.
                        digitalidmf.CustomFieldSettingsContext = JsonConvert.DeserializeObject<Core.Custom.CustomFieldSettings>(vm.CustomFieldSettingsJson);
                    }

                    UpdatePositions();
                }


            };

        }

        /// <summary>
        /// Sets the move-button flags of every entry from its current index, and needs DataContext
        /// to be a SytaroConfiguration. It is called again after each change because the first and
        /// last positions shift.
        /// </summary>
        public void UpdatePositions()
        {
            var vm = DataContext as SytaroConfiguration;

            foreach (var reference in vm.DigitalIdSettings.DigitalIdMetaFieldReferences)
            {
                var index = vm.DigitalIdSettings.DigitalIdMetaFieldReferences.IndexOf(reference);
                UpdateRefForPosition(reference, index);
            }
        }

        /// <summary>
        /// The first entry gets no up button and the last gets no down button. With three entries,
        /// index 0 gives up=false and down=true, index 1 gives both true, and index 2 gives up=true
        /// and down=false; a lone entry gets both false.
        /// </summary>
        public void UpdateRefForPosition(DigitalIdMetaFieldReference r, int pos)
        {

            var vm = DataContext as SytaroConfiguration;

            r.ShowMoveUpButton = pos > 0;
            r.ShowMoveDownButton = pos < vm.DigitalIdSettings.DigitalIdMetaFieldReferences.Count - 1;
        }

        public void AddMetaFieldReference_ClickEvent(object sender, RoutedEventArgs e)
        {

            var vm = DataContext as SytaroConfiguration;

            var newref = new DigitalIdMetaFieldReference();

            // A new entry gets the same kind of freshly deserialized settings as the loaded ones.
            newref.CustomFieldSettingsContext = JsonConvert.DeserializeObject<Core.Custom.CustomFieldSettings>(vm.CustomFieldSettingsJson);


            // Appended at the end, so the entry that was last before needs its down button back,
            // hence the recompute below.
            vm.DigitalIdSettings.DigitalIdMetaFieldReferences.Add(newref);

            UpdatePositions();

        }



        private void EditMetaFieldReferenceView_OnRemove(object sender, OnRemoveDigitalIdMetaFieldReferenceEventArgs e)
        {
            var vm = DataContext as SytaroConfiguration;

            // Removal and the flag recompute run together on the application's dispatcher thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                vm.DigitalIdSettings.DigitalIdMetaFieldReferences.Remove(e.DigitalIdMetaFieldReference);

                UpdatePositions();
            });


        }
        private void EditDigitalIdMetaFieldReferenceView_OnMove(object sender, OnMoveDigitalIdMetaFieldReferenceEventArgs e)
        {
            var vm = DataContext as SytaroConfiguration;


            // Up is a step of -1 toward index 0, and down is a step of +1.
            int direction = e.DirectionUp ? -1 : 1;

            int index = vm.DigitalIdSettings.DigitalIdMetaFieldReferences.IndexOf(e.DigitalIdMetaFieldReference);

            // Ignores entries that are not in the list and moves past either end; for example,
            // moving index 0 up targets -1 and does nothing.
            if (index >= 0 && index + direction >= 0 && index + direction < vm.DigitalIdSettings.DigitalIdMetaFieldReferences.Count)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var item = vm.DigitalIdSettings.DigitalIdMetaFieldReferences[index];
                    var switcharoo = vm.DigitalIdSettings.DigitalIdMetaFieldReferences[index + direction];

                    // Flags are set for the positions each entry is about to take. Moving index 2
                    // up in a list of three gives item the flags of index 1 and switcharoo the
                    // flags of index 2; Count does not change, so this can run before the swap.
                    UpdateRefForPosition(switcharoo, index);
                    UpdateRefForPosition(item, index + direction);


                    vm.DigitalIdSettings.DigitalIdMetaFieldReferences[index] = switcharoo;
                    vm.DigitalIdSettings.DigitalIdMetaFieldReferences[index + direction] = item;

                    // Writes the swapped list back through the DigitalIdMetaFieldReferences
                    // setter.
                    vm.DigitalIdSettings.DigitalIdMetaFieldReferences = vm.DigitalIdSettings.DigitalIdMetaFieldReferences;
                });
            }
        }
    }
}
