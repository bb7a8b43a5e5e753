using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using SyveTo.Common.UI;
using System.Windows.Media.Animation;


namespace SyveTo.Common.UI.Panes
{
   public static class ButtonBrushes    
    {
        /// <summary>
        /// Fade length for every transition of this element. The default is 0.1 seconds.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.RegisterAttached("AnimationDuration", typeof(TimeSpan), typeof(ButtonBrushes), new FrameworkPropertyMetadata(TimeSpan.FromSeconds(0.1)));

        public static TimeSpan GetAnimationDuration(UIElement element) {
            if (element == null) throw new ArgumentNullException("element");
            return (TimeSpan)element.GetValue(AnimationDurationProperty);
        }

        public static void SetAnimationDuration(UIElement element, TimeSpan value) {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(AnimationDurationProperty, value);
        }
         /// <summary>
         /// The effect is off unless switched on per element.
         /// </summary>
         public static readonly DependencyProperty EnableMouseAnimationProperty =
            DependencyProperty.RegisterAttached("EnableMouseAnimation", typeof(bool), typeof(ButtonBrushes), new FrameworkPropertyMetadata(false, OnEnableMouseAnimationChanged));
        public static bool GetEnableMouseAnimation(UIElement element) {
            if (element == null) throw new ArgumentNullException("element");
            return (bool)element.GetValue(EnableMouseAnimationProperty);
        }
        public static void SetEnableMouseAnimation(UIElement element, bool value) {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(EnableMouseAnimationProperty, value);
        }
        /// <summary>
        /// When the value turns true, the four mouse handlers are attached to the element; when it
        /// turns false, they are detached. It runs only on a change, also one made by markup, a
        /// style or a binding without SetEnableMouseAnimation. The handlers are static, so no
        /// per-element state is kept here.
        /// </summary>
        static void OnEnableMouseAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var element = d as UIElement;
            var value = (bool)e.NewValue;
            try
            {
                if (value)
                {
                    element.MouseDown += Element_MouseDown;
                    element.MouseUp += Element_MouseUp;
                    element.MouseEnter += Element_MouseEnter;
                    element.MouseLeave += Element_MouseLeave;
                }
                else
                {
                    element.MouseDown -= Element_MouseDown;
                    element.MouseUp -= Element_MouseUp;
                    element.MouseEnter -= Element_MouseEnter;
                    element.MouseLeave -= Element_MouseLeave;

                }

            }
            catch (Exception)
            {
            }          
        }

        static void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the button always fades back to NormalBrush, even if the mouse button is
            // still held down.
            StartAnimation(sender, x => GetNormalBrush(Exts.As<UIElement>(x)));
        }

        /// <summary>
        /// The getter is called with the sender, so each button reads its own attached colours at
        /// event time. Colours changed after the handlers were attached take effect on the next
        /// event.
        /// </summary>
        private static void StartAnimation(object sender, Func<object, Brush> getColor)
        {
            TimeSpan duration = GetAnimationDuration(sender as UIElement);
            // Only the Color of the chosen brush is used. The brush itself is never assigned to
            // Background, so one brush can serve many buttons. A brush that is not a solid colour
            // has no colour to fade to, and an element that is not a Control has no Background.
            var brush = Exts.As<SolidColorBrush>(getColor(sender));
            if (brush == null || !(sender is System.Windows.Controls.Control)) return;
            Color c = brush.Color;
            AnimateBackground(c, duration, sender as System.Windows.Controls.Control);

        }
        private static void AnimateBackground(Color c, TimeSpan duration, System.Windows.Controls.Control element)
        {
            ColorAnimation a = new ColorAnimation();
            a.To = c;
            a.Duration = new Duration(duration);
            // The animation runs on a brush of the element's own that starts from the colour shown
            // now, so a fade cut short by the next mouse event carries on from the colour it had
            // reached, and an unset, frozen or shared Background is never animated itself.
            element.Background = new SolidColorBrush((element.Background as SolidColorBrush)?.Color ?? Colors.Transparent);
            element.Background.BeginAnimation(SolidColorBrush.ColorProperty, a);
        }

        static void Element_MouseEnter(object sender, MouseEventArgs e)
        {
            StartAnimation(sender, x => GetHoverBrush(Exts.As<UIElement>(x)));
        }

        /// <summary>
        /// The pointer is still over the button when the mouse button is released, so the fade goes
        /// back to the hover colour rather than the normal one.
        /// </summary>
        static void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartAnimation(sender, x => GetHoverBrush(Exts.As<UIElement>(x)));
        }

        static void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StartAnimation(sender, x => GetDownBrush(Exts.As<UIElement>(x)));

        }

        #region HoverBrush
        /// <summary>
        /// Used while the pointer is over the button and after a release. The default is Red.
        /// </summary>
        public static readonly DependencyProperty HoverBrushProperty =
                DependencyProperty.RegisterAttached("HoverBrush", typeof(Brush), typeof(ButtonBrushes), new FrameworkPropertyMetadata(Brushes.Red));
        public static Brush GetHoverBrush(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (Brush)element.GetValue(HoverBrushProperty);
        }

        public static void SetHoverBrush(UIElement element, Brush value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(HoverBrushProperty, value);
        }

        #endregion

        #region DownBrush
        /// <summary>
        /// Used while a mouse button is pressed on the button. The default is DarkRed.
        /// </summary>
        public static readonly DependencyProperty DownBrushProperty =
               DependencyProperty.RegisterAttached("DownBrush", typeof(Brush), typeof(ButtonBrushes), new FrameworkPropertyMetadata(Brushes.DarkRed));
        public static Brush GetDownBrush(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (Brush)element.GetValue(DownBrushProperty);
        }

        public static void SetDownBrush(UIElement element, Brush value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(DownBrushProperty, value);
        }
        #endregion
        #region NormalBrush
        /// <summary>
        /// The colour faded to when the pointer leaves. The default is Black.
        /// </summary>
        public static readonly DependencyProperty NormalBrushProperty =
                DependencyProperty.RegisterAttached("NormalBrush", typeof(Brush), typeof(ButtonBrushes), new FrameworkPropertyMetadata(Brushes.Black));
        public static Brush GetNormalBrush(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            return (Brush)element.GetValue(NormalBrushProperty);
        }

        public static void SetNormalBrush(UIElement element, Brush value)
        {
            if (element == null) throw new ArgumentNullException("element");
            element.SetValue(NormalBrushProperty, value);
        }
        #endregion

 
    }
}
