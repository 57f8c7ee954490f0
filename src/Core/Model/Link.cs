namespace ChaKi.Core.Model
{
    /// <summary>
    /// A directed link between two segments, by id and, once loaded, by reference.
    /// </summary>
    public class Link : Annotation
    {
        public int FromId { get; set; }
        public int ToId { get; set; }
        public Segment From { get; set; }
        public Segment To { get; set; }
    }
}
