/*
 * Builds an about pane whose contact ring is created in code. A click on the programmer area calls
 * ShowIt, which, once a fixed cutoff time has passed, fades in a name border and three round icons
 * that rise and spin into a ring. A second call fades them out again. A left click on each icon
 * runs one of ShowFB, ShowEmail or ShowMobile; each opens an external program and then calls
 * ShowIt(false) to hide the ring. lastGrid is the only state linking these calls: non-null means a
 * ring is up. NotepadHelper shows contact text in a new Notepad window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// Interaction logic for AboutApp.xaml
    /// </summary>
    public partial class AboutApp : UserControl
    {
        public AboutApp()
        {
            InitializeComponent();
        }
        static AboutApp instance;
        /// <summary>
        /// Created on first access and reused afterward, so every caller shares one pane.
        /// </summary>
        public static AboutApp Instance { get { return instance == null ? (instance = new AboutApp()) : instance; } }
 
            private void lblEmail_MouseUp(object sender, MouseButtonEventArgs e)
            {
                try
                {
                    // Starts whatever the label text names through the shell; any failure is
                    // swallowed, so a bad click does nothing.
                    System.Diagnostics.Process.Start(sender.As<TextBlock>().Text);
                }
            catch { }
            }


        private void lblWebSite_MouseUp(object sender, MouseButtonEventArgs e)
            {
                // Prefixes the scheme so the bare address in the label opens in the default
                // browser.
                System.Diagnostics.Process.Start("http://" + sender.As<TextBlock>().Text);
            }



        /// <summary>
        /// False until the current time passes a fixed cutoff; before then ShowIt does nothing and
        /// Grid_MouseEnter sets no hand cursor.
        /// </summary>
        bool ValidateShow { get { return DateTime.Now >= new DateTime(2017, 2, 15); } }


        /// <summary>
        /// The ring currently on screen, or null when none is shown; ShowIt uses it to choose
        /// between hiding and building.
        /// </summary>
        Grid lastGrid = null;
        /// <summary>
        /// Toggles the ring. With a ring up, it fades the ring and the name border to zero and
        /// returns, whatever show is. With no ring up, show true builds a new ring and show false
        /// does nothing.
        /// </summary>
        void ShowIt(bool show = true)
        {
            if (!ValidateShow)
            {
                return;
            }
            if (lastGrid != null)
            {
                DoubleAnimation removeAnimation = new DoubleAnimation();
                removeAnimation.To = 0;
                removeAnimation.BeginTime = TimeSpan.FromSeconds(0);
                removeAnimation.Duration = TimeSpan.FromSeconds(.5);
                lastGrid.BeginAnimation(Grid.OpacityProperty, removeAnimation);
                // Cleared at once so the next call builds a new ring even while this fade is still
                // running; the faded grid stays in gdViewSC until the next build clears it.
                lastGrid = null;

                DoubleAnimation showAnimation = new DoubleAnimation();
                showAnimation.To = 0;
                showAnimation.BeginTime = TimeSpan.FromSeconds(0);
                showAnimation.Duration = TimeSpan.FromSeconds(.5);
                gdNameBorder.BeginAnimation(Border.OpacityProperty, showAnimation);
                return;
            }
            else
            {
                if (show)
                {
                    DoubleAnimation showAnimation = new DoubleAnimation();
                    showAnimation.To = .7;
                    showAnimation.BeginTime = TimeSpan.FromSeconds(0);
                    showAnimation.Duration = TimeSpan.FromSeconds(.5);
                    gdNameBorder.BeginAnimation(Border.OpacityProperty, showAnimation);
                }
                if (!show)
                    return;
            }
            // A fresh scope on each build keeps the p0..p2 names registered below from clashing
            // with names from an earlier ring; the storyboards resolve their targets through it.
            NameScope scope = new NameScope();
            NameScope.SetNameScope(this, scope);

            int count = 3;
            Grid gridForAnim = lastGrid = new Grid();
            gridForAnim.VerticalAlignment = VerticalAlignment.Bottom;
            // Only one ring grid lives in the view at a time.
            gdViewSC.Children.Clear();
            gdViewSC.Children.Add(gridForAnim);
            gridForAnim.Width = 110;
            gridForAnim.Height = 110;

            TimeSpan animDuration = TimeSpan.FromSeconds(1.8);
            TimeSpan animDuration1 = TimeSpan.FromSeconds(0);
            TimeSpan animDuration2 = TimeSpan.FromSeconds(0.1);
            TimeSpan animDuration3 = TimeSpan.FromSeconds(0.2);
            TimeSpan animDuration4 = TimeSpan.FromSeconds(0.3);
            TimeSpan animDuration5 = TimeSpan.FromSeconds(0.4);
            // Start offsets for each icon's storyboard; with count 3 only the first three (0, 0.1
            // and 0.2 s) are used, which staggers the icons.
            TimeSpan[] durations = new TimeSpan[] { animDuration1, animDuration2, animDuration3, animDuration4, animDuration5 };

            double[] anglesMax = new double[] { 0, 90, 270 };
            int[] translateYs = new int[] { 90, 270, 360 };
            double divider = 3;

            // Three back-to-back rotation segments start at 0, about 0.25 and about 0.35 s. With
            // durationPerAnim they run about 0.25, 0.1 and 0.25 s, so each icon's spin ends near
            // 0.6 s after its storyboard starts.
            TimeSpan[] animsDuration = new TimeSpan[] { TimeSpan.FromSeconds(0 / (divider)), TimeSpan.FromSeconds(.751 / (divider)), TimeSpan.FromSeconds(1.052 / (divider)) };
            TimeSpan[] durationPerAnim = new TimeSpan[] { TimeSpan.FromSeconds(.75 / (divider)), TimeSpan.FromSeconds(.3 / (divider)), TimeSpan.FromSeconds(.75 / (divider)) };

            double translateX = 0;
            int translateY = 0;
            // Each icon's grid rises by this much, and the border then rotates about its centre,
            // so the icons end up on a circle of radius 55 inside the 110-pixel ring.
            int translateY2 = -55;
            double renderTransformOriginX = .5;
            double renderTransformOriginY = .5;

            DoubleAnimation animGridOpacity = new DoubleAnimation();
            animGridOpacity.From = 0;
            animGridOpacity.To = .7;
            animGridOpacity.BeginTime = TimeSpan.FromSeconds(0);
            animGridOpacity.Duration = TimeSpan.FromSeconds(0.5);
            gridForAnim.BeginAnimation(Grid.OpacityProperty, animGridOpacity);

            string[] imgNames = new string[] { "Layout/login/f.png", "Layout/login/close-envelope.png", "Layout/login/smartphone-ringing.png" };
            Action[] acts = new Action[] 
                {
                    () => ShowFB(),
                    () => ShowEmail(),
                    () => ShowMobile(),
                };
            string[] tooltips = new string[] { "fb.com/example.developer", "developer@contact.example", "059-0000000" };
            int[] iconsSize = new int[] { 40, 32, 40 };


            var normalBrush = new ToGreen() { Color = new SolidColorBrush(Color.FromRgb(23, 116, 230)) }.ProvideValue(null) as SolidColorBrush;
            // The pressed and hover brushes are variants of the normal colour made by ChangeHSV.
            var pressedBrush = new SolidColorBrush(normalBrush.Color.ChangeHSV(0, 200, 0));
            var mouseOverBrush = new SolidColorBrush(normalBrush.Color.ChangeHSV(0, 150, 0));

            for (int i = 0; i < count; i++)
            {
                Border border = new Border();

                border.ToolTip = tooltips[i];
                // Only the ellipse takes mouse input; the image drawn over it is not hit-testable,
                // so clicks on the picture still reach the ellipse.
                Ellipse biggerIcon = new Ellipse() { Width = 40, Height = 40, Fill = normalBrush };

                Grid grid = new Grid();

                #region events
                biggerIcon.MouseEnter += (ss, ee) => biggerIcon.Fill = mouseOverBrush;
                biggerIcon.MouseLeave += (ss, ee) => biggerIcon.Fill = normalBrush;
                biggerIcon.MouseDown += (ss, ee) => biggerIcon.Fill = pressedBrush;

                // Copied because the for variable is shared by all iterations; capturing i
                // directly would make every icon read acts[3] once the loop ends.
                int index = i;
                // On release it restores the hover brush and runs the icon's action only for the
                // left button; any exception from the action is swallowed.
                biggerIcon.MouseUp += (ss, ee) =>
                    {
                        biggerIcon.Fill = mouseOverBrush;
                        if (ee.ChangedButton == MouseButton.Left)
                            try
                            {
                                acts[index].Invoke();
                            }
                            catch
                            {

                            }
                    };
                #endregion

                grid.Children.Add(biggerIcon);

                Image image = new Image();
                image.IsHitTestVisible = false;
                image.Source = new LImage() { URI = imgNames[i] }.ProvideValue(null).As<ImageSource>();
                image.Width = image.Height = iconsSize[i];
                grid.Children.Add(image);

                string name = string.Format("e{0}", i);
                grid.Name = name;

                border.Child = grid;

                string borderName = string.Format("p{0}", i);
                // Registering the border in the scope lets the storyboard's target name p0, p1 or
                // p2 resolve when Begin is called with this control.
                scope[borderName] = border;
                border.Name = this.Name;

                Storyboard.SetTargetName(border, borderName);

                gridForAnim.Children.Add(border);

                // Rotation sits on the border and translation on its inner grid, so each icon is
                // first lifted by its grid and then swung around the border's centre.
                border.RenderTransform = new RotateTransform();
                border.RenderTransformOrigin = new Point(renderTransformOriginX, renderTransformOriginY);


                TranslateTransform transform = new TranslateTransform(translateX, translateY);
                grid.RenderTransform = transform;

                Storyboard animLayoutShow = new Storyboard();
                animLayoutShow.BeginTime = durations[i];
                animLayoutShow.Duration = animDuration;

                DoubleAnimation anim1 = new DoubleAnimation();
                anim1.From = 0;
                anim1.To = translateY2;
                anim1.BeginTime = TimeSpan.FromSeconds(0);
                anim1.Duration = TimeSpan.FromSeconds(0.5);
                // The rise is started directly on the transform, outside the storyboard, so every
                // icon rises at once without the stagger.
                transform.BeginAnimation(TranslateTransform.YProperty, anim1);
                for (int j = 0; j < 3; j++)
                {
                    DoubleAnimation anim = new DoubleAnimation();
                    anim.SetValue(Storyboard.TargetNameProperty, borderName);
                    // For icon i the final angle is 360/3·i, giving 0, 120 and 240 degrees.
                    // Segment j runs from from/3·j to from/3·(j+1), so icon 1 turns 0–40, then
                    // 40–80, then 80–120.
                    anim.SetValue(Storyboard.TargetPropertyProperty, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)")); double from = 360d / count * i;

                    anim.From = from / 3 * j;
                    anim.To = from / 3 * (j + 1);
                    anim.BeginTime = animsDuration[j];
                    anim.Duration = durationPerAnim[j];
                    animLayoutShow.Children.Add(anim);
                }

                try
                {
                    // Compose hands off from any running rotation, and true makes the storyboard
                    // controllable; if it fails to start, the error is ignored and the other icons
                    // still animate.
                    animLayoutShow.Begin(this, HandoffBehavior.Compose, true);
                }
                catch
                {

                }
            }
        }       
            void ShowMobile()
            {
            try
            {
                // The number is copied before Notepad opens, so it is on the clipboard even if
                // Notepad fails.
                Clipboard.SetText("0590000000");
                NotepadHelper.ShowMessage(@"
My Mobile Number  : 0590000000
My FB Account     : https://www.fb.com/example.developer
My Email          : developer@contact.example", "My Contact Info");
            }
            catch 
            { 

            }
            // Hides the ring after the action. When called from ShowEmail the ring is already
            // gone, so ShowEmail's own ShowIt(false) returns at once.
            ShowIt(false);
        }
        void ShowEmail()
        {
            try
            {
                System.Diagnostics.Process.Start("mailto:developer@contact.example");
            }
            catch 
            {
                // Falls back to showing the contact text when no mail handler can be started.
                ShowMobile();
            }
            ShowIt(false);
        }
        void ShowFB()
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.fb.com/example.developer");
            }
            catch 
            { 

            }
            ShowIt(false);
        }




        private void removeView(object sender, MouseButtonEventArgs e)
        {
            ShowIt(false);
        }

        private void gdGotoProgrammer(object sender, MouseButtonEventArgs e)
        {
            // A left click toggles the ring, and the event is marked handled so it stops bubbling
            // to handlers further up.
            if (e.ChangedButton == MouseButton.Left)
                ShowIt();
            e.Handled = true;
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Shows a hand cursor only once the ring can actually appear.
                if (ValidateShow)
                    sender.As<Grid>().Cursor = Cursors.Hand;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows text in a newly started Notepad window through Win32 calls.
        /// </summary>
        public static class NotepadHelper
        {
            [DllImport("user32.dll")]
            static extern int SetWindowText(IntPtr hWnd, string text);
            [DllImport("user32.dll")]
            static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
            [DllImport("User32.dll")]
            static extern Int32 SendMessage(IntPtr hWnd, int uMsg, int wParam, string lParam);
            public static void ShowMessage(string message = null, string title = null)
            {
                using Process notepadProcess = Process.Start(new ProcessStartInfo("notepad.exe"));
                if (notepadProcess != null)
                {
                    // Waits until Notepad can take input so its main window handle exists before
                    // it is retitled and filled.
                    notepadProcess.WaitForInputIdle();
                    if (!string.IsNullOrEmpty(title))
                        SetWindowText(notepadProcess.MainWindowHandle, title);
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Finds the first child of class Edit, the text area, and sends the
                        // message to it so the text appears as the document body.
                        IntPtr child = FindWindowEx(notepadProcess.MainWindowHandle, new IntPtr(0), "Edit", null);
                        SendMessage(child, 0x000C, 0, message);
                    }
                }
            }
        }
    }
}
