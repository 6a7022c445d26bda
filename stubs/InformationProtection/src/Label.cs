/*
 * Label keeps its mip_labels.txt protects flag, which ContentLabel reports as protection applied.
 */
namespace Microsoft.InformationProtection
{
    public enum AssignmentMethod
    {
        Standard,
        Privileged,
        Auto
    }

    public class Label
    {
        internal Label(string id, string name, int sensitivity, bool protects)
        {
            Id = id;
            Name = name;
            Sensitivity = sensitivity;
            Protects = protects;
        }

        public string Id { get; }
        public string Name { get; }
        public int Sensitivity { get; }

        /// <summary>
        /// Whether the label applies protection, as its line in mip_labels.txt says.
        /// </summary>
        internal bool Protects { get; }
    }

    public class ContentLabel
    {
        internal ContentLabel(Label label)
        {
            Label = label;
        }

        public Label Label { get; }
        public bool IsProtectionAppliedFromLabel => Label.Protects;
    }
}
