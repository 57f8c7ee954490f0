using System;
using System.Windows;

namespace AnnotationViewHost
{
    /// <summary>
    /// Shows the control in a window. The control opens deppara.db in the working folder.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new Window { Content = new ChaKi.Gui.AnnotationView.AnnotationView() });
        }
    }
}
