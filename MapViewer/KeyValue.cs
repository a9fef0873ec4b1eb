namespace MapViewer
{
    /// <summary>
    /// One row of the wafer information list: the list's columns bind to Key and Value.
    /// </summary>
    public class KeyValue<TKey, TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }

        public KeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        // "[key, value]" as KeyValuePair writes it: RotateMapButton_Click finds the notch row by this text.
        public override string ToString() => "[" + Key + ", " + Value + "]";
    }
}
