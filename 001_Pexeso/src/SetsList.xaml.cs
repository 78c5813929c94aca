/*
 * A Xamarin.Forms view that shows the card sets and keeps a two-way bindable SelectedSet in step
 * with each item's Selected flag. It raises SelectedSetChanged when the selection changes and
 * OnSetDoubleTap when an item is double-tapped. Initialize fills the list with the stored sets
 * plus the internal sets, sorted for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetsList : ContentView
    {
        /// <summary>
        /// Binds two-way by default, and every change of value runs OnSelectedSetChanged.
        /// </summary>
        public static readonly BindableProperty SelectedSetProperty =
            BindableProperty.Create(nameof(SelectedSet), typeof(SetData), typeof(SetsList),
            default(SetData),
            BindingMode.TwoWay, null, OnSelectedSetChanged);

        private List<SetData> list;

        /// <summary>
        /// Matches items by Folder rather than by reference, so the item equal in folder to the new
        /// set is flagged. Then it passes the old and new values to SelectedSetChanged.
        /// </summary>
        private static void OnSelectedSetChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SetsList control = (SetsList)bindable;
            SetData selectedItem = newValue as SetData;
            foreach (var item in control.list)
            {
                item.Selected = (item.Folder == selectedItem?.Folder);
            }

            control.SelectedSetChanged?.Invoke(control, oldValue as SetData, newValue as SetData);
        }

        public SetData SelectedSet
        {
            get => (SetData)GetValue(SelectedSetProperty);
            set => SetValue(SelectedSetProperty, value);
        }

        public delegate void SelectedSetChangedDelegate(object sender, SetData oldItem, SetData newItem);
        public event SelectedSetChangedDelegate SelectedSetChanged;

        public delegate void OnSetDoubleTapDelegate(object sender, SetData set);
        public event OnSetDoubleTapDelegate OnSetDoubleTap;

        public SetsList()
        {
            InitializeComponent();
        }

        public async void Initialize()
        {
            // Shows the splash on the root Grid while loading and disposes it when the using block
            // ends.
            using (ProgressSplash.Show(LayoutUtils.GetRootParent<Grid>(Parent)))
            {
                SelectedSet = null;
                list = SetData.Load();
                if ((list == null) || (list.Count == 0))
                {
                    list = await FileUtils.LoadSetsListItemsFromFolders();
                    // Saves the folder-derived list before the internal sets are appended, so
                    // stored data excludes them.
                    SetData.Save(list);
                }

                list.AddRange(await GetSetsListInternal());
                // Since false sorts before true, non-internal sets come first, and each group is
                // ordered by Name.
                list = list.OrderBy(s => s.IsInternalSet).ThenBy(s => s.Name).ToList();

                dwlCardsList.ItemsSource = list;
            }
        }

        private async Task<List<SetData>> GetSetsListInternal()
        {
            List<SetData> list = new List<SetData>();
            List<string> internalSetsList = FileUtils.GetSetsListInternal();
            foreach (var folder in internalSetsList)
            {
                list.Add(await SetUtils.LoadSetData(folder, LoadSetDataReason.SetsList, 0));
            }

            return list;
        }

        private void CardsListItem_OnTapped(object sender, EventArgs e)
        {
            SetData item = (sender as Grid)?.BindingContext as SetData;
            // Tapping the set that is already selected clears the selection.
            if (SelectedSet == item)
            {
                SelectedSet = null;
                return;
            }
            
            SelectedSet = item;
        }

        /// <summary>
        /// Unlike a single tap, this never deselects. It selects the item and then raises
        /// OnSetDoubleTap.
        /// </summary>
        private void CardsListItem_OnDoubleTapped(object sender, EventArgs e)
        {
            SetData item = (sender as Grid)?.BindingContext as SetData;
            SelectedSet = item;
            OnSetDoubleTap?.Invoke(this, item);
        }

        /// <summary>
        /// If no set has that folder, the selection becomes null.
        /// </summary>
        public void SelectSetByFolder(string folderName)
        {
            SelectedSet = list.FirstOrDefault(l => l.Folder == folderName);
        }
    }
}
