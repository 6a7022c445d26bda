namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// One entry of a CheckedComboBox: Name is what the list shows, Value is what filters use.
    /// </summary>
    class CheckedComboBoxItem
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public CheckedComboBoxItem(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
