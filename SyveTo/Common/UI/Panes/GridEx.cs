/*
 * Fades the Background colour of a Border in response to the mouse. When EnableMouseAnimation
 * becomes true, the change callback attaches four mouse handlers to the panel. Entering and
 * button-up fade to HoverBrush, button-down to DownBrush, and leaving to NormalBrush. Each handler
 * passes a brush selector to StartAnimation, which takes that brush's colour and hands it to
 * AnimateBackground. AnimateBackground replaces Background with a new SolidColorBrush and animates
 * its Color over AnimationDuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyveTo.Common.UI.Panes
{
    public class GridEx : Border
    {

        /// <summary>
        /// Length of each colour fade. It defaults to 0.1 seconds, and it is read when each fade
        /// starts, so a change affects only later fades.
        /// </summary>
        public TimeSpan AnimationDuration
        {
            get { return (TimeSpan)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }



        public bool EnableMouseAnimation
        {
            get { return (bool)GetValue(EnableMouseAnimationProperty); }
            set { SetValue(EnableMouseAnimationProperty, value); }
        }

        /// <summary>
        /// Runs only when the value changes, also when markup, a style or a binding sets it without
        /// the setter above, so the handlers are attached once and detached by one switch-off.
        /// </summary>
        static void OnEnableMouseAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as GridEx;
            var value = (bool)e.NewValue;
            try
            {
                if (value)
                {
                    element.MouseDown += element.Element_MouseDown;
                    element.MouseUp += element.Element_MouseUp;
                    element.MouseEnter += element.Element_MouseEnter;
                    element.MouseLeave += element.Element_MouseLeave;
                }
                else
                {
                    element.MouseDown -= element.Element_MouseDown;
                    element.MouseUp -= element.Element_MouseUp;
                    element.MouseEnter -= element.Element_MouseEnter;
                    element.MouseLeave -= element.Element_MouseLeave;
                }
            }
            catch
            {
            }
        }

        void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the panel fades back to NormalBrush, which defaults to black.
            StartAnimation(sender.As<GridEx>(), x => x.NormalBrush);

        }

        private void StartAnimation(GridEx sender, Func<GridEx, Brush> getColor)
        {
            // The handlers are attached to the panel itself, so sender is the same GridEx whose
            // settings are read here.
            TimeSpan duration = sender.AnimationDuration;
            // Only the Color of the brush is used; the configured brush is never assigned to
            // Background. A brush that is not a solid colour has no colour to fade to.
            var brush = getColor(sender).As<SolidColorBrush>();
            if (brush == null) return;
            Color brushToAnimate = brush.Color;

            AnimateBackground(brushToAnimate, duration, sender);
        }

        private void AnimateBackground(Color c, TimeSpan duration, GridEx element)
        {
            ColorAnimation ani = new ColorAnimation();
            ani.To = c;
            ani.Duration = new Duration(duration);
            // Apply the animation to the Color of a brush of the panel's own, which starts from the
            // colour shown now; an unset, frozen or shared Background is never animated itself.
            element.Background = new SolidColorBrush((element.Background as SolidColorBrush)?.Color ?? Colors.Transparent);
            // Reading Color from a brush that is still animating returns the current animated
            // value. So an interrupted fade starts its replacement brush from the colour shown at
            // that moment, and the old animation is left on a brush no longer displayed.
            element.Background.BeginAnimation(SolidColorBrush.ColorProperty, ani);

        }

        void Element_MouseEnter(object sender, MouseEventArgs e)
        {
            StartAnimation(sender.As<GridEx>(), x => x.HoverBrush);
        }

        /// <summary>
        /// Releasing the button returns to HoverBrush rather than NormalBrush, since the pointer is
        /// still over the panel.
        /// </summary>
        void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartAnimation(sender.As<GridEx>(), x => x.HoverBrush);
        }

        /// <summary>
        /// Pressing any mouse button fades to DownBrush, which defaults to dark red.
        /// </summary>
        void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StartAnimation(sender.As<GridEx>(), x => x.DownBrush);
        }



        /// <summary>
        /// Colour the panel fades to on mouse enter and button release. The default is red, and
        /// only a SolidColorBrush produces a fade.
        /// </summary>
        public Brush HoverBrush
        {
            get { return (Brush)GetValue(HoverBrushProperty); }
            set { SetValue(HoverBrushProperty, value); }
        }


        public Brush DownBrush
        {
            get { return (Brush)GetValue(DownBrushProperty); }
            set { SetValue(DownBrushProperty, value); }
        }


        public Brush NormalBrush
        {
            get { return (Brush)GetValue(NormalBrushProperty); }
            set { SetValue(NormalBrushProperty, value); }
        }
        /// <summary>
        /// These are registered as attached properties with defaults in their metadata. Only
        /// EnableMouseAnimation has a change callback. The brushes and duration are read at each
        /// mouse event, so new values take effect on the next fade without re-attaching handlers.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
           DependencyProperty.RegisterAttached("AnimationDuration", typeof(TimeSpan), typeof(GridEx), new FrameworkPropertyMetadata(TimeSpan.FromSeconds(.1)));
        public static readonly DependencyProperty EnableMouseAnimationProperty =
            DependencyProperty.RegisterAttached("EnableMouseAnimation", typeof(bool), typeof(GridEx), new FrameworkPropertyMetadata(false, OnEnableMouseAnimationChanged));
        public static readonly DependencyProperty HoverBrushProperty =
            DependencyProperty.RegisterAttached("HoverBrush", typeof(Brush), typeof(GridEx), new FrameworkPropertyMetadata(Brushes.Red));
        public static readonly DependencyProperty DownBrushProperty =
            DependencyProperty.RegisterAttached("DownBrush", typeof(Brush), typeof(GridEx), new FrameworkPropertyMetadata(Brushes.DarkRed));
        public static readonly DependencyProperty NormalBrushProperty =
            DependencyProperty.RegisterAttached("NormalBrush", typeof(Brush), typeof(GridEx), new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Static setter for attached use from code. An element of null is rejected with
        /// ArgumentNullException before any value is stored.
        /// </summary>
        public static void SetNormalBrush(UIElement element, Brush value)
        {
            if (element == null) throw new ArgumentNullException("element");

            element.SetValue(NormalBrushProperty, value);
        }
    }
}
