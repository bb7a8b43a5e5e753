/*
 * Holds process-wide static state for the Office add-in: the host app, the API client, login
 * details and per-request error callbacks. Assigning Api hooks OnError into the client, so a
 * failed API call reaches the handler that AddErrorHandler registered for that call's first
 * argument. The two prompt methods build a message in the current language, show it through
 * DoActionOnUIThread, then open a URL depending on the answer.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Windows;
using System.Diagnostics;

namespace SyveTo.Common.UI
{
    public class OfficeAppInstance
    {
        /// <summary>
        /// Keyed by the request object, so lookups use that object's Equals and GetHashCode;
        /// registration and error callbacks may run on different threads.
        /// </summary>
        readonly static ConcurrentDictionary<object, Action<Exception>> OnErrorHandlers = new ConcurrentDictionary<object, Action<Exception>>();

        public static IOfficeApp Instance { get; set; }

        static EndPoints.SyveToApi api;

        /// <summary>
        /// Detaching the previous client first means only the current client reports into
        /// OnErrorHandlers; assigning null just detaches.
        /// </summary>
        public static EndPoints.SyveToApi Api { get { return api; } set { if (api != null) api.OnError = null; api = value; if (api != null) api.OnError = OnError; } }

        public static EndPoints.BaseReq LoginInfo { get; set; }

        static bool IsAr { get { return SyveTo.Common.UI.Panes.UI.LangueFlag.Instance.IsArabic; } }

        internal static void ShowErrorMessageNoActiveVersion()
        {
            Boolean yes = false;

            Action act = () =>
                {
                    yes = MessageBox.Show(IsAr ? "الاصدار الحالي تم ايقافه الرجاء التوجه للموقع لتثبيت اخر اصدار" : "Current version of the app is susspended please visit out website to install the last active version"
                        , "SyveTo Office", MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                };

            DoActionOnUIThread(act);

            if (yes)
                Process.Start("http://www.sms-office.example/");
        }

        /// <summary>
        /// Dispatches through the host's dispatcher when one exists; if that throws, the action
        /// runs on the calling thread and any second exception is discarded, so a prompt failure
        /// never reaches the caller.
        /// </summary>
        static void DoActionOnUIThread(Action action)
        {
            if (OfficeAppInstance.Instance.Dispatcher != null)
            {
                try
                {
                    OfficeAppInstance.Instance.Dispatcher.Send(x => action(), null);
                }
                catch
                {
                    try
                    {
                        action();
                    }
                    catch
                    {

                    }
                }
            }
            else
                action();
        }

        internal static void ShowNeedUpdate(string url, Boolean must)
        {
            var message = IsAr ? "يوجد اصدار جديد من البرنامج .. هل تريد تحميل الاصدار الجديد" : "A new version of the app is released, do you want to update the app";

            if (must)
                message = IsAr ? "يجب تحديث البرنامج للاصدار الجديد ، سيتم تحويلك لرابط النسخة الجديدة" : "you must uppdate the app to the new version, you will be redirected to the new version url";

            Boolean yes = false;

            Action act = () =>
            {
                yes = MessageBox.Show(message
                    , "SyveTo Office", must ? MessageBoxButton.OK : MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            };

            DoActionOnUIThread(act);

            // With must set the box shows only OK, so yes stays false, but must alone still opens
            // the url.
            if (yes ||must)
                Process.Start(url);
        }

        /// <summary>
        /// A second registration for the same request replaces the first; disposing the result
        /// removes that request's entry even if a later registration replaced it.
        /// </summary>
        public static IDisposable AddErrorHandler(object request, Action<Exception> handler)
        {
            OnErrorHandlers[request] = handler;
            return new DisposeAction(() =>
            {
                OnErrorHandlers.TryRemove(request, out handler);
            });
        }

        /// <summary>
        /// Only srcArgs[0] is the key; empty args, a null request or no registered handler mean the
        /// error is ignored, and exceptions from a handler are swallowed.
        /// </summary>
        static void OnError(Exception error, MethodInfo src, object[] srcArgs)
        {
            try
            {
                if (srcArgs != null && srcArgs.Length > 0)
                {
                    var req = srcArgs[0];
                    if (req != null)
                    {
                        Action<Exception> handler;
                        if (OnErrorHandlers.TryGetValue(req, out handler))
                            handler?.Invoke(error);
                    }
                }
            }
            catch
            {

            }
        }
    }
}
