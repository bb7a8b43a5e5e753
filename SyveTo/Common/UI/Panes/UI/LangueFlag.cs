using System;
using System.Windows;

namespace SyveTo.Common.UI.Panes.UI
{
    /// <summary>
    /// The language the panes show: Arabic or English. Changing it raises OnUpdate with the new
    /// value.
    /// </summary>
    public class LangueFlag
    {
        public static LangueFlag Instance { get; } = new LangueFlag();

        bool isArabic;

        public event Action<bool> OnUpdate;

        public bool IsArabic
        {
            get { return isArabic; }
            set
            {
                if (isArabic == value) return;
                isArabic = value;
                OnUpdate?.Invoke(value);
            }
        }

        /// <summary>
        /// Keeps the window's title in the current language while it is open.
        /// </summary>
        public void BindToWindow(Window window, string arabic, string english)
        {
            BindActionToWindow(window, isAr => window.Title = isAr ? arabic : english);
        }

        /// <summary>
        /// Runs the action now with the current language, and on the window's thread at every
        /// change until the window is closed.
        /// </summary>
        public void BindActionToWindow(Window window, Action<bool> action)
        {
            Action<bool> onUpdate = isAr => window.DispatchAction(() => action(isAr));
            action(IsArabic);
            OnUpdate += onUpdate;
            window.Closed += (s, e) => OnUpdate -= onUpdate;
        }
    }
}
