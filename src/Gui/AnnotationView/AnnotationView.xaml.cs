/*
 * Shows a slice of text as one TextBlock per character, with a canvas above it holding boxes for
 * annotation segments and shapes for the links between them, all taken from an
 * AnnotationViewModel. Initialize builds the character row. Load runs on Loaded and on each
 * checkbox click: it measures the laid-out characters into PosList, stacks one row of segment
 * boxes per tag group, colours boxes by group, then places links between boxes found by segment
 * id. Load reads ActualWidth, so the characters must already be laid out. Hovering a box or link
 * pushes that annotation's tag, range and attributes into the view model, and a hovered box also
 * shows the rect highlight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

using ChaKi.Core.Model;
using Prism.Mvvm;


namespace ChaKi.Gui.AnnotationView
{
    /// <summary>
    /// AnnotationView.xaml の相互作用ロジック
    /// </summary>
    public partial class AnnotationView : UserControl
    {
        /// <summary>
        /// When true, UpdateWordSpacing sets the outer margins of each word's first and last
        /// characters to 8 instead of 2; the value comes from checkbox1.
        /// </summary>
        public bool WordSpacing;

        /// <summary>
        /// Indexed by the order in which Load first meets each group, modulo the eight entries, so
        /// the ninth group reuses the first brush.
        /// </summary>
        static System.Windows.Media.Brush[] Colors = new System.Windows.Media.Brush[]
        {
            new SolidColorBrush(Color.FromRgb(0,0,128)),
            new SolidColorBrush(Color.FromRgb(0,128,0)),
            new SolidColorBrush(Color.FromRgb(0,128,128)),
            new SolidColorBrush(Color.FromRgb(128,0,0)),
            new SolidColorBrush(Color.FromRgb(128,0,128)),
            new SolidColorBrush(Color.FromRgb(128,128,0)),
            new SolidColorBrush(Color.FromRgb(128,128,128)),
            new SolidColorBrush(Color.FromRgb(0,0,0))
        };
        
        internal AnnotationViewModel ViewModel;

        /// <summary>
        /// Holds the character boxes in text order, so index i is document character
        /// ViewModel.StartChar + i.
        /// </summary>
        List<TextBlock> m_CharBoxes;

        /// <summary>
        /// Holds one (left, right) pair per character plus a final pair, so a segment that ends at
        /// the end of the text still has an end position.
        /// </summary>
        List<Tuple<double, double>> PosList;
        List<Group> m_Groups;

        /// <summary>
        /// Lets Ann_EndHilight ignore leave events from any element other than the box that last
        /// showed the highlight.
        /// </summary>
        SegmentBox m_LastHilightSegmentBox = null;

        public AnnotationView()
        {
            InitializeComponent();
            WordSpacing = false;

            // In the designer no view model is created, so Load returns at once and DataContext
            // stays unset.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The parameterless view model loads its default corpus and range itself, so the
                // row built next already has text.
                ViewModel = new AnnotationViewModel();
                // A failure while building the row is shown in a message box, and DataContext is
                // still set afterwards.
                try
                {
                    Initialize(ViewModel);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.ToString());
                }
                this.DataContext = ViewModel;
            }
        }

        /// <summary>
        /// Replaces the view model and rebuilds only the character row; annotations are drawn later
        /// by Load.
        /// </summary>
        internal void Initialize(AnnotationViewModel vm)
        {
            this.ViewModel = vm;

            textrow.Children.Clear();

            m_CharBoxes = new List<TextBlock>();
            string text = vm.Text;
            // Every character starts with margins of 2 on each side; UpdateWordSpacing later
            // changes the margins at word edges.
            for (int i = 0; i < text.Length; ++i)
            {
                char ch = text[i];
                TextBlock tb = new TextBlock();
                tb.FontSize = 16;
                tb.Margin = new Thickness(2, 0, 2, 0);
                tb.Foreground = System.Windows.Media.Brushes.Black;
                tb.Text = ch.ToString();
                textrow.Children.Add(tb);
                m_CharBoxes.Add(tb);
            }

            // Forces a layout pass so the new TextBlocks have measured widths before Load reads
            // them.
            this.UpdateLayout();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Load();
        }

        public void Load()
        {
            if (this.ViewModel == null) return;
            try
            {
                // Runs before measuring because the positions below add up the margins it changes.
                UpdateWordSpacing();

                annotationscanvas.Children.Clear();

                List<Group> groups = new List<Group>();

                PosList = new List<Tuple<double,double> >();
                // Starting x at minus the first left margin puts the first character at 0. With
                // margins of 2 and widths of 10, this gives the pairs (3,5) and (17,19) and a
                // final (26,26): Item1 is inset 3 from the character's left edge and Item2 is its
                // width less 3.
                double x = textrow.Children.Count > 0 ? -(textrow.Children[0] as TextBlock).Margin.Left : 0;
                foreach (TextBlock tb in textrow.Children)
                {
                    PosList.Add(new Tuple<double, double>(x + tb.Margin.Left + 3, x + tb.ActualWidth - 3));
                    x += tb.ActualWidth + tb.Margin.Left + tb.Margin.Right;
                }
                PosList.Add(new Tuple<double, double>(x, x));

                var segbuf = new Dictionary<int, SegmentBox>();
                // The canvas gets 20 px per tag group plus 120. Rows start 40 px above the bottom
                // and move up 20 px per group, so the tag with the most segments sits lowest.
                annotationscanvas.Height = ViewModel.Segments.Count() * 20 + 120;
                double y = annotationscanvas.Height - 40;
                foreach (var tg in ViewModel.Segments)
                {
                    foreach (Segment s in tg)
                    {
                        // Offsets are relative to the view's start. A segment that starts or ends
                        // outside 0 to the character count is skipped, so with 56 characters an
                        // end offset of 56 is kept.
                        int sStartCh = s.StartChar - ViewModel.StartChar;
                        int sEndCh = s.EndChar - ViewModel.StartChar;
                        if (sEndCh < 0 || sStartCh < 0 || sEndCh > PosList.Count - 1 || sStartCh > PosList.Count - 1) continue;

                        // The width runs from the start character's Item1 to the end character's
                        // Item1, less 2, and is at least 2. An empty segment (start == end) gets
                        // width 2 and is shifted 2 to the left below.
                        SegmentBox ann = new SegmentBox() { Height = 16, Width = Math.Max(2, PosList[sEndCh].Item1 - PosList[sStartCh].Item1 - 2), Text = SegmentAsString(s), Source = s };

                        Group g;
                        // Segments in no group keep the SegmentBox default background.
                        if (ViewModel.SegmentToGroupMapping.TryGetValue(s, out g))
                        {
                            int i = groups.IndexOf(g);
                            if (i < 0)
                            {
                                i = groups.Count;
                                groups.Add(g);
                            }
                            ann.Background = Colors[i % Colors.Length];
                        }
                        ann.BeginHilight += Ann_BeginHilight;
                        ann.EndHilight += Ann_EndHilight;

                        annotationscanvas.Children.Add(ann);

                        x = PosList[sStartCh].Item1;
                        if (ann.Width <= 2.0) x -= 2;

                        Canvas.SetLeft(ann, x);
                        Canvas.SetTop(ann, y);
                        // A duplicate segment Id makes Add throw, and the catch below then shows
                        // the error and stops drawing.
                        segbuf.Add(s.Id, ann);
                    }
                    y -= 20;
                }

                // A link is drawn only when both of its end segments got a box, so links to
                // skipped segments are dropped. Calculate returns the position where the shape is
                // placed on the canvas.
                foreach (var l in ViewModel.Links)
                {
                    SegmentBox from, to;
                    if (segbuf.TryGetValue(l.FromId, out from) && segbuf.TryGetValue(l.ToId, out to))
                    {
                        var shape = new LinkShape();
                        annotationscanvas.Children.Add(shape);
                        var p = shape.Calculate(l, from, to);
                        Canvas.SetLeft(shape, p.X);
                        Canvas.SetTop(shape, p.Y);
                        shape.BeginHilight += Ann_BeginHilight;
                        shape.EndHilight += Ann_EndHilight;
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Handles both SegmentBox and LinkShape senders. Only a segment box moves and sizes rect;
        /// a link only updates the attribute display through the view model.
        /// </summary>
        void Ann_BeginHilight(object sender, MouseEventArgs e)
        {
            SegmentBox ann = sender as SegmentBox;
            LinkShape link = sender as LinkShape;
            
            if (ann != null)
            {
                Canvas.SetLeft(this.rect, Canvas.GetLeft(ann));
                this.rect.Width = ann.ActualWidth;
                this.rect.Visibility = Visibility.Visible;
                m_LastHilightSegmentBox = ann;
                if (ann.Source != null)
                {
                    this.ViewModel.SetCurrentAttributes(ann.Source);
                }
            }
            else if( link != null && link.Source != null)
            {
                this.ViewModel.SetCurrentAttributes(link.Source);
            }
        }

        /// <summary>
        /// Hides rect only when the element being left is the box that last showed it, so leaving a
        /// link never hides it.
        /// </summary>
        void Ann_EndHilight(object sender, MouseEventArgs e)
        {
            if (sender == this.m_LastHilightSegmentBox) this.rect.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds the box label. A word shows its PartOfSpeech attribute, bunsetsu and sentence get
        /// one letter, and other tags show the part after the first colon, so "a:b:c" gives "b". A
        /// tag with no colon is shown whole.
        /// </summary>
        string SegmentAsString(Segment seg)
        {
            if (seg.TagName == "word")
            {
                return seg.Attributes["PartOfSpeech"];
            }
            else if (seg.TagName == "bunsetsu")
            {
                return "b";
            }
            else if (seg.TagName == "sentence")
            {
                return "s";
            }
            else
            {
                var components = seg.TagName.Split(new char[] { ':' });
                if (components.Length > 1) return components[1];
                return seg.TagName;
            }
        }

        /// <summary>
        /// For each word segment, sets the left margin of its first character and the right margin
        /// of its last character, at EndChar - 1 because EndChar is exclusive. A word that runs
        /// past either end of the view only changes the edge that lies inside it.
        /// </summary>
        void UpdateWordSpacing()
        {
            foreach (var tg in ViewModel.Segments)
            {
                foreach (Segment s in tg)
                {
                    int sStartCh = s.StartChar - ViewModel.StartChar;
                    int sEndCh = s.EndChar - ViewModel.StartChar;
                    if (s.TagName == "word")
                    {
                        if (sStartCh >= 0 && sStartCh < m_CharBoxes.Count)
                        {
                            var m = m_CharBoxes[sStartCh].Margin;
                            m_CharBoxes[sStartCh].Margin = new Thickness(WordSpacing ? 8 : 2, 0, m.Right, 0);
                        }
                        if (sEndCh > 0 && sEndCh <= m_CharBoxes.Count)
                        {
                            var m = m_CharBoxes[sEndCh - 1].Margin;
                            m_CharBoxes[sEndCh - 1].Margin = new Thickness(m.Left, 0, WordSpacing ? 8 : 2, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-running Load reapplies the margins and redraws every box and link at the new
        /// positions.
        /// </summary>
        private void checkbox1_Click(object sender, RoutedEventArgs e)
        {
            this.WordSpacing = checkbox1.IsChecked == true;
            Load();
        }

    }
}
