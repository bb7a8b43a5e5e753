/*
 * Holds general extension helpers used across the UI: lenient parsing and lookups that return
 * defaults instead of throwing, string and range helpers, network error messages, Explorer
 * selection, RGB to HSV conversion and WPF dispatcher helpers. DispatchAction and DispatchFunc run
 * work inline on the element's dispatcher thread and otherwise block on Dispatcher.Invoke;
 * MonitorDPI and Fade build on DispatchAction. TryParseInt and TryParseLong route through
 * TryParse, which turns the value into text with ToStrEx. The DumpError extension forwards to
 * VersionChecker.DumpError, so both write to the same log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyveTo.Common.UI
{
    public static class Exts
    {
        public static void DumpError(this Exception ob)
        {
            Api.VersionChecker.DumpError(ob);
        }

        /// <summary>
        /// Folds left like Enumerable.Aggregate without a seed, but an empty sequence returns
        /// default(TSource) instead of throwing. For example, [1,2,3] with addition gives 6, and
        /// [5] gives 5 without calling func.
        /// </summary>
        public static TSource SafeAggregate<TSource>(this IEnumerable<TSource> source, Func<TSource, TSource, TSource> func)
        {
            if (source == null)
            {
                throw Error.ArgumentNull("source");
            }
            if (func == null)
            {
                throw Error.ArgumentNull("func");
            }
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    return default(TSource);
                }
                TSource arg = enumerator.Current;
                while (enumerator.MoveNext())
                {
                    arg = func.Invoke(arg, enumerator.Current);
                }
                return arg;
            }
        }

        /// <summary>
        /// Its shape matches int.TryParse and long.TryParse, so those method groups can be passed
        /// directly.
        /// </summary>
        public delegate bool TryPraseHandler<T>(string value, out T result);
        /// <summary>
        /// A null v becomes "" through ToStrEx. A null parser or a failed parse returns
        /// defaultValue, even if the parser wrote to t.
        /// </summary>
        public static T TryParse<T>(this object v, TryPraseHandler<T> parser, T defaultValue = default(T))
        {
            T t = defaultValue;
            if (parser?.Invoke(v.ToStrEx(), out t) == true) return t;
            return defaultValue;
        }

        /// <summary>
        /// Whitespace-only text counts as empty through IsEmpty, so "  ".AppendLine("x") gives "x".
        /// "a".AppendLine("b") gives "a\r\nb".
        /// </summary>
        public static string AppendLine(this string value, string nextLine)
        {
            if (value.IsEmpty()) return nextLine;
            else if (nextLine.IsEmpty()) return value;
            else
                return value + "\r\n" + nextLine;
        }

        /// <summary>
        /// Yields v up to v+count-1, so 5.RangeFrom(3) gives 5, 6, 7. A count of zero or less
        /// yields nothing.
        /// </summary>
        public static IEnumerable<long> RangeFrom(this long v, long count)
        {
            for (long i = v; i < v + count; i++) yield return i;
        }
        public static IEnumerable<int> RangeFrom(this int v, int count)
        {
            for (int i = v; i < v + count; i++) yield return i;
        }
        /// <summary>
        /// The value is parsed from its ToString text, so a boxed 12 gives 12, while 1.5 gives
        /// "1.5", which fails and returns defaultValue.
        /// </summary>
        public static long TryParseLong(this object v, long defaultValue = 0)
        {
            return v.TryParse(long.TryParse, defaultValue);
        }

        public static int TryParseInt(this object v, int defaultValue = 0)
        {
            return v.TryParse(int.TryParse, defaultValue);
        }

        public static bool IsEmpty(this string text) => text == null || text.Length == 0 || text.All(char.IsWhiteSpace);
        /// <summary>
        /// Has the same body as IsEmpty, so whitespace-only text also returns true here.
        /// </summary>
        public static bool IsEmptyNotWS(this string text) => text == null || text.Length == 0 || text.All(char.IsWhiteSpace);

        /// <summary>
        /// A WebException becomes a fixed user message chosen by its Status. Any other status gets
        /// a general message plus a second line naming the status. Other exceptions return their
        /// Message, and a null exception returns null.
        /// </summary>
        public static string ErrorMessage(this Exception ex)
        {
            if (ex is System.Net.WebException)
            {
                var webErr = ex as System.Net.WebException;
                if (webErr.Status == System.Net.WebExceptionStatus.ConnectFailure)
                {
                    return $"الرجاء التأكد من اتصالك بالانترنت !!";
                }
                else if (webErr.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
                {
                    return $"لا يمكن الوصول للخدمة .. الرجاء التأكد من اتصالك بالانترنت !!";
                }
                else if (webErr.Status == System.Net.WebExceptionStatus.Timeout)
                    return $"يبدو ان اتصال الانترنت ضعيف .. الرجاء المحاولة فيما بعد";

                return $"يبدو ان هنالك خلل في اتصال الانترنت الرجاء التأكد من اعدادات الانترنت".AppendLine($"حالة الخطأ : " + webErr.Status);
            }
            return ex?.Message;
        }
        /// <summary>
        /// For a directory, selects its first file that matches exts. If there is none or
        /// enumeration throws, the directory itself is selected.
        /// </summary>
        internal static void OpenInExplorer(this string path, string exts = null)
        {
            // The recursive call passes a file path, so Directory.Exists is false there and it
            // goes straight to the Explorer call. exts is a search pattern such as "*.txt".
            if (System.IO.Directory.Exists(path))
            {
                try
                {
                    var cPath = System.IO.Directory.EnumerateFiles(path, exts ?? "*.*", System.IO.SearchOption.TopDirectoryOnly).FirstOrDefault();
                    if (cPath != null)
                    {
                        OpenInExplorer(cPath);
                        return;
                    }
                }
                catch
                {
                }
            }

            const string explorer = "explorer.exe";
            // Explorer's /select switch opens the containing folder with the quoted path
            // highlighted.
            string argument = "/select,\"" + path + "\"";
            System.Diagnostics.Process.Start(explorer, argument);
        }

        private class Error
        {
            internal static Exception ArgumentNull(string paramName)
            {
                return new ArgumentNullException(paramName);
            }
        }

        public class HsvColor
        {
            public readonly int Hue;
            public readonly int Saturation;
            public readonly int Value;

            public HsvColor(int hue, int sat, int value)
            {
                this.Hue = hue;
                this.Saturation = sat;
                this.Value = value;
            }

            public override string ToString()
            {
                // Each part is zero-padded to three digits, for example (120, 100, 050).
                return string.Format("({0:D3}, {1:D3}, {2:D3})", Hue, Saturation, Value);
            }
        }

        public static Color ChangeHSV(this Color c, int hue, int sat, int light)
        {
            var hls = new Panes.UI.HueSaturationLightness(hue, sat, light);
            return hls.Apply(c);
        }

        /// <summary>
        /// The receiver is not used; it only allows extension-call syntax. Hue is in degrees 0 to
        /// 359, and saturation and value are 0 to 100, all truncated. For example, (0,128,255) has
        /// blue as max and delta 1, so hue is (4 - 0.502) * 60 = 209.9, giving (209, 100, 100).
        /// Gray (128,128,128) has delta 0, so it gives (0, 0, 50).
        /// </summary>
        public static HsvColor ToHsv(this object dummy, int Red, int Green, int Blue)
        {
            double red = Red / 255.0;
            double green = Green / 255.0;
            double blue = Blue / 255.0;
            double hue = 0.0;
            double min = System.Math.Min(System.Math.Min(red, green), blue);
            double max = System.Math.Max(System.Math.Max(red, green), blue);
            double light = max;
            double delta = max - min;
            double sat;
            if (max == 0.0 || delta == 0.0)
            {
                sat = 0.0;
            }
            else
            {
                sat = delta / max;
            }
            if (sat != 0.0)
            {
                if (red == max)
                {
                    hue = (green - blue) / delta;
                }
                else if (green == max)
                {
                    hue = 2.0 + (blue - red) / delta;
                }
                else if (blue == max)
                {
                    hue = 4.0 + (red - green) / delta;
                }
            }
            hue *= 60.0;
            // A red-max color with blue above green gives a negative hue: (255,0,128) gives -30.1,
            // which wraps to 329.
            if (hue < 0.0)
            {
                hue += 360.0;
            }
            return new HsvColor((int)hue, (int)(sat * 100), (int)(light * 100));
        }
        /// <summary>
        /// Polls every 100 ms until the control has a PresentationSource. Before that, FromVisual
        /// returns null and the resulting exception is swallowed. M11 and M22 are device scale
        /// factors, such as 1.25, not DPI values. onFactorFound runs once, on the UI thread.
        /// </summary>
        public static void MonitorDPI(this System.Windows.Controls.UserControl ui, Action<double, double> onFactorFound)
        {
            new System.Threading.Thread(() =>
            {
                bool found = false;
                while (!found)
                {
                    try
                    {
                        ui.DispatchAction(() =>
                        {
                            try
                            {
                                var m = PresentationSource.FromVisual(ui).CompositionTarget.TransformToDevice;
                                double dpiX = m.M11;
                                double dpiY = m.M22;
                                onFactorFound(dpiX, dpiY);
                                // Dispatcher.Invoke is synchronous, so the outer loop sees this
                                // flag as soon as DispatchAction returns.
                                found = true;
                            }
                            catch
                            {

                            }
                        });
                    }
                    catch
                    {

                    }
                    System.Threading.Thread.Sleep(100);
                }
            }).Start();
        }
        /// <summary>
        /// Depth-first pre-order: the node comes first, then each child's whole subtree. For
        /// example, the tree A{B{D},C} gives A, B, D, C.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<TS> Recurse<TS>(this TS k, Func<TS, System.Collections.Generic.IEnumerable<TS>> recurse) {
            yield return k;
            foreach (var i in recurse(k))
                foreach (var j in i.Recurse(recurse))
                    yield return j;
        }
        /// <summary>
        /// Unlike the as operator, this also works for value types; a null or mismatched value
        /// gives default(T).
        /// </summary>
        public static T As<T>(this object a) => a is T ? (T)a : default(T);
        public static TDst With<TSrc, TDst>(this TSrc a, Func<TSrc, TDst> func) => func == null ? default(TDst) : func(a);
        public static string ToStrEx(this object a) => (a ?? "").ToString();
        /// <summary>
        /// These lookups return default for a null collection, an out-of-range index or a missing
        /// key instead of throwing.
        /// </summary>
        public static T Get<T>(this T[] a, int index) => a == null || index < 0 || index >= a.Length ? default(T) : a[index];
        public static T Get<T>(this IList<T> a, int index) => a == null || index < 0 || index >= a.Count ? default(T) : a[index];
        public static V Get<T, V>(this IDictionary<T, V> a, T index) => (a != null && a.TryGetValue(index, out var r)) ? r : default(V);
        /// <summary>
        /// The result is carried out of the dispatched lambda through the captured r. Exceptions
        /// from func propagate to the caller on both paths.
        /// </summary>
        public static T DispatchFunc<T>(this FrameworkElement ui, Func<T> func)
        {
            if (Thread.CurrentThread == ui.Dispatcher.Thread) return func();
            else
            {
                T r = default(T);
                ui.Dispatcher.Invoke(new Action(() => { r = func(); }));
                return r;
            }
        }
        public static void Try(this object dummy, Action func)
        {
            try
            {
                func();
            }
            catch
            {
            }
        }
        public static T Try<T>(this object dummy, Func<T> func)
        {
            try
            {
                return func();
            }
            catch
            {
                return default(T);
            }
        }
        public static void DispatchAction(this FrameworkElement ui, Action act)
        {
            if (Thread.CurrentThread == ui.Dispatcher.Thread) act();
            else ui.Dispatcher.Invoke(act);
        }

        public static void Fade(this FrameworkElement element,
                             bool inOut = true,
                             double duration = 0)
        {
            if (element == null) return;

            if (Thread.CurrentThread != element.Dispatcher.Thread)
            {
                DispatchAction(element, () => Fade(element, inOut, duration));
            }
            else
            {
                // A zero or negative duration selects 0.5 s for fading in and 0.2 s for fading
                // out. The animation has no From value, so it starts from the current opacity.
                if (duration <= 0) duration = inOut ? 0.5 : 0.2;
                var animation = new DoubleAnimation();

                animation.To = (inOut ? 1d : 0d);

                // Fading in makes the element visible first, so the rise in opacity can be seen.
                // Fading out collapses it only when the animation completes.
                if (inOut) element.Visibility = Visibility.Visible;
                else
                {
                    animation.Completed += (a,c) =>
                    {
                        element.Visibility = Visibility.Collapsed;
                    };
                }
                animation.Duration = TimeSpan.FromSeconds(duration);
                element.BeginAnimation(UIElement.OpacityProperty, animation);
            }
        }
    }
}
