namespace ChaKi.Core.Model
{
    /// <summary>
    /// A span of the document text. EndChar is exclusive.
    /// </summary>
    public class Segment : Annotation
    {
        public int StartChar { get; set; }
        public int EndChar { get; set; }
    }
}
