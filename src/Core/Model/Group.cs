using System.Collections.Generic;

namespace ChaKi.Core.Model
{
    /// <summary>
    /// A set of segments that belong together.
    /// </summary>
    public class Group : Annotation
    {
        public List<Segment> Members { get; private set; }

        public Group()
        {
            this.Members = new List<Segment>();
        }
    }
}
