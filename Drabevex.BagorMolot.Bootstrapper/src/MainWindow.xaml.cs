/*
 * Main window that shows an idle overlay and scales its content to the window size. The overlay
 * starts visible. When a DataContext is first assigned, a ten-minute IdleTracker is wired to the
 * window's key and mouse events. It hides the overlay on activity and shows it again after
 * inactivity. Closing the window unhooks and disposes the tracker.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Drabevex.BagorMolot.Bootstrapper
{
    public partial class MainWindow : Window
    {
        private IdleTracker idleTracker;

        public MainWindow()
        {
            InitializeComponent();

            SizeChanged += Window_SizeChanged;
            DataContextChanged += OnDataContextChanged;

            IdleView.Visibility = Visibility.Visible;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Unsubscribing first means the tracker is created only once, even if DataContext is
            // replaced later.
            DataContextChanged -= OnDataContextChanged;
            idleTracker = new IdleTracker(this, TimeSpan.FromMinutes(10));
            idleTracker.OnActive += OnActive;
            idleTracker.OnIdle += OnIdle;
            KeyDown += idleTracker.OnKeyDown;
            MouseMove += idleTracker.OnMouseMove;
        }

        private void OnIdle()
        {
            IdleView.Visibility = Visibility.Visible;
        }

        private void OnActive()
        {
            IdleView.Visibility = Visibility.Hidden;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The scale is the mean of the width and height ratios to 1920x1080 and is applied to
            // both axes, so the aspect ratio is kept; for example, 1920x1200 gives (1 + 1.111) / 2
            // ≈ 1.056.
            double heightScale = e.NewSize.Height / 1080;
            double scale = (e.NewSize.Width / 1920 + heightScale) / 2;

            MainGrid.LayoutTransform = new ScaleTransform(scale, scale);
        }

        protected override void OnClosed(EventArgs e)
        {
            // idleTracker is set only after DataContext has been assigned, which a failed start-up
            // never reaches.
            if (idleTracker != null)
            {
                idleTracker.OnActive -= OnActive;
                idleTracker.OnIdle -= OnIdle;
                KeyDown -= idleTracker.OnKeyDown;
                MouseMove -= idleTracker.OnMouseMove;
            }
            SizeChanged -= Window_SizeChanged;
            idleTracker?.Dispose();
            base.OnClosed(e);
        }
    }
}
