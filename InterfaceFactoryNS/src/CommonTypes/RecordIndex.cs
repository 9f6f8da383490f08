namespace InterfaceFactoryNS.CommonTypes
{
    /// <summary>
    /// The number of a record (scan) in a document, counted from 0; -1 marks an unset record.
    /// </summary>
    public struct RecordIndex
    {
        private readonly int value;

        public RecordIndex(int value)
        {
            this.value = value;
        }

        public int Value
        {
            get { return this.value; }
        }

        public static RecordIndex UnSetRecord
        {
            get { return new RecordIndex(-1); }
        }

        /// <summary>
        /// The record whose settings a new document starts from, the first one.
        /// </summary>
        public static RecordIndex DefaultSettingsRecord
        {
            get { return new RecordIndex(0); }
        }

        public static bool operator ==(RecordIndex first, RecordIndex second)
        {
            return first.Value == second.Value;
        }

        public static bool operator !=(RecordIndex first, RecordIndex second)
        {
            return first.Value != second.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is RecordIndex && ((RecordIndex)obj).Value == this.Value;
        }

        public override int GetHashCode()
        {
            return this.value;
        }
    }
}
