/*
 * A WPF user control that shows one Segment as a button whose caption follows the Text dependency
 * property. Setting Text runs HandleTextChanged, which copies the new string into the button's
 * Content. The constructor hooks MouseEnter and MouseLeave so that they raise BeginHilight and
 * EndHilight, which lets a listener call Hilight to change the button border while the pointer is
 * over the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ChaKi.Core.Model;

namespace ChaKi.Gui.AnnotationView
{
    /// <summary>
    /// Interaction logic for SegmentBox.xaml
    /// </summary>
    public partial class SegmentBox : UserControl 
    {
        public Segment Source { get; set; }

        #region publice method

        public void Hilight(bool on)
        {
            // A white border marks the highlighted state, and dark gray is the normal border.
            button.BorderBrush = on ? Brushes.White : Brushes.DarkGray;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(SegmentBox),
                                        new PropertyMetadata(string.Empty, HandleTextChanged));

        private static void HandleTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a string value is copied, so setting Text to null leaves the button caption as
            // it was.
            if (d is SegmentBox l && e.NewValue is string s)
            {
                l.button.Content = s;
            }
        }

        #endregion

        #region event handlers   

        public event EventHandler<MouseEventArgs> BeginHilight;

        public event EventHandler<MouseEventArgs> EndHilight;

        #endregion

        #region ctor

        public SegmentBox()
        {
            InitializeComponent();
            // Both handlers pass the original mouse event args on, with this control as the
            // sender.
            MouseEnter += SegmentBox_MouseEnter;
            MouseLeave += SegmentBox_MouseLeave;
        }

        private void SegmentBox_MouseLeave(object sender, MouseEventArgs e)
        {
            EndHilight?.Invoke(this, e);
        }

        private void SegmentBox_MouseEnter(object sender, MouseEventArgs e)
        {
            BeginHilight?.Invoke(this, e);
        }

        #endregion
    }
}
