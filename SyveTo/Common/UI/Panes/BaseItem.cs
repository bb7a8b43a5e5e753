/*
 * Wraps a Contact as a bindable list item with a title and check state, raising PropertyChanged
 * whenever either is set. Mobile and ID are read from the wrapped contact and yield null when none
 * is attached.
 */
using System.ComponentModel;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes {
    public class BaseItem : INotifyPropertyChanged {
        public Contact _native;
        private string _Title;
        private bool _IsChecked;

        public string GetMobile() {
            if (_native == null) return null;
            return _native.mobile;
        }
        public string Mobile {
            get {
                // Returns an empty string if reading the mobile throws, whereas GetMobile gives
                // null when no contact is attached.
                try {
                    return GetMobile();
                } catch {
                    return "";
                }
            }
        }
        public virtual string GetID() {
            return _native == null ? null : _native.id;
        }

        public virtual string ItemToolTip {
            get {
                return (_native == null) ? null : _native.mobile;
            }
        }

        public override bool Equals(object obj) {
            BaseItem ctc = obj as BaseItem;
            // A Group argument is never equal, and two items without contacts compare equal
            // because their null ids, mobiles and names match.
            return ctc != null && !(obj is Group) && 
                ctc._native?.id == _native?.id &&
                ctc._native?.mobile == _native?.mobile &&
                ctc._native?.name == _native?.name;
        }

        public override int GetHashCode() {
            // Equal items share an id, so hashing only the id stays consistent with Equals.
            return _native?.id?.GetHashCode() ?? 0;
        }

        protected void update<T>(string name, ref T f, T v) {
            // The event fires on every set, even when the value is unchanged.
            f = v;
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsChecked {
            get {
                return _IsChecked;
            }
            set {
                update("IsChecked", ref _IsChecked, value);
            }
        }

        public string Title {
            get {
                return _Title;
            }
            set {
                update("Title", ref _Title, value);
            }
        }

        public override string ToString() {
            return _Title;
        }
    }
}
