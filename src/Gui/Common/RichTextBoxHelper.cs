/*
 * Gives RichTextBox a bindable Document through an attached property. The change callback copies
 * each new FlowDocument onto the box's Document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ChaKi.Gui.Common
{
    public class RichTextBoxHelper
    {
        /// <summary>
        /// OnDocumentChanged runs each time the attached value changes.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.RegisterAttached("Document", typeof(FlowDocument),
            typeof(RichTextBoxHelper), new PropertyMetadata(OnDocumentChanged));

        public static FlowDocument GetDocument(DependencyObject dependencyObject)
        {
            return (FlowDocument)dependencyObject.GetValue(DocumentProperty);
        }

        public static void SetDocument(DependencyObject dependencyObject, FlowDocument document)
        {
            dependencyObject.SetValue(DocumentProperty, document);
        }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is set on anything other than a RichTextBox.
            RichTextBox richTextBox = (RichTextBox)d;
            // A cleared value leaves the box an empty document, as RichTextBox.Document takes no null.
            FlowDocument fd = (FlowDocument)e.NewValue ?? new FlowDocument();
            if (richTextBox.Document != e.NewValue)
            {
                // A FlowDocument can belong to only one RichTextBox, so another box that still
                // holds it is given a fresh empty document before this box takes it.
                RichTextBox tmpRichTextBox = fd.Parent as RichTextBox;
                if (tmpRichTextBox != null)
                {
                    tmpRichTextBox.Document = new FlowDocument();
                }
                richTextBox.Document = fd;
            }
        }
    }


}
