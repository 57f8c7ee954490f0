namespace ChaKi.Gui.AnnotationView
{
    /// <summary>
    /// One row of the attribute list: the Key and Value columns bind to it.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; private set; }
        public string Value { get; private set; }

        public KeyValue(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
