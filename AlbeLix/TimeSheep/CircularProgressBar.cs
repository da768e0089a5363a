/*
 * Draws a dashed ring and turns it once about its centre every 1.2 seconds, for as long as the
 * control is visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace TimeSheep
{
    /// <summary>
    /// A dashed ring that spins while the control is visible.
    /// </summary>
    public class CircularProgressBar : UserControl
    {
        public CircularProgressBar()
        {
            RotateTransform rotation = new RotateTransform();
            Content = new Ellipse
            {
                Stroke = Brushes.SteelBlue,
                StrokeThickness = 4,
                StrokeDashArray = new DoubleCollection { 3, 2 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation
            };
            DoubleAnimation spin = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1.2)) { RepeatBehavior = RepeatBehavior.Forever };
            // Passing null removes the animation while the control is hidden, so it does not run
            // unseen; on becoming visible again the spin restarts from 0.
            IsVisibleChanged += (sender, e) => rotation.BeginAnimation(RotateTransform.AngleProperty, IsVisible ? spin : null);
        }
    }
}
