namespace ChaKi.Core.Model
{
    /// <summary>
    /// A range of character offsets. End is exclusive.
    /// </summary>
    public class Range
    {
        public int Start { get; private set; }
        public int End { get; private set; }

        public Range(int start, int end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
