using System.Collections.Generic;

namespace ChaKi.Core.Model
{
    /// <summary>
    /// Common part of every annotation: its id, its tag and its key/value attributes.
    /// </summary>
    public class Annotation
    {
        public int Id { get; set; }
        public string TagName { get; set; }
        public Dictionary<string, string> Attributes { get; private set; }

        public Annotation()
        {
            this.Attributes = new Dictionary<string, string>();
        }
    }
}
