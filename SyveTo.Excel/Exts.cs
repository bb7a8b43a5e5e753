/*
 * Extension helpers that return a default value in place of throwing: they parse, index, join and
 * fold values, turn web exceptions into Arabic messages, and marshal UI work onto a WPF element's
 * dispatcher thread. TryParseInt and TryParseLong route through TryParse, which uses ToStrEx to
 * turn any value into text first. Fade reuses DispatchAction to re-enter itself on the element's
 * own thread before starting an opacity animation.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace SyveTo.Excel
{
    internal static class Exts
    {
        class Error
        {
            internal static Exception ArgumentNull(string paramName)
            {
                return new ArgumentNullException(paramName);
            }
        }

        /// <summary>
        /// Folds left without a seed, returning default(TSource) on an empty sequence instead of
        /// throwing; for example, [1,2,3] with addition gives (1+2)+3 = 6.
        /// </summary>
        static public TSource SafeAggregate<TSource>(
            this IEnumerable<TSource> source,
             Func<TSource, TSource, TSource> func)
        {
            if (source == null) throw Error.ArgumentNull("source");
            if (func == null) throw Error.ArgumentNull("func");

            using (var e = source.GetEnumerator())
            {

                if (!e.MoveNext()) return default(TSource);

                var result = e.Current;

                while (e.MoveNext())
                {
                    result = func(result, e.Current);
                }
                return result;
            }
        }

        /// <summary>
        /// A null value becomes "" through ToStrEx, and a null parser yields defaultValue.
        /// </summary>
        public static T TryParse<T>(this object v, TryPraseHandler<T> parser, T defaultValue = default(T))
        {
            T result = defaultValue;
            // Returns defaultValue explicitly on failure, because parsers such as int.TryParse
            // overwrite result with zero; for example, "12x" with a default of 5 gives 5, not 0.
            if (parser?.Invoke(v.ToStrEx(), out result) == true) return result;
            return defaultValue;
        }

        /// <summary>
        /// An empty or whitespace-only side is dropped, so "a".AppendLine(" ") gives "a"; otherwise
        /// the two parts are joined with CRLF.
        /// </summary>
        public static string AppendLine(this string value, string nextLine)
        {
            if (value.IsEmpty())
                return nextLine;
            if (nextLine.IsEmpty())
                return value;
            return string.Format("{0}\r\n{1}", value, nextLine);
        }
        public delegate bool TryPraseHandler<T>(string value, out T result);
        /// <summary>
        /// Lazily yields count consecutive values starting at v; for example, 5 with a count of 3
        /// yields 5, 6, 7, and a count of zero or less yields nothing.
        /// </summary>
        public static IEnumerable<Int64> RangeFrom(this Int64 v, Int64 count)
        {
            for (Int64 i = v; i < v + count; i++)
                yield return i;
        }
        public static IEnumerable<int> RangeFrom(this int v, int count)
        {
            for (int i = v; i < v + count; i++)
                yield return i;
        }

        public static Int64 TryParseLong(this object v, Int64 defaultValue = 0)
        {
            return TryParse(v, Int64.TryParse, defaultValue);
        }

        public static int TryParseInt(this object v, int defaultValue = 0)
        {
            return TryParse(v, int.TryParse, defaultValue);
        }

        /// <summary>
        /// True for null, empty and whitespace-only text.
        /// </summary>
        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrWhiteSpace(text) || text.All(char.IsWhiteSpace);
        }

        /// <summary>
        /// Connection failures, name-resolution failures and timeouts each get a fixed Arabic
        /// message. Any other web status gets generic text with the status on a second line, and a
        /// null exception returns null.
        /// </summary>
        public static string ErrorMessage(this Exception ex)
        {
            if (ex is WebException)
            {
                var wex = ex as WebException;
                if (wex.Status == WebExceptionStatus.ConnectFailure)
                {
                    return "الرجاء التأكد من اتصالك بالانترنت !!";
                }
                else if (wex.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    return "لا يمكن الوصول للخدمة .. الرجاء التأكد من اتصالك بالانترنت !!";
                }
                else if (wex.Status == WebExceptionStatus.Timeout)
                    return "يبدو ان اتصال الانترنت ضعيف .. الرجاء المحاولة فيما بعد";
                return "يبدو ان هنالك خلل في اتصال الانترنت الرجاء التأكد من اعدادات الانترنت"
                .AppendLine("حالة الخطأ : " + wex.Status);
            }
            else return ex?.Message;
        }

        /// <summary>
        /// Gives default(T) for null or for a value of another type, instead of throwing as a cast
        /// would.
        /// </summary>
        public static T As<T>(this object a)
        {
            return (a is T) ? (T)a : default(T);
        }

        public static string ToStrEx(this object a) => (a ?? "").ToString();


        /// <summary>
        /// A null array or an out-of-range index yields default(T).
        /// </summary>
        public static T Get<T>(this T[] a, int index)
        {
            if (!(a != null && index >= 0 && index < a.Length)) return default(T);
            return a[index];
        }

        public static T Get<T>(this IList<T> a, int index)
        {
            if (!(a != null && index >= 0 && index < a.Count)) return default(T);
            return a[index];
        }

        /// <summary>
        /// A null dictionary or a missing key yields default(V).
        /// </summary>
        public static V Get<T, V>(this IDictionary<T, V> a, T index)
        {
            V result = default(V);
            if (a?.TryGetValue(index, out result) == true) return result;
            return default(V);
        }

        /// <summary>
        /// Runs the action inline on the UI thread; otherwise Invoke blocks the caller until the
        /// dispatcher has run it.
        /// </summary>
        public static void DispatchAction(this FrameworkElement ui, Action act)
        {
            if (ui.Dispatcher.Thread == Thread.CurrentThread)
                act();
            else
                ui.Dispatcher.Invoke(act);
        }

        /// <summary>
        /// Fading in makes the element visible first and animates opacity to 1 over 0.5 s by
        /// default. Fading out animates to 0 over 0.2 s and collapses the element when the
        /// animation completes. With no From value, each fade starts from the current opacity.
        /// </summary>
        public static void Fade(this FrameworkElement element
            , bool inOut = true
            , double duration = 0)
        {
            if (element == null) return;
            if (Thread.CurrentThread != element.Dispatcher.Thread)
            {
                DispatchAction(element, () => Fade(element, inOut, duration));
                return;
            }
            if (duration <= 0) duration = inOut ? 0.5 : 0.2;
            var fade = new DoubleAnimation();

            fade.To = inOut ? 1 : 0;

            if (inOut)
                element.Visibility = Visibility.Visible;
            else
                fade.Completed += (a, b) =>
                {
                    element.Visibility = Visibility.Collapsed;
                };

            fade.Duration = TimeSpan.FromSeconds(duration);

            element.BeginAnimation(UIElement.OpacityProperty, fade);
        }
    }
}
