/*
 * A launcher window offers Word, Excel and Outlook images that start the matching Office program,
 * and a close image that ends the process. The grid starts transparent and fades in once, after
 * the first render. Hovering an image animates its drop-shadow colour, and pressing it turns the
 * shadow gray. A press and release count as a click only when both land on the same element, which
 * the shared lastDown field tracks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using SyveTo.Common.UI;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using SyveTo.Common.UI.Panes;
using SyveTo.Common.UI.Panes.UI;

namespace SyveToOfficeStartup
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Holds the element that last received a mouse press, and the mouse-up handlers compare
        /// against it. Border_MouseDown resets it to null.
        /// </summary>
        object lastDown = null;
        /// <summary>
        /// Guards the fade so that later ContentRendered events do not run it again.
        /// </summary>
        bool ran = false;
        public MainWindow()
        {
            InitializeComponent();
            gdMain.Opacity = 0;
            this.ContentRendered += new EventHandler(MainWindow_ContentRendered);
        }

        void MainWindow_ContentRendered(object sender, EventArgs e)
        {

            if (!ran) gdMain.Fade(true, 0);

            ran = true;
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {

            var effect = sender.As<Image>().BitmapEffect.As<DropShadowBitmapEffect>();
            ColorAnimation animation = new ColorAnimation();
            animation.To = Colors.Black;
            // 500.0 / 1000.0 gives a 0.5 second fade of the shadow to black.
            animation.Duration = TimeSpan.FromSeconds(500.0 / 1000.0);
            effect.BeginAnimation(DropShadowBitmapEffect.ColorProperty, animation);
        
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {

            var effect = sender.As<Image>().BitmapEffect.As<DropShadowBitmapEffect>();
            ColorAnimation animation = new ColorAnimation();
            animation.To = Colors.Transparent;
            animation.Duration = TimeSpan.FromSeconds(500.0 / 1000.0);
            effect.BeginAnimation(DropShadowBitmapEffect.ColorProperty, animation);

        }



        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == lastDown)
            {
                var effect = sender.As<Image>().BitmapEffect.As<DropShadowBitmapEffect>();
                // Puts back the black shadow that replaced the gray one from the press, since the
                // pointer is still over the image.
                effect.Color = Colors.Black;

                var cmd = "" ;
                
                if (sender == imgWord) cmd = "winword";
                if (sender == imgExcel) cmd = "excel";
                if (sender == imgOutlook) cmd = "outlook";

                try
                {
                    // Process.Start with a bare name such as "excel" goes through the shell, which
                    // finds the program through its registration. If that fails, the message below
                    // is shown in Arabic or English, depending on LangueFlag.
                    Process.Start(cmd);
                }catch
                {
                    MessageBox.Show(LangueFlag.Instance.IsArabic ? "الرجاء التأكد ان الأوفيس مثبت علي الجهاز" : "please ensure that office is installed on this machine") ;
                }

            }
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {

            lastDown = sender;
            var effect = sender.As<Image>().BitmapEffect.As<DropShadowBitmapEffect>();
            effect.Color = Colors.Gray;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing lastDown here means a press on the border cannot pair with a later release
            // over an image. Holding the left button drags the window.
            lastDown = null;
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// Loads "Layout/Login/{name}.png" through the LImage markup extension. The close image
        /// uses "x" at rest, "x2" on hover and "x3" while pressed.
        /// </summary>
        void SetImage(object sender, string name)
        {
            sender.As<Image>().Source = 
                (new LImage { URI = string.Format("Layout/Login/{0}.png", name) })
                .ProvideValue(null).As<ImageSource>();
        }

        private void cls_MouseLeave(object sender, MouseEventArgs e)
        {
            SetImage(sender, "x");
        }

        private void cls_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImage(sender, "x2");
        }

        private void cls_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lastDown = sender;
            SetImage(sender, "x3");
        }

        private void cls_MouseUp(object sender, MouseButtonEventArgs e)
        {
            SetImage(sender, "x2");
            if (sender == lastDown)
            {
                try
                {
                    // Kill ends the process at once, without the normal application shutdown. Any
                    // exception it throws is ignored.
                    Process.GetCurrentProcess().Kill();
                }
                catch
                { }
            }
        }
    }
}
