/*
 * Wraps a native Group as a tree node whose identity, tooltip and equality come from the group's
 * id and name. It also holds child items and an expansion state, routing their changes through the
 * base update method.
 */
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using System.Windows;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes
{
	public class ItemGroup : BaseItem
	{
        public Group _native;


        /// <summary>
        /// Starts null, so an unset state can be told apart from an explicit true or false.
        /// </summary>
        private bool? _IsExpanded = null;
        public bool? IsExpanded
        {
            get { return _IsExpanded; }
            set { update(nameof(IsExpanded), ref _IsExpanded, value); }
        }




        ObservableCollection<BaseItem> _Items = new ObservableCollection<BaseItem>();
        public ObservableCollection<BaseItem> Items {
            get { return _Items; }
            set
            {
                update(nameof(Items), ref _Items, value);
            }
        }
        public void UpdateItems()
        {
            // Passes the current collection back as the new value, so the field keeps the same
            // reference and only update's handling for Items runs.
            update(nameof(Items), ref _Items, _Items);
        }
        public override string GetID()
        {
            return _native?.id;
        }
        public override string ItemToolTip { get { return _native?.name; } }

        public override bool Equals(object obj)
        {
            var item = obj as ItemGroup;
            // Both id and name must match; two groups whose _native is null compare equal.
            return item != null && item._native?.id==_native?.id && item._native?.name==_native?.name;
        }

        public override int GetHashCode()
        {
            // Hashes only the id, which equal groups always share, so this stays consistent with
            // Equals; a null _native or id gives 0.
            return (_native?.id)?.GetHashCode() ?? 0;
        }
    }
}
